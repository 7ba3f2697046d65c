/*
 * Gives lazy, cached access to the Android-side push plugin object and reads its sender ID through
 * a JNI call.
 */
using UnityEngine;

namespace TALVORA.NoahPass.Pnote
{
    /// <summary>
    /// Pnoteプラグイン
    /// </summary>
    public static class Handler
    {
		/// AndroidJavaObject
		private static AndroidJavaObject sm_AndroidPlugin = null;
        
        /// <summary>
        /// Pnoteプラグインオブジェクトを返却します。
        /// </summary>
        public static AndroidJavaObject PnoteHandlerInstance
        {
            get
            {
				// 初回ならオブジェクトを取得
                if(sm_AndroidPlugin == null)
                {
                    // The instance is cached in a static field; if the lookup returns null, the
                    // next access tries again.
                    sm_AndroidPlugin = ActivityPluginHook.GetPluginInstance("com.sega.sgn.appmodulekit.pnote.PnoteHandler");
                }

                return sm_AndroidPlugin;
            }
        }

        /// <summary>
        /// GoogleのSenderIDを返却します。
        /// </summary>
        public static string GetSenderID()
        {
            // Calls the Java method getSenderID on the plugin and returns its string.
            return PnoteHandlerInstance.Call<string>("getSenderID");
        }
    }
}
