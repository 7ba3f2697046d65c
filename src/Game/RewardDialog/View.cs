/*
 * Shows a reward dialog whose title and message depend on Type. The Create overloads load a prefab
 * and call Setup. Setup writes the texts, picks an item anchor by counting line breaks in the
 * message, places at most one reward icon and plays the entry animation. Close plays the exit
 * animation, and its animation event then calls closed and destroys the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using TALVORA.uGUI;
using Peltevex.Http.Prize;
using Peltevex.Common.Animation;
using Peltevex.Game.Prize;
using Peltevex.Http.Quest;
using TALVORA.Text;
using TALVORA.Scene;


namespace Peltevex
{
	namespace Game
	{
		namespace RewardDialog
		{
			public class View : MonoBehaviour, IBackKey
			{
				/// <summary>
				/// Each value selects which title and message keys Setup writes. FirstPrize and
				/// GdFloorReward keep the prefab's title, while MissionReward and ParkReward keep
				/// the prefab's message.
				/// </summary>
				public enum Type {
					FirstPrize,
					MissionReward,
					ParkReward,
					PvpDailyBonus3,
					PvpDailyBonus7,
					DailyGem,
					Growup,
					GdFloorReward
				};

				public Action<SCPrize> onLongPressItem;
                [SerializeField] private UnityEngine.UI.Text txtTitle;
                [SerializeField] private TextWithRawImage txtMsg;
				[SerializeField] private TextWithRawImage txtMsg2;  //!< 使わなければNULLでOK
				[SerializeField] private Animator anim;
				[SerializeField] private EventReceiver animEvent;
				[SerializeField] private Transform[] trsItemRoots;
				[SerializeField] private Transform trsBtnRoot;

				private int buttonClickedIndex;
				private Transform trsItemRoot;

				/// <summary>
				/// lv is read only by Growup and GdFloorReward, and end_ts only by DailyGem.
				/// </summary>
				public static View Create(SCPrize reward, Action<int> closed, Type type, string group, long end_ts = 0, int lv = 0)
				{
					View dialog =  Sys.UI.Manager.Create<View>("Prefabs/RewardDialog/reward_dialog", null, group, null, TALVORA.uGUI.Layer.Overlay, true);
					dialog.Setup(reward, null, closed, type, end_ts, lv, 0, string.Empty);
					return dialog;
				}
				/// <summary>
				/// The array is read only for DailyGem, which shows its first entry. For other
				/// types this overload shows no item, because reward stays null.
				/// </summary>
				public static View Create(SCPrize[] rewards, Action<int> closed, Type type, string group, string pack_name="", long end_ts = 0)
				{
					View dialog =  Sys.UI.Manager.Create<View>("Prefabs/RewardDialog/reward_dialog", null, group, null, TALVORA.uGUI.Layer.Overlay, true);
					dialog.Setup(null, rewards, closed, type, end_ts, 0, 0, pack_name);
					return dialog;
				}
				/// <summary>
				/// Uses a prefab with a second message line, which GdFloorReward fills when num is
				/// above 0.
				/// </summary>
				public static View CreateAddMsg(SCPrize reward, Action<int> closed, Type type, string group, long end_ts = 0, int lv = 0, int num = 0)
				{
					View dialog =  Sys.UI.Manager.Create<View>("Prefabs/RewardDialog/reward_add_msg_dialog", null, group, null, TALVORA.uGUI.Layer.Overlay, true);
					dialog.Setup(reward, null, closed, type, end_ts, lv, num, string.Empty);
					return dialog;
				}

				public void Close() {
					anim.SetTrigger("out");
					Sys.Sound.SE.Player.Play(Sound.SE_SYS_CMN.SYS_DLG_CLOSE);
				}

				/// <summary>
				/// Exposes the button root so callers can place more buttons beside the close
				/// button.
				/// </summary>
				public Transform BtnTrs()
				{
					return trsBtnRoot;
				}

				/// <summary>
				/// Meant to be called after Create, so this text does not affect the item anchor
				/// already chosen in Setup.
				/// </summary>
				public void SetMissionText( SCMission mission ) {
					TextManager.SetTextRaw( txtMsg, mission.desc );
				}

				public void OnBackKey()
				{
					Close();
				}

				protected  void Setup(SCPrize reward, SCPrize[] rewards, Action<int> closed, Type type, long end_ts, int lv, int num, string pack_name)
				{
					switch(type){
						case Type.FirstPrize: TextManager.SetText(txtMsg, "first_prize_quest_msg"); break;
						//レース、ハントミッションはFirstPrize表記にする
						case Type.MissionReward:  txtTitle.text = TALVORA.Text.Manager.GetText("first_prize_mission"); break;
                        case Type.ParkReward: txtTitle.text = TALVORA.Text.Manager.GetText("first_prize_park"); break;
						case Type.PvpDailyBonus3: txtTitle.text = TALVORA.Text.Manager.GetText("first_prize_pvp_win3_title"); TextManager.SetText(txtMsg, "first_prize_pvp_win3_msg"); break;
						case Type.PvpDailyBonus7: txtTitle.text = TALVORA.Text.Manager.GetText("first_prize_pvp_win7_title"); TextManager.SetText(txtMsg, "first_prize_pvp_win7_msg"); break;
						case Type.DailyGem:
								// Line breaks in the pack name are removed so the name cannot add
								// to the line count used for the anchor below.
								pack_name = pack_name.Replace("\n", string.Empty);
								txtTitle.text = TALVORA.Text.Manager.GetText("first_prize_daily_gem_title");
				                TextManager.SetText(txtMsg, "first_prize_daily_gem_msg",
				                                   pack_name,
				                                   Common.Static.TimeToString(end_ts, "yyyy/MM/dd"));
								// The single-item overload already supplies reward; this falls
								// back to the first array entry.
								if (reward == null && rewards != null && rewards.Length > 0) {
									reward = rewards[0];
								}
								break;
						case Type.Growup:
								txtTitle.text = TALVORA.Text.Manager.GetText("offer_growup_title");
				                TextManager.SetText(txtMsg, "offer_growup_msg", lv.ToString());
								break;
						case Type.GdFloorReward:
								TextManager.SetText(txtMsg, "first_prize_gd_floor_reward", lv.ToString());
								if(num > 0 && txtMsg2 != null) {
									TextManager.SetText(txtMsg2, "first_prize_gd_add_dp", num.ToString());
								}
								break;
					}

					// アニメーションイベント
					animEvent.onEvent = new Action<int>((int i) => {
						if (closed != null) {
							closed(buttonClickedIndex);
						}
						GameObject.Destroy(gameObject);
					});

					Common.UI.ButtonCommon.Create(Common.UI.ButtonCommon.Size.Medium,
					                              Common.UI.ButtonCommon.Color.Blue,
					                              TALVORA.Text.Manager.GetText("game_close"),
					                              Close,
					                              trsBtnRoot, null,
					                              Common.SE.Cue.DecideNormal);

					// Counts the '\n' characters in the final message. For example, two line
					// breaks give row 2, which selects trsItemRoots[2] if it exists and the first
					// root otherwise. The switch above must run first so the right text is
					// counted.
					int row = txtMsg.text.Length - txtMsg.text.Replace("\n", string.Empty).Length;
					if (row < trsItemRoots.Length) {
						trsItemRoot = trsItemRoots[row];
					} else {
						trsItemRoot = trsItemRoots[0];
					}

					// With no reward, the dialog shows only text and the close button.
					if (reward != null) {
						Game.Prize.View prize = Game.Prize.View.Create(reward, trsItemRoot);
						prize.onClick = (SCPrize prize_) => { if (onLongPressItem != null) { onLongPressItem(prize_); } };
						prize.onLongPress = (SCPrize prize_) => { if (onLongPressItem != null) { onLongPressItem(prize_); } };
					}

					// SE再生
					Sys.Sound.SE.Player.Play(Sound.SE_SYS_CMN.RSLT_RWD_GET);

					// リザルト演出表示
					anim.SetTrigger("entry");
				}

				void Awake()
				{
					BackKey.Mount(this);
				}

				void OnDestroy()
				{
					BackKey.Unmount(this);
				}

			}
		}
	}
}
