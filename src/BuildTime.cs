/// <summary>
/// Exposes build time, version, revision and branch as static read-only strings.
/// </summary>
public class BuildTime
{
	public static readonly string BUILD_TIME = "2018/10/09 17:41:19";
	public static readonly string BUILD_VERSION = "1.6.0";
	public static readonly string BUILD_REVISION = string.Empty;
	public static readonly string BUILD_BRANCH = string.Empty;
}
