/*
 * Builds and runs the confirmation dialog for selling the devils already chosen in the model.
 * Create loads the prefab, stores the model and calls Setup, which fills in the count, gold and
 * ticket prices and question text, hooks the Yes button, and creates an info bar and the talking
 * character. End and Restart hide and reshow the dialog with animation triggers, while Hide and
 * Show switch the canvas and character. During the tutorial drama, the Yes button is tagged so
 * that a drama tap can press it.
 */
using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;
using Peltevex.Common;
using Peltevex.Game.Facility;
using Manager = TALVORA.Text.Manager;

namespace Peltevex.Scenes.DevilSale.Confirm
{
	public class View : Peltevex.Utility.MVC.View
	{
		/// <summary>
		/// Called through OnClickYes when the Yes button is pressed; if it is left null, the press
		/// does nothing.
		/// </summary>
		public System.Action onClickYes = null;
		public System.Action onClickNo = null;
		public System.Action<Http.Devil.SCDevil> onLongPressItem = null;
		public Transform trs_res = null;
		
		[SerializeField]
		Animator anim = null;
		[SerializeField]
		Button btnYes = null;
		[SerializeField]
		Text txtDevilDesc = null;
		[SerializeField]
		Text txtDevilNum = null;
		[SerializeField]
		Text txtPriceDesc = null;
		[SerializeField]
		TextWithRawImage txtMaccaNum = null;
		[SerializeField]
		TextWithRawImage txtTicketNum = null;
		[SerializeField]
		Text txtQuestion = null;
		[SerializeField]
		Text txtName = null;
		[SerializeField]
		Text txtBtn = null;

		/// <summary>
		/// Info bar created in Setup; End deactivates it and Restart reactivates it, so it follows
		/// the dialog's visibility.
		/// </summary>
		GameObject infoObj = null;
		Model model_ = null;

		[SerializeField]
		Transform charaRoot = null;
		CharaView charaView = null;

		/// <summary>
		/// The model must already hold selling_devil, because Setup reads it for the count and
		/// prices right after it is assigned here.
		/// </summary>
		public static View Create(Model model, long[] ingredients)
		{
			View view = Peltevex.Sys.UI.Manager.Create<View>("Prefabs/DevilSale/devil_sale_confirm_ui", null, "devil_sale_confirm", null, TALVORA.uGUI.Layer.UI, true);
			view.model_ = model;

			view.Setup(ingredients);
			return view;
		}

		/// <summary>
		/// Fires the out trigger and then disables the canvas at once; Restart is the counterpart
		/// that re-enables the canvas and fires entry again.
		/// </summary>
		public void End()
		{
			if (infoObj != null) {
				infoObj.SetActive(false);
			}
			anim.SetTrigger("out");

			Hide();
		}

		[SerializeField]
		Canvas canvas = null;
		public override void Hide()
		{
			if (charaView != null) {
				charaView.Hide();
			}
			canvas.enabled = false;
		}
		public override void Show()
		{
			if (charaView != null) {
				charaView.Show();
			}
			canvas.enabled = true;
		}

		public void Restart()
		{
			Show();
			if (infoObj != null) {
				infoObj.SetActive(true);
			}
			anim.SetTrigger("entry");
		}

		public enum DramaType
		{
			Normal,
			Tutorial
		}
		/// <summary>
		/// Dispatches by drama type and passes idx through; the Normal handlers do nothing.
		/// </summary>
		public void OnDramaStart(int idx, DramaType type)
		{
			switch( type ) {
			case DramaType.Normal:
				OnNormaDramaStart(idx);
				break;
			case DramaType.Tutorial:
				OnTutorialDramaStart(idx);
				break;
			default:
				break;
			}
		}

		public void OnDramaEnd(int idx, DramaType type)
		{
			switch( type ) {
			case DramaType.Normal:
				OnNormaDramaEnd(idx);
				break;
			case DramaType.Tutorial:
				OnTutorialDramaEnd(idx);
				break;
			default:
				break;
			}
		}

		public void OnNormaDramaStart(int idx)
		{
		}
		public void OnNormaDramaEnd(int idx)
		{
		}

		/// <summary>
		/// Tags the Yes button so the drama can target it; InvokeDramaTap matches the same tag
		/// string.
		/// </summary>
		public void OnTutorialDramaStart(int idx)
		{
			btnYes.tag = "tutorial_tgt_node_0";
		}

		/// <summary>
		/// For the matching tag, it untags the button, closes the drama overlay, then fires onClick
		/// as if the player pressed Yes, which reaches onClickYes through the listener added in
		/// Setup; any other tag is ignored.
		/// </summary>
		public void InvokeDramaTap(int idx, string tag)
		{
			switch( tag ) {
			case "tutorial_tgt_node_0":
				btnYes.tag = "Untagged";
				Game.Drama.ViewOnDrama.End();
				btnYes.onClick.Invoke();
				break;
			default:
				break;
			}
		}

		public void OnTutorialDramaEnd(int idx)
		{
		}

		void Setup(long[] ingredients)
		{
			infoObj = Common.UI.InfoView.Create(Manager.GetText("devil_sale_confirm_msg"), "devil_sale_confirm").gameObject;

			btnYes.onClick.AddListener(OnClickYes);

			// Both overloads take the whole selection array and add up the per-devil prices, e.g.
			// devils priced 300 and 500 give 800.
			int num = model_.GetPriceGold(model_.selling_devil);
			int tnum = model_.GetPriceTicket(model_.selling_devil);

			txtDevilDesc.text = Manager.GetText("devil_sale_confirm_count");
			txtDevilNum.text = (model_.selling_devil.Length).ToString();
			txtPriceDesc.text = Manager.GetText("devil_sale_price_desc");
			string str_macca = string.Empty;
			// Gets an inline icon tag for a fixed item id and puts it before the amount, so
			// SetTextRaw shows the icon followed by the number.
			Context.ItemToLocalizeIconTag(100, out str_macca);
			TextManager.SetTextRaw(txtMaccaNum, str_macca + num.ToString());
			string str_ticket = string.Empty;
			Context.ItemToLocalizeIconTag(20100, out str_ticket);
			TextManager.SetTextRaw(txtTicketNum, str_ticket + tnum.ToString());

			// The same serif data supplies the question text here and the character's voice and
			// line below, so the dialog and the character show the same line.
			Serif.BuildupData bd_data = Serif.GetBuildupConfirm(Serif.BuildupConfirm.DevilSell);
			txtQuestion.text = bd_data.text;
			txtName.text = Manager.GetText("devil_sale_confirm_name");
			txtBtn.text = Manager.GetText("devil_sale_confirm_btn_ok");

			anim.SetTrigger("entry");

			// The character is created only when a root is assigned, which is why Hide and Show
			// check charaView for null.
			if (charaRoot != null) {
				charaView = CharaView.Create(charaRoot, Manager.GetText("buildup_chara_name"), Buildup.Model.CharacterName, "idle",
				                                     bd_data.voice, bd_data.text, CharaView.Type.Left, false,
				                                     "drama", string.Empty, string.Empty
				);
			}
		}

		void OnClickYes()
		{
			if (onClickYes != null) {
				onClickYes();
			}
		}

		void OnClickNo()
		{
			if (onClickNo != null) {
				onClickNo();
			}
		}
	}
}
