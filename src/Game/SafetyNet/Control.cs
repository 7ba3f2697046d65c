/*
 * Starts a SafetyNet check through the security manager singleton, passing the plugin request
 * sender, a completion handler and the API key from Common.Static.
 */
using UnityEngine;
using System;
using TALVORA.Http;
using TALVORA.Scene;
using TALVORA.uGUI;

namespace Peltevex
{
	namespace Game
	{
		namespace SafetyNet
		{
			public class Control
			{
				static TALVORA.Security.Manager.HttpRequestDelegate dpm;
				static Action<int, string> dpn;
			
				public static void Exec()
				{
					TALVORA.Common.Singleton<TALVORA.Security.Manager>.Instance.SafetyNetEntry(Sys.Plugin.Connect.RequestBack, OnFinishedSafetyNetExecute, Common.Static.SAFETYNET_API_KEY);
				}

				/// <summary>
				/// The result code and message are not acted on.
				/// </summary>
				static void OnFinishedSafetyNetExecute(int res_code, string error_msg)
				{
				}
			}
		}
	}
}
