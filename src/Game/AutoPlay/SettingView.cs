/*
 * Auto-play settings dialog with OK and Cancel buttons. Each toggle starts from its stored setting
 * and writes back on every change, so a change applies even if the dialog is cancelled. On close,
 * onClosed receives true only for result 1 and false for any other result, including the -1 sent
 * by the back key. The back-key handler stays registered from Awake to OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Common.UI.Dialog;
using TALVORA.Scene;
using TALVORA.Text;
using TALVORA.uGUI;
using Peltevex.Sys;

namespace Peltevex.Game.AutoPlay
{
	public class SettingView : Peltevex.Common.UI.Dialog.View, IBackKey
	{
		public System.Action<bool> onClosed;

		[SerializeField] private Toggle tglDevilFull;
		[SerializeField] private Toggle tglMagatamaFull;
		[SerializeField] private Toggle tglLevelAllMax;
		[SerializeField] private Toggle tglLevelSingleMax;
		[SerializeField] private Toggle tglHelper;
		[SerializeField] private Toggle tglAssist;

		/// <summary>
		/// 生成.
		/// </summary>
		public static SettingView Create( string group, Layer layer = Layer.Overlay )
		{
			SettingView item = Sys.UI.Manager.Create<SettingView>( "Prefabs/AutoPlay/autoplay_setting_ui", null, group, null, layer, true );
			item.Setup();
			return item;
		}

		//戻る or ESCキー の入力通知.
		public void OnBackKey()
		{
			Close( -1 );
		}

		/// <summary>
		/// セットアップ.
		/// </summary>
		void Setup()
		{
			base.Setup( null, null, ( _value ) =>
			{
				if( onClosed != null )
				{
					if( _value == 1 )
					{
						onClosed( true );
					}
					else
					{
						onClosed( false );
					}
				}
			}, Size.None, Peltevex.Common.UI.Dialog.Button.OkCancel );

			//悪魔.
			tglDevilFull.isOn = Static.IsAutoStopMaxDevil;
			tglDevilFull.onValueChanged.AddListener( ( _value ) =>
			{
				Static.IsAutoStopMaxDevil = _value;
			});

			//真アミ.
			tglMagatamaFull.isOn = Static.IsAutoStopMaxMagatama;
			tglMagatamaFull.onValueChanged.AddListener( ( _value ) =>
			{
				Static.IsAutoStopMaxMagatama = _value;
			});

			//パーティ全員Lvマックス.
			tglLevelAllMax.isOn = Static.IsAutoStopMaxLvAll;
			tglLevelAllMax.onValueChanged.AddListener( ( _value ) =>
			{
				Static.IsAutoStopMaxLvAll = _value;
			});

			//指定フォーミュラLvマックス.
			tglLevelSingleMax.isOn = Static.IsAutoStopMaxLvSingle;
			tglLevelSingleMax.onValueChanged.AddListener( (_value ) =>
			{
				Static.IsAutoStopMaxLvSingle = _value;
			});

			//ヘルパーを使用する.
			tglHelper.isOn = Static.IsAutoHelper;
			tglHelper.onValueChanged.AddListener( ( _value ) =>
			{
				Static.IsAutoHelper = _value;
			});

			//アシストで戦闘する.
			tglAssist.isOn = Static.IsAutoAssist;
			tglAssist.onValueChanged.AddListener( ( _value ) =>
			{
				Static.IsAutoAssist = _value;
			});
		}

		/// <summary>
		/// Mounting in Awake means the back key is live before Create calls Setup.
		/// </summary>
		void Awake()
		{
			BackKey.Mount( this );
		}

		void OnDestroy()
		{
			BackKey.Unmount( this );
		}
	}
}
