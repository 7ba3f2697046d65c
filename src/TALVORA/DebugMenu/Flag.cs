/*
 * Keeps debug-menu on/off flags as Toggle controls under a "System" panel and raises one shared
 * event whenever any of them is switched. initialize_ builds the toggles; until it runs, GetFlag
 * returns false and SetFlag does nothing.
 */
using System;
using System.Collections.Generic;

namespace TALVORA.DebugMenu
{
	/// <summary>
	///	フラグ定義一覧
	/// </summary>
	public class Flag
	{
		public Flag(){}

		public bool GetFlag(FlagType flag)
		{
			return getFlag_( flag );
		}
		
		public void SetFlag(FlagType flag)
		{
			SetFlag(flag, true);
		}
		
		public void ResetFlag(FlagType flag)
		{
			SetFlag(flag, false);
		}

		public void SetFlag(FlagType flag, bool bit)
		{
			setFlag_( flag , bit);
		}

		/// <summary>
		/// Filled only by AddToggle; a flag missing here reads as false and ignores writes.
		/// </summary>
		private Dictionary<FlagType, Toggle> flagInfos_ = new Dictionary<FlagType, Toggle>();
		public delegate void DelegateOnSwitchFlag( FlagType flag, bool isOn);
		private event System.Action<FlagType, bool> cbOnSwitchFlag_ = ( FlagType flag, bool isOn )=>{};

		public void AddEventOnSwitchFlag(System.Action<FlagType, bool> func)
		{
			cbOnSwitchFlag_ += func;
		}
		public void RemoveEventOnSwitchFlag(System.Action<FlagType, bool> func)
		{
			cbOnSwitchFlag_ -= func;
		}

		/// <summary>
		///	フラグでスイッチをつくる
		/// </summary>
		public void initialize_()
		{
			Panel rootPanel = Manager.RootPanel;
			Panel systemPanel = rootPanel.addPanel( "System" );

			Panel isDispPanel = systemPanel.addPanel( "デバッグログ" );
			{
				AddToggle( isDispPanel, FlagType.DisableLogAutoDisp );

				AddToggle( isDispPanel, FlagType.DisableLogFile );
			}
			Panel performance = systemPanel.addPanel( "パフォーマンス" );
			{
				AddToggle( performance, FlagType.PerformanceMeter );
			}
		}

		/// <summary>
		/// getTitle_ indexes this array by the flag's numeric value, so the entry order must follow
		/// FlagType.
		/// </summary>
		private static readonly string[] flagNames_ = {
				// common
				"-----------------",
				"エラー時のログ強制表示を無効化",
				"ログのファイル保存を無効化",
				"パフォーマンス表示無効化",
			};



		private bool getFlag_(FlagType flag)
		{
			Toggle t;
			bool bRet = flagInfos_.TryGetValue(flag, out t);
			if (false == bRet)
				return false;
			return t.Value;
		}

		private void setFlag_(FlagType flag, bool bit)
		{
			Toggle t;
			bool bRet = flagInfos_.TryGetValue(flag, out t);
			if (false == bRet)
				return;
			t.Value = bit;
		}

		private string getTitle_(FlagType flag)
		{
			return flagNames_[(int)flag];
		}

		private void AddToggle( Panel panel, FlagType flag)
		{
			flagInfos_[flag] = panel.addToggle(getTitle_(flag),
				( Window win, bool v ) =>
				{
					// The lambda captures flag, so the single shared event reports which toggle
					// changed along with its new state.
					cbOnSwitchFlag_( flag, v );
				}, false);
		}

	}
}
