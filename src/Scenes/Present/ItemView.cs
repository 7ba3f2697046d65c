/*
 * Binds one row of the present list. Setup is for the first binding and Refresh for rebinding an
 * existing row; they differ only in is_setup, which feeds the toggle-echo flag. Seting fills the
 * texts, icon, checkbox and title, and clears each listener before re-adding it, so rebinding
 * never stacks handlers. The public callbacks are set by the list owner, and the row reports its
 * present and index through them.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using TALVORA.uGUI;
using Peltevex.Game.DevilList;

namespace Peltevex
{
	namespace Scenes
	{
		namespace Present
		{
			public class ItemView : MonoBehaviour
			{
				[SerializeField]
				Button btnPresent;

				[SerializeField]
				TextWithRawImage txtTitle;

				[SerializeField]
				Text txtNum;

				[SerializeField]
				TextWithRawImage txtMessage;

				[SerializeField]
				RawImage rimg;

				[SerializeField]
				Animator anim;

				[SerializeField]
				protected Texture2D texDummy;

				[SerializeField]
				Toggle check;

				[SerializeField]
				Text txtGet;

				[SerializeField]
				Text txt_send_time;

				[SerializeField]
				Common.UI.LongPressEvent ev;

				/// <summary>
				/// Index handed back through onToggleChanged so the owner can find the row's
				/// selection state.
				/// </summary>
				int present_idx = -1;
				Http.Present.SCPresent present_;

				public System.Action<Http.Present.SCPresent> onClickPresent;
				public System.Action<Http.Present.SCPresent> onLongPressPresent;
				public System.Action<int, bool> onToggleChanged;

				public void Setup(Http.Present.SCPresent present, int idx,
				                  bool is_check, bool is_social, bool is_get, bool is_log)
				{
					Seting (present, idx, is_check, is_social, true, is_get, is_log);
				}

				public void Refresh(Http.Present.SCPresent present, int idx,
				                    bool is_check, bool is_social, bool is_get, bool is_log)
				{
					Seting (present, idx, is_check, is_social, false, is_get, is_log);
				}

				/// <summary>
				/// セットアップ
				/// </summary>
				void Seting(Http.Present.SCPresent present, int idx,
				            bool is_check, bool is_social, bool is_setup, bool is_get, bool is_log)
				{
					anim.SetTrigger ("entry");

					present_ = present;
					present_idx = idx;

					txtNum.text = present_.num.ToString ();
				
					DateTime dt;
					// Every row starts with the message and a newline. Log rows show the localized
					// receive time in txt_send_time, and other rows append the creation date to
					// the message.
					string date = present_.message + "\n";
					if (is_log) {
						dt = TALVORA.Common.Time.UnixTime.ConvertDateTime (Common.Localize.Time.ChangeLocalTime(present.receive_ts));
						string f;
						f = TALVORA.Text.Manager.GetText ("common_time_format");
						txt_send_time.text = dt.ToString (f);
					} else {
						dt = TALVORA.Common.Time.UnixTime.ConvertDateTime (present.create_ts);
						date += dt.ToString(TALVORA.Text.Manager.GetText("common_date_format"));
					}
					TextManager.SetTextRaw (txtMessage, date);

					// The dummy texture shows until ImageLoader delivers the icon. If
					// PrizeToString fails, the icon stays the dummy and the title is not set in
					// this call.
					rimg.texture = texDummy;

					string name;
					string url;
					string desc;
					if (Common.Context.PrizeToString (present, out name, out url, out desc)) {
						Common.UI.ImageLoader.Request (rimg, url);
						// On the social tab the title is fixed text chosen by whether the type is
						// 12. On other tabs the server-supplied name wins and the derived name is
						// used only when it is empty.
						if (is_social) {
							if (present.type == 12) {
								TextManager.SetText (txtTitle, "present_social_item");
							}
							else {
								TextManager.SetText (txtTitle, "present_support");
							}
						}
						else if (string.IsNullOrEmpty(present.name)) {
							TextManager.SetTextRaw (txtTitle, name);
						}
						else {
							TextManager.SetTextRaw (txtTitle, present.name);
						}
					}
					if (check != null) {
						// Listeners are removed before isOn is assigned, so setting the value
						// cannot invoke the previous binding's listener.
						check.onValueChanged.RemoveAllListeners();
						check.isOn = is_check;
						check.onValueChanged.AddListener (delegate(bool value) {
							// While is_created_update is set, the next value change only clears
							// the flag and is not reported to the owner.
							if (is_created_update) {
								is_created_update = false;
							}
							else if (onToggleChanged != null) {
								onToggleChanged(present_idx, value);
							}
						});
						if (!is_setup && check.isOn != is_check)
						{
							is_created_update = true;
						}
						else
						{
							is_created_update = false;
						}

						Http.Item.SCBD item = Common.Context.FindItem(present.id);
						// Rows whose item has effect_type 19 show the "item_list_use_text" label
						// and hide the checkbox, so they cannot join a selection. The checkbox is
						// also hidden whenever is_get is false.
						bool effect_token = (item != null && item.effect_type == 19);
						if (effect_token && txtGet != null)
						{
							txtGet.text = TALVORA.Text.Manager.GetText ("item_list_use_text");
						}
						else if (txtGet != null)
						{
							txtGet.text = is_get ? TALVORA.Text.Manager.GetText ("present_get_msg") : TALVORA.Text.Manager.GetText ("present_get_log");
						}
						check.gameObject.SetActive (!effect_token && is_get);
					}
					btnPresent.onClick.RemoveAllListeners ();
					btnPresent.onClick.AddListener (() => {
						if (onClickPresent != null && is_get)
						{
							onClickPresent(present);
						}
					});
					ev.onClick.RemoveAllListeners();
					ev.onLongPress.RemoveAllListeners();
					// Type-11 rows get no tap or long-press handlers. For other types, both a tap
					// and a long press forward to onLongPressPresent.
					if (present.type != 11)
					{
						ev.onClick.AddListener(() => {
							if (onLongPressPresent != null) {
								onLongPressPresent(present);
							}
						});
						ev.isLongPressView = true;
						ev.onLongPress.AddListener(()=>{
							if (onLongPressPresent != null) {
								onLongPressPresent(present);
							}
						});
					}
					else
					{
						ev.isLongPressView = false;
					}
				}

				bool is_created_update;
			}
		}
	}
}
