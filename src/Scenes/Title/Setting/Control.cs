/*
 * Graphics settings screen opened from the title: it creates the graphics settings view once and
 * applies changes as they are made. Quality changes go straight to Context, and power saving sets
 * the frame rate. Closing records the final choices in Static and then goes back.
 */
using TALVORA.Common;
using TALVORA.Http;
using Peltevex.Common;
using Peltevex.Common.UI.Dialog;
using Peltevex.Game.Setting.Graphic;
using Peltevex.Scenes.Home;
using Peltevex.Sys.Sound;
using static Peltevex.Utility.ShaderSet;
using UnityEngine;

namespace Peltevex.Scenes.Title.Setting
{
	public class Control : MonoBehaviour
	{
		private Scene scene_;
		
		private global::Peltevex.Game.Setting.Graphic.View view_;

		public void OnInit()
		{
		}
		
		public void OnStart()
		{
			if (view_ == null)
			{
				view_ = global::Peltevex.Game.Setting.Graphic.View.Create();
			}
		}
		
		public void StartControl()
		{
			view_.onClosed = delegate
			{
				// The results are read on close, so they hold the last quality and power-saving
				// values applied while the screen was open.
				Static.GraphicSettingResult = (int)TALVORA.Common.Singleton<Peltevex.Common.Context>.Instance.GraphicsQuality;
				Static.PowerSavingResult = Static.IsPowerSaving;
				scene_.OnBackScene();
			};
			view_.onChangeQuality = delegate(GraphicsQualityLevel level)
			{
				TALVORA.Common.Singleton<Peltevex.Common.Context>.Instance.GraphicsQuality = level;
			};
			view_.onPowerSaving = delegate(bool value)
			{
				Static.IsPowerSaving = value;
				if (Static.IsPowerSaving)
				{
					Application.targetFrameRate = 15;
				}
				else
				{
					Application.targetFrameRate = 30;
				}
			};
		}

		public void StopControl()
		{
			view_.onClosed = null;
			view_.onChangeQuality = null;
		}

		public void OnEnd()
		{
		}
		
		public void OnBack()
		{
			view_.Close(-1);
		}
	}
}
