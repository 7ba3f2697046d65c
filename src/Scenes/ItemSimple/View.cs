/*
 * Shows one prize in an overlay popup, with the icon, name and description filled in from Context.
 * Creating it plays the open sound and the entry animation. Tapping the wall or calling Close
 * plays the close sound and the "out" trigger. onClosed fires only when the EventReceiver raises
 * an event, not when Close is called, so the owner leaves the scene at that later point.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;
using TextManager = TALVORA.Text.Manager;

using Peltevex.Common;
using static Peltevex.Common.Static;
using Peltevex.Common.Animation;
using Peltevex.Common.UI;
using Peltevex.Http.Prize;
using Peltevex.Sys.UI;

using SE_SYS_CMN = Peltevex.Sound.SE_SYS_CMN;

namespace Peltevex.Scenes.ItemSimple {
	using Icon = Peltevex.Common.Static.Icon;

	public class View : Peltevex.Utility.MVC.View {

		public Action onClosed = null;

		#region SerializeField
		[SerializeField] private Wall wall = null;
		[SerializeField] private TextWithRawImage txtName = null;

		[SerializeField] private TextHyphenation txtDesc = null;

		[SerializeField] private RawImage rimgIcon = null;

		[SerializeField] private Animator animator = null;
		[SerializeField] private EventReceiver receiver = null;
		#endregion

		#region Variables
		#endregion

		#region Accessor
		#endregion

		#region Unity Event
		#endregion

		#region Public Method
		public static View Create(SCPrize prize, bool is_write_free) {
			
			View view = Sys.UI.Manager.Create<View>("Prefabs/ItemSimple/item_simple", null, "item_simple", null, Layer.Overlay, true);
			view.Setup (prize, is_write_free);

			Sys.Sound.SE.Player.Play (SE_SYS_CMN.SYS_DLG_OPEN);

			return view;
		}

		public void Close() {
			OnClose ();
		}
		#endregion

		#region Private Method
		private void Setup(SCPrize prize, bool is_write_free) {

			string name, url, desc;
			// The icon and name are set only when PrizeToString succeeds; otherwise txtName keeps
			// its prefab text.
			if (Context.PrizeToString (prize, out name, out url, out desc, new Icon[]{}) ) {
				Common.UI.ImageLoader.Request (rimgIcon, url);
				// With is_write_free set, only a prize with type 2 and id 100 has its name wrapped
				// in the item_list_grant text; every other prize keeps its plain name.
				if (is_write_free && prize.type == 2 && prize.id == 100) {
					name = TextManager.GetText ("item_list_grant", name);
				}
				TALVORA.uGUI.TextManager.SetTextRaw (txtName, name);
			}

			string s;
			// The description is left unchanged when PrizeToDesc fails.
			if (Context.PrizeToDesc (prize, out s)) {
				txtDesc.Text = s;
			}
			
			// Any event id from the receiver triggers onClosed.
			receiver.onEvent = (int id) =>
			{
				if (onClosed != null) {
					onClosed ();
				}
			};
			
			wall.onClick = OnClose;

			animator.SetTrigger ("entry");
		}

		private void OnClose() {
			Sys.Sound.SE.Player.Play (SE_SYS_CMN.SYS_DLG_CLOSE);
			animator.SetTrigger ("out");
		}
		#endregion

		#region uGUI Events
		#endregion
	}
}
