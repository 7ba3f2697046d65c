/*
 * Shows a platform widget through the manager singleton and reports when it closes. Update waits
 * until the manager exists and is connected, then subscribes the completion handler and requests
 * the widget status once per component. Show opens the widget, and further calls do nothing until
 * an OK or fatal-error result clears isShow and raises onClosed.
 */
using System;
using UnityEngine;
using NoahUnity;
using Noah = NoahUnity.Noah;
using TALVORA.Common;
using TALVORA.NoahPass.Noah;

namespace Peltevex.Common
{
	public class Widget : MonoBehaviour
	{
		public static System.Action onClosed;

		/// <summary>
		/// Static, so it is shared by every Widget; other result states leave it set and keep Show
		/// blocked.
		/// </summary>
		static bool isShow = false;
		bool isChecked = false;

		public static bool IsAvailable
		{
			get
			{
				if( Singleton<Manager>.Instance == null ) return false;
				return Singleton<Manager>.Instance.IsWidgetEnable;
			}
		}

		public static void Show()
		{
			if( isShow ) return;
			Singleton<Manager>.Instance.ShowWidget();
			isShow = true;
		}

		static void OnWidgetCompleted( Noah.ResultState result )
		{
			if( result == Noah.ResultState.RESULT_OK ||
				result == Noah.ResultState.RESULT_FATAL_ERROR )
			{
				if( onClosed != null )
				{
					onClosed();
				}
				isShow = false;
			}
		}

		void Update()
		{
			if( isChecked ) return;
			if( Singleton<Manager>.Instance == null ) return;
			if( !Singleton<Manager>.Instance.Connected ) return;
			Singleton<Manager>.Instance.OnWidgetCompleted += OnWidgetCompleted;
			Singleton<Manager>.Instance.GetWidgetStatus();
			isChecked = true;
		}

		void OnDestroy()
		{
			if( Singleton<Manager>.Instance != null )
			{
				Singleton<Manager>.Instance.OnWidgetCompleted -= OnWidgetCompleted;
			}
		}
	}
}
