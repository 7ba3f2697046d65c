/*
 * Shows the action button for one friend list row and picks it from the tab and the row's position
 * or offer state. Any chosen button forwards its click to the single onClick callback.
 */
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Sys;

namespace Peltevex.Scenes.Friend {
	public class BtnView : MonoBehaviour {
		public System.Action onClick;
		[SerializeField] private Button btn_formation = null;
		[SerializeField] private Button btn_approval = null;
		[SerializeField] private Button btn_cancel = null;
		[SerializeField] private Button btn_rejection = null;
		[SerializeField] private Button btn_request = null;


		/// <summary>
		/// The prefab is created under trs, and mode_id is read as a Tab value.
		/// </summary>
		public static BtnView Create(int mode_id, int idx, Transform trs, bool is_offer = false)
		{
			var ret = Sys.UI.Manager.Create<BtnView>("Prefabs/Friend/item_btns", trs, "friend");
			ret.Setup(mode_id, idx, is_offer);
			return ret;
		}

		/// <summary>
		/// On the friend and requested tabs, idx 0 selects the first button and any other index
		/// selects the second. The search tab shows cancel when an offer already exists. Any other
		/// tab shows no button.
		/// </summary>
		private void Setup(int tab_id, int idx, bool is_offer) {
			switch ((Tab)tab_id) {
				case Tab.friend:
					if(idx == 0) {
						this.BtnSetup(this.btn_formation);
					} else {
						this.BtnSetup(this.btn_cancel);
					}
					break;
				case Tab.requested:
					if (idx == 0) {
						this.BtnSetup(this.btn_approval);
					} else {
						this.BtnSetup(this.btn_rejection);
					}
					break;
				case Tab.requesting:
					this.BtnSetup(this.btn_cancel);
					break;
				case Tab.search:
					if(is_offer) {
						this.BtnSetup(this.btn_cancel);
					}else {
						this.BtnSetup(this.btn_request);
					}
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Each call adds a listener without clearing old ones, so enabling the same button twice
		/// would invoke onClick twice.
		/// </summary>
		private void BtnSetup(Button btn)
		{
			btn.gameObject.SetActive(true);
			btn.onClick.AddListener(() => { if (this.onClick != null) this.onClick(); });
		}
	}
}
