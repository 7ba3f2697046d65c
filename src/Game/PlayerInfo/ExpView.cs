/*
 * Shows the player level and an experience gauge from a shared prefab. One Create overload
 * computes the gauge fill from current and maximum experience, the other takes a fill amount
 * directly. OnUpdate refreshes an existing view using the fill-amount form.
 */
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Game.PlayerInfo;
using Peltevex.Sys.UI;

namespace Peltevex.Game.PlayerInfo
{
	public class ExpView : MonoBehaviour
	{
		[SerializeField] private Text   user_level   = null;
		[SerializeField] private Image  exp_guage    = null;

		/// <summary>
		/// With the default values of 1 and 1, the gauge is drawn full.
		/// </summary>
		public static ExpView Create(int level, Transform root, int now_exp = 1, int max_exp = 1)
		{
			var view = Peltevex.Sys.UI.Manager.Create<ExpView>("Prefabs/Common/UI/player_exp", root, null, null, TALVORA.uGUI.Layer.UI, false);
			view.Setup(level, now_exp, max_exp);
			return view;
		}
		public static ExpView Create(int level, Transform root, float amount)
		{
			var view = Peltevex.Sys.UI.Manager.Create<ExpView>("Prefabs/Common/UI/player_exp", root, null, null, TALVORA.uGUI.Layer.UI, false);
			view.Setup(level, amount);
			return view;
		}

		public void OnUpdate(int level, float amount)
		{
		    Setup(level, amount);
		}
		private void Setup(int level, int now_exp, int max_exp)
		{
			this.user_level.text = level.ToString();

			// Fill is now_exp / max_exp, for example 30/120 gives 0.25. A maximum of zero or below
			// avoids dividing by zero and shows the gauge full.
			if(max_exp > 0)
			{
				this.exp_guage.fillAmount = (float)now_exp / (float)max_exp;
			}
			else
			{
				this.exp_guage.fillAmount = 1f;
			}
		}
		private void Setup(int level, float amount)
		{
			this.user_level.text = level.ToString();
			// The amount is used unchanged; Unity's Image.fillAmount clamps it to the range 0 to
			// 1.
			this.exp_guage.fillAmount = amount;
		}
	}
}
