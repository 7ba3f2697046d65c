/*
 * Adds a "skip already-read drama" toggle to the shared graphics settings view. SettingData takes
 * the base settings and writes the toggle into skip_readed as 1 or 0. Create loads the prefab into
 * the "setting" group on the overlay layer and runs Setup, which initialises the toggle from
 * stored preferences.
 */
using System;
using UnityEngine;
using Peltevex.Sys;
using Peltevex.Common;
using TALVORA.uGUI;
using Peltevex.Common.UI;
using Peltevex.Common.UI.Dialog;
using Peltevex.Http;
using Peltevex.Http.Setting;
using Peltevex.Game;

using Peltevex.Utility;


namespace Peltevex.Scenes.Map.Setting
{
	public class View : Peltevex.Game.Setting.Graphic.View
	{
		
		public System.Action<bool> onChangeDrama = null;
		
		[SerializeField]
		private UnityEngine.UI.Toggle tglDramaRead = null;
		
		public override Peltevex.Http.Setting.SCSetting SettingData
		{
			get{
				Peltevex.Http.Setting.SCSetting setting_data = base.SettingData; 
                // For example, a checked toggle sends skip_readed = 1 and an unchecked one sends
                // 0.
                setting_data.skip_readed = this.tglDramaRead.isOn ? 1 : 0;
				return setting_data;
			}
		}
		
		public static View Create()
		{
			View view = Peltevex.Sys.UI.Manager.Create<View>("Prefabs/Map/Setting/setting_ui", null, "setting", null, TALVORA.uGUI.Layer.Overlay, true);   
			view.Setup();
			return view;
		}
		
		protected override void Setup()
		{
            //マップ以外の設定項目
			base.Setup();

			//ドラマ再生
			this.tglDramaRead.onValueChanged.AddListener((bool v) => {
				if(this.onChangeDrama != null) {
					this.onChangeDrama(v);
				}
			});
            // Falls back to true, so the toggle starts checked when no preference is stored.
            this.tglDramaRead.isOn = Peltevex.Common.Static.getPrefBool(Peltevex.Common.Static.PrefKey.DramaSkip, true);
        }
	}
}
