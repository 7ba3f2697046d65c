using UnityEngine;

public class BundleVersion
{
    /// <summary>
    /// ビルド番号の取得
    /// </summary>
    /// <returns></returns>
    public static string GetBuildVersion()
    {
        // Application.version is the version string from player settings.
        return Application.version;
    }

    /// <summary>
    /// バンドルIDの取得
    /// </summary>
    /// <returns></returns>
    public static string GetBundleIdentifier()
    {
        return Application.identifier;
    }
    
    /// <summary>
    /// バンドル名の取得(project00)
    /// </summary>
    /// <returns></returns>
    public static string GetBundleName()
    {
        // Application.productName is the product name from player settings.
        return Application.productName;      
    }
}
