/*
 * Collects Unity log messages into two in-memory text buffers and shows each one on its own
 * debug-menu tab. One buffer holds plain logs; the other holds warnings, errors, asserts and
 * exceptions. initialize_ fills the static buffer array, subscribes cbLog_ to
 * Application.logMessageReceived and registers both tabs with the Manager singleton; it has to run
 * before any message arrives, because cbLog_ indexes buffers that initialize_core_ creates. Each
 * buffer keeps the newest entries first and drops text beyond 8192 characters. Messages other than
 * plain logs can also open the menu on the error tab.
 */
using UnityEngine;
using System.Text;
using System;

namespace TALVORA.DebugMenu
{
	public class Log
	{
		public enum DebugLogType
		{
			Log,
			Error
		}

		/// <summary>
		/// Character cap for each buffer, also used as the initial StringBuilder capacity.
		/// </summary>
		private const int MaxLength = 8192;

		public class LogInfo
		{
			public Vector2 scrollPosition = Vector2.zero;
			private StringBuilder stringBuilder_;

			public LogInfo()
			{
				stringBuilder_ = new StringBuilder(MaxLength);
			}

			public void AddLog(LogType logType, string logString)
			{
				AddLog(logType, logString, null);
			}

			/// <summary>
			/// Every part is inserted at index 0, so the parts go in reverse order: the finished
			/// entry reads type header, message, then "--" and the stack trace if one was given,
			/// and it sits above all older entries. Trimming Length to MaxLength cuts characters
			/// from the end, which is the oldest text, and can split an entry part-way.
			/// </summary>
			public void AddLog(LogType logType, string logString, string stackTrace)
			{
				if (!string.IsNullOrEmpty(stackTrace))
				{
					stringBuilder_.Insert(0, stackTrace + "\n");
					stringBuilder_.Insert(0, "--\n");
				}

				stringBuilder_.Insert(0, logString + "\n");
				stringBuilder_.Insert(0, logTypeToString_(logType) + "\n");

				if (stringBuilder_.Length > MaxLength)
				{
					stringBuilder_.Length = MaxLength;
				}
			}

			public string GetLog()
			{
				return stringBuilder_.ToString();
			}

			/// <summary>
			/// LogType.Log and any unlisted type map to a plain "--" header.
			/// </summary>
			private string logTypeToString_(LogType logType)
			{
				switch (logType)
				{
					case LogType.Error:
						return "--[[Error]]--";
					case LogType.Assert:
						return "--[[Assert]]--";
					case LogType.Warning:
						return "--[[Warning]]--";
					case LogType.Exception:
						return "--[[Exception]]--";
				}
				return "--";
			}
		}

		/// <summary>
		/// One buffer per DebugLogType value (two), indexed by casting the enum; being static, it
		/// is shared by all Log instances.
		/// </summary>
		private static LogInfo[] logInfos_ = new LogInfo[Enum.GetValues(typeof(DebugLogType)).Length];


		private Panel panelError_;

		public Log()
		{
		}

		private void initialize_core_()
		{
			for (int i = 0; i < logInfos_.Length; ++i)
			{
				logInfos_[i] = new LogInfo( );
			}
		}

		private void Destroy()
		{
		}

		public void initialize_()
		{
			initialize_core_();
			Application.logMessageReceived += cbLog_;

			var m = Common.Singleton<Manager>.Instance;
			// The returned panel is kept so that cbLog_ can switch the menu to this tab.
			panelError_ = m.addTab("Debug Log [Error]", (Window w) => onGui_(DebugLogType.Error));
			m.addTab("Debug Log [Log]", (Window w) => onGui_(DebugLogType.Log));
		}

		private void cbLog_(string logString, string stackTrace, LogType type)
		{
			lock (this)
			{
				DebugLogType debugLogType = LogTypeToDebugLogType(type);

				// Plain logs are cut to 256 characters and stored without a stack trace. Warnings
				// go to the error buffer without one. Error, Assert and Exception go there with
				// their stack trace.
				if (type == LogType.Log)
				{
					if (!Manager.Flag.GetFlag(FlagType.DisableLogFile))
					{
					}

					if (logString.Length > 256)
					{
						logString = logString.Substring(0, 256);
					}

					logInfos_[(int)DebugLogType.Log].AddLog(type, logString);
				}
				else if (type == LogType.Warning)
				{
					if (!Manager.Flag.GetFlag(FlagType.DisableLogFile))
					{
					}

					logInfos_[(int)DebugLogType.Error].AddLog(type, logString);
				}
				else
				{
					if (!Manager.Flag.GetFlag(FlagType.DisableLogFile))
					{
					}

					logInfos_[(int)DebugLogType.Error].AddLog(type, logString, stackTrace);
				}

				// Any type other than Log shows the menu and selects the error tab, unless the
				// DisableLogAutoDisp flag is set.
				if (debugLogType != DebugLogType.Log)
				{
					if (!Manager.Flag.GetFlag(FlagType.DisableLogAutoDisp))
					{
						Manager.Show = true;
						Common.Singleton<Manager>.Instance.CurrentTabPanel = panelError_;
						Manager.Flag.SetFlag(FlagType.DisableLogAutoDisp, false);
					}
				}
			}
		}

		private void onGui_(DebugLogType type)
		{
			GUILayout.BeginVertical();

			var logInfo = logInfos_[(int)type];
			// The scroll position is stored in the LogInfo, so each tab keeps its own scroll
			// between frames.
			logInfo.scrollPosition = GUILayout.BeginScrollView(logInfo.scrollPosition);
			Common.FitGUI.Label(logInfo.GetLog());

			GUILayout.EndScrollView();
			GUILayout.EndVertical();
		}

		private DebugLogType LogTypeToDebugLogType(LogType type)
		{
			if (type == LogType.Log)
			{
				return DebugLogType.Log;
			}
			return DebugLogType.Error;
		}
	}
}
