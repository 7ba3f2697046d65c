/*
 * Builds the popup that reports the result of claiming gifts. Create picks the social or normal
 * prefab, has the UI manager instantiate it on the overlay layer, then calls Setup. Setup fills
 * the description text or item lines from the prize array and the failure flags. It then totals
 * stamina prizes by recover type and passes the sums to GetRecoverMsg, which adds them to the
 * player model and writes restore lines. Close only starts the out animation; the animation event
 * later calls onClose and destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;
using System;

namespace Peltevex
{
	namespace Scenes
	{
		namespace Present
		{
			/// <summary>
			/// Result popup shown after a claim; it also adds the restored stamina to the player
			/// model.
			/// </summary>
			public class PrizeDialog : MonoBehaviour
			{
				[SerializeField]
				Animator anim;

				[SerializeField]
				Transform trs_close;
				
				[SerializeField]
				Transform trs_item;

				[SerializeField]
				Text txt_desc;

				[SerializeField]
				Common.Animation.EventReceiver animEvent;

				public Action onClose;

				public static PrizeDialog Create(Http.Prize.SCPrize[] presents, bool is_social, bool is_receive_failed, bool is_failed_pp, bool is_failed_dp) {
					string prefab = "present_get_dialog";
					if (is_social) {
						prefab = "present_get_social_dialog";
					}
					// The prefab path is "Prefabs/Present/" plus the chosen name, for example
					// Prefabs/Present/present_get_social_dialog when is_social is true.
					PrizeDialog ret = Sys.UI.Manager.Create<PrizeDialog> ("Prefabs/Present/"+ prefab, null, "present", null, Layer.Overlay, true);
					// Setup runs right after creation, so the caller gets back a dialog whose text
					// is filled and whose stamina is already added to the model.
					ret.Setup (presents, is_social, is_receive_failed, is_failed_pp, is_failed_dp);
					return ret;
				}

				void Setup (
					Http.Prize.SCPrize[] presents,
					bool is_social,
					bool is_receive_failed,
					bool is_faild_pp,
					bool is_faild_dp) {
                    Game.PlayerInfo.ResourceView.Create (
						Game.PlayerInfo.ResourceView.TrsType.Present, transform, Layer.Overlay, true);
                    // Both handlers run at the end of the closing animation, so Close only starts
                    // that animation.
                    animEvent.onEvent = (int i)=>{
                        if(onClose != null)onClose();
                        // The event index is ignored, so any event raised by the receiver ends the
                        // dialog.
                        Destroy(gameObject);
                    };
                    Common.UI.ButtonCommon.Create (
						Common.UI.ButtonCommon.Size.Medium,
						Common.UI.ButtonCommon.Color.Blue,
						TALVORA.Text.Manager.GetText ("game_close"),
						() => { Close (); },
						trs_close);

					// On failure no prize item lines are created. The text shows the partial count
					// when presents is non-empty and a generic failure otherwise. PP and DP
					// failure notes follow, each on a new line unless the text is still empty.
					if (is_receive_failed) {
						// プレゼント受け取り失敗しました
						if (presents != null && presents.Length > 0)
						{
							if (txt_desc != null)
							{
								txt_desc.text =
									TALVORA.Text.Manager.GetText("present_get_part", presents.Length);
							}
						}
						else if(txt_desc != null)
						{
							txt_desc.text = TALVORA.Text.Manager.GetText("present_receive_failed");
						}
						if (is_faild_pp && txt_desc != null)
						{
							if (string.IsNullOrEmpty(txt_desc.text) == true)
							{
								txt_desc.text = TALVORA.Text.Manager.GetText("present_get_not_pvp");
							}
							else
							{
								txt_desc.text += "\n" + TALVORA.Text.Manager.GetText("present_get_not_pvp");
							}
						}
                        if (is_faild_dp && txt_desc != null)
                        {
                            if (string.IsNullOrEmpty(txt_desc.text) == true)
                            {
                                txt_desc.text = TALVORA.Text.Manager.GetText("present_get_not_dp");
                            }
                            else
                            {
                                txt_desc.text += "\n" + TALVORA.Text.Manager.GetText("present_get_not_dp");
                            }
                        }
                    } else {
						// プレゼント受け取り成功情報を作成
						if(presents != null)
						{
							// Social claims list every prize as its own line, passing true as the
							// last argument, and set no description text.
							if(is_social)
							{
								for (int i = 0; i < presents.Length; i++)
								{
									PrizeDialogItem.Create(presents[i], string.Empty, trs_item, true);
								}
							}
							else
							{
								if (presents.Length > 0)
								{
									// A batch shows only a count that leaves out stamina gifts,
									// since those get their own restore lines below.
									if(presents.Length > 1)
									{
										// With 3 prizes of which 1 is stamina, count ends at 2 and
										// the text reports 2. If every prize is stamina, count is
										// 0 and the text is left unchanged.
										int count = presents.Length;

										for (int i = 0; i < presents.Length; i++)
										{
											if (presents[i].type == (int)Http.Prize.Type.Stamina)
											{
												count--;
											}
										}

										if (count > 0
										    && txt_desc != null)
										{
											txt_desc.text = TALVORA.Text.Manager.GetText("present_get_all", count);
                                        }
									}
									else
									{
										// A single stamina gift gets no item line; its restore
										// line is added by GetRecoverMsg.
										if (presents[0].type != (int)Http.Prize.Type.Stamina)
										{
											PrizeDialogItem.Create(presents[0], string.Empty, trs_item);
										}
									}
								}
								else if(txt_desc != null)
								{
									// A non-social empty array still shows the all-claimed text,
									// with a count of 0.
									txt_desc.text = TALVORA.Text.Manager.GetText("present_get_all", 0);
								}
							}
						}
					}
					
					// The totals are built on both the success and failure paths, so every stamina
					// prize in the array is summed either way.
					int ap = 0, pvp = 0, dp = 0;
					// Totals stamina gifts; presents may be null, as the branches above allow.
					for (int i = 0; presents != null && i<presents.Length; i++)
					{
						if (presents[i].type == (int)Http.Prize.Type.Stamina)
						{
							Http.Item.SCBDStamina item = Common.Context.FindStaminaItem(presents[i].id);
							// recover_type 1, 2 and 3 add to AP, PP and DP respectively; any other
							// type adds nothing. Two stamina prizes of type 1 worth 10 and 20 give
							// ap = 30.
							switch (item.recover_type)
							{
							case 1:
								ap += item.point;
								break;
							case 2:
								pvp += item.point;
								break;
							case 3:
								dp += item.point;
								break;
                            default:
                                break;
							}

						}
					}
					// This call comes after the description is built, because GetRecoverMsg
					// chooses between an item line and appended text by whether that text is
					// empty.
					GetRecoverMsg(ap, pvp, dp);

          Peltevex.Sys.Sound.SE.Player.Play(Peltevex.Sound.SE_SYS_CMN.SYS_DLG_OPEN);
          anim.SetTrigger("entry");
				}

				/// <summary>
				/// When the description is empty, the first restore message is shown as an item
				/// line and the rest are appended; 30 AP and 5 PP with no text give one item line
				/// plus one appended line.
				/// </summary>
				void GetRecoverMsg(int recover_ap, int recover_pvp, int recover_dp)
				{
					// Resources are handled in the order AP, PP, DP. The model is updated even
					// when txt_desc is null; only the message is skipped.
					if (recover_ap > 0)
					{
						Game.PlayerInfo.Model.AddAp (recover_ap);
						if (txt_desc != null) {
							if (string.IsNullOrEmpty (txt_desc.text)) {
								PrizeDialogItem.Create (null, TALVORA.Text.Manager.GetText ("present_get_ap", recover_ap), trs_item);
							} else {
								txt_desc.text += "\n" + TALVORA.Text.Manager.GetText ("present_get_ap", recover_ap);
							}
						}
					}
					if (recover_pvp > 0)
					{
						Game.PlayerInfo.Model.AddPp (recover_pvp);
						if (txt_desc != null) {
							if (string.IsNullOrEmpty (txt_desc.text)) {
								PrizeDialogItem.Create (null, TALVORA.Text.Manager.GetText ("present_get_pvp", recover_pvp), trs_item);
							} else {
								txt_desc.text += "\n" + TALVORA.Text.Manager.GetText ("present_get_pvp", recover_pvp);
							}
						}
					}
					if (recover_dp > 0)
					{
						Game.PlayerInfo.Model.AddDp (recover_dp);
						if (txt_desc != null) {
							if (string.IsNullOrEmpty (txt_desc.text)) {
								PrizeDialogItem.Create (null, TALVORA.Text.Manager.GetText ("present_get_dp", recover_dp), trs_item);
							} else {
								txt_desc.text += "\n" + TALVORA.Text.Manager.GetText ("present_get_dp", recover_dp);
							}
						}
					}
				}

				void Close ()
				{
          // The close sound plays as the out animation starts, before onClose runs when the
          // animation ends.
          anim.SetTrigger("out");
          Peltevex.Sys.Sound.SE.Player.Play(Peltevex.Sound.SE_SYS_CMN.SYS_DLG_CLOSE);
        }
      }
		}
	}
}
