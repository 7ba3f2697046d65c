/*
 * Drives the settings screen opened from the map. The view is created on the first OnStart, and
 * its callbacks are wired only between StartControl and StopControl. Closing the view, or back,
 * leads to ConnectSave, which asks the Setting scene to send the settings to the server. On
 * success the settings are also saved locally and the scene returns. On failure a two-button
 * dialog offers to leave without saving or to retry, and a retry runs ConnectSave again.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Peltevex.Sys;
using TALVORA.Common;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Common.UI.Dialog;
using Peltevex.Utility;
using Peltevex.Http;
using Peltevex.Http.Setting;
using Peltevex.Game.Setting;
using Peltevex.Game;

namespace Peltevex.Scenes.Map.Setting
{
	public class Control : MonoBehaviour
	{
		
		private Scene scene_ = null; 
		
		private View view_ = null; 
		
		public void OnInit()
		{
		}
		public void OnStart()
		{
			// The view is created only once; later OnStart calls keep the existing instance.
			if(view_ == null)
			{
				this.view_ = View.Create();
			}
		}
		public void StartControl()
		{
			// Closing the view is what triggers the save. The quality and drama change handlers
			// set here do nothing; the drama toggle reaches the server only through SettingData at
			// save time.
			this.view_.onClosed = () => {
				this.ConnectSave();
			};

			this.view_.onChangeQuality = (Peltevex.Utility.ShaderSet.GraphicsQualityLevel level) => {
			};

			this.view_.onChangeDrama = (bool value) => {
			};
			
		}
		/// <summary>
		/// Clearing every callback detaches the view from this controller while control is stopped.
		/// </summary>
		public void StopControl()
		{
			this.view_.onClosed = null;
			this.view_.onChangeQuality = null;
			this.view_.onChangeDrama = null;
		}
		public void OnEnd()
		{
		}
		
		public void OnBack()
		{
			this.view_.Close(-1);
		}
		
		//設定情報更新
		public void ConnectSave()
		{
			// Control is stopped before the request, so onClosed is null while the save is in
			// flight and a close cannot start a second save.
			StopControl();
			scene_.ConnectSave(this.view_.SettingData, (bool success) => {
				if(success)
				{
					// Settings are saved locally only after the server has accepted them.
					Common.Static.SaveSetting(this.view_.SettingData);
					this.scene_.OnNextScene();
				}
				else
				{
					// 通信エラー
					this.ConnectFailure();
				}
			});
		}
		
		public void ConnectFailure()
		{
			// Index 0 is the stock Close button, relabelled "end"; index 1 is a medium yellow
			// "connect" button. In the callback, index 0 leaves without saving and any other index
			// retries the save.
			Peltevex.Common.UI.Dialog.Button[] setting_Array = new Peltevex.Common.UI.Dialog.Button[2]{
				Peltevex.Common.UI.Dialog.Button.Close,
				new Peltevex.Common.UI.Dialog.Button(),
			};
			setting_Array[0].text = TALVORA.Text.Manager.GetText("setting_connect_failure_end");
			setting_Array[1].size = Peltevex.Common.UI.ButtonCommon.Size.Medium;
			setting_Array[1].color = Peltevex.Common.UI.ButtonCommon.Color.Yellow;
			setting_Array[1].text = TALVORA.Text.Manager.GetText("setting_connect_failure_connect");
			new Peltevex.Common.UI.Dialog.Control("", TALVORA.Text.Manager.GetText("setting_connect_failure_txt"), null, (int _idx) => {
				if(_idx == 0)
				{
					// セーブせず閉じる
					this.scene_.OnNextScene();
				}
				else
				{
					// 接続リトライ
					this.ConnectSave();
				}
			}, Peltevex.Common.UI.Dialog.Size.S, setting_Array);
		}
		
	}
	
}
