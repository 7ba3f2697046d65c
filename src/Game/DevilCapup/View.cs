/*
 * Builds the capacity-up confirmation dialog, showing capacity before and after, a cancel button,
 * an OK button priced with the consume cost and a resource panel for the consumed currency. Both
 * buttons close the dialog with -1 and then call onCancel or onOk, which the controller assigns
 * after Create returns.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;
using TALVORA.Text;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Common.UI.Dialog;
using Peltevex.Http.Devil;

namespace Peltevex.Game.DevilCapup
{
	public class View : Peltevex.Common.UI.Dialog.View
	{
		/// <summary>
		/// Assigned by the caller after Create; while null, a button press only closes the dialog.
		/// </summary>
		public Action onCancel;
		public Action onOk;

		[SerializeField]
		private Transform trsBtn2CancelRoot;
		[SerializeField]
		private Transform trsBtn2PositiveRoot;
		[SerializeField]
		private Text txtBefore;
		[SerializeField]
		private Text txtAfter;

		/// <summary>
		/// isNotEnough selects the "not enough" title text instead of the normal one.
		/// </summary>
		public static View Create(SCCapacityUpConsume consume, int before, int after, bool isNotEnough)
		{
			View view = Peltevex.Sys.UI.Manager.Create<View>("Prefabs/DevilCapup/devil_capup_dialog", null, "devil_card_capacity_up", null, Layer.Overlay, true);
			view.Setup(consume, before, after, isNotEnough);
			return view;
		}

		private void Setup(SCCapacityUpConsume consume, int before, int after, bool isNotEnough)
		{
			txtBefore.text = before.ToString();
			txtAfter.text = after.ToString();

			string iconStr = null;
			Peltevex.Common.UI.ButtonResource.TextColor textColor = Peltevex.Common.UI.ButtonResource.TextColor.Normal;
			PlayerInfo.ResourceType resourceKind = PlayerInfo.ResourceType.Gold;
			// Only Gold and CP are mapped. Any other type leaves iconStr null, the normal text
			// color and the Gold resource panel.
			switch (consume.type)
			{
				case (int)PlayerInfo.ResourceType.Gold:
					iconStr = "item_ic_gold";
					textColor = Peltevex.Common.UI.ButtonResource.TextColor.Gold;
					resourceKind = PlayerInfo.ResourceType.Gold;
					break;
				case (int)PlayerInfo.ResourceType.CP:
					iconStr = "item_ic_cp";
					textColor = Peltevex.Common.UI.ButtonResource.TextColor.CP;
					resourceKind = PlayerInfo.ResourceType.CP;
					break;
			}

			var title = isNotEnough ? TALVORA.Text.Manager.GetText("devil_card_capacity_up_title_not_enough") : TALVORA.Text.Manager.GetText("devil_card_capacity_up_title");
			var message = TALVORA.Text.Manager.GetText("devil_card_capacity_up_msg");

			// The base dialog takes the title and message; the buttons are then built under the
			// two serialized roots.
			base.Setup(title, message, null, Size.None);

			// ボタンを生成(NOボタン)
			Peltevex.Common.UI.ButtonCommon.Create(Peltevex.Common.UI.ButtonCommon.Size.Medium, Peltevex.Common.UI.ButtonCommon.Color.Blue, TALVORA.Text.Manager.GetText("devil_card_capacity_up_no"), () =>
			{
				Close(-1);
				if (this.onCancel != null)
				{
					this.onCancel();
				}
			}, trsBtn2CancelRoot, null, SE.Cue.DecideNormal);

			// ボタンを生成(OKボタン)
			Peltevex.Common.UI.ButtonResource.Create(TALVORA.Text.Manager.GetText("devil_card_capacity_up_yes"), TALVORA.Text.Manager.GetText("game_icon_num", iconStr, consume.num.ToString()), textColor, () =>
			{
				Close(-1);
				if (this.onOk != null)
				{
					this.onOk();
				}
			}, null, trsBtn2PositiveRoot, null, Peltevex.Common.UI.ButtonResource.Size.Small, SE.Cue.DecideNormal);

			// リソースのUIを生成
			PlayerInfo.ResourceView.CreateDialog(resourceKind, this.transform, Layer.Overlay);
		}
	}
}
