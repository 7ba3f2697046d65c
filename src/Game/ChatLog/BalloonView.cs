/*
 * Fills one chat balloon in the normal log from a ChatData record. A plain message shows the name,
 * the text, a level badge, the summoner portrait, the local time and a user button. A gacha result
 * instead shows a localized line and a button that hands a preview SCDevil to onDevil. That devil
 * is built from its database entry: the arche skill goes into the awaken slot and the premium
 * skill into the first free learnable slot, each at level 1 through SetSkill.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Common.Localize;
using Peltevex.Http.Devil;
using Peltevex.Sys.Chat;
using Peltevex.Game.PlayerInfo;
using Peltevex.Scenes.PlayerSimple;

namespace Peltevex.Game.ChatLog
{
	public class BalloonView : MonoBehaviour
	{
		[SerializeField] Text txtName;
		[SerializeField] TextHyphenation txtMsg;
		[SerializeField] Text txtTime;
		[SerializeField] RawImage rimg;
		[SerializeField] Animator anim;
		[SerializeField] Transform trs_exp_root;
		[SerializeField] Button user_btn;

		/// <summary>
		/// Gacha row, shown in place of the message text when the record is a gacha result.
		/// </summary>
		[SerializeField] GameObject  gacha_item;
		[SerializeField] Button      btn_gacha_devil;
		[SerializeField] Text        txt_gacha_devil;

		private ExpView exp_view;

		public Action<int> onUser;
		public Action<SCDevil> onDevil;

		public void Setup(ChatManager.ChatData data)
		{
			Refresh(data);

			if (anim.gameObject.activeInHierarchy == true)
			{
				anim.SetTrigger("entry");
			}
		}

		public void Refresh(ChatManager.ChatData data)
		{
			this.gameObject.SetActive(true);
			if (exp_view != null)
			{
				Destroy(exp_view.gameObject);
				exp_view = null;
			}
			if (data.level > 0 && trs_exp_root != null)
			{
				exp_view = ExpView.Create(data.level, trs_exp_root, 1, 1);
			}
			txtName.text = data.user;

			if (data.IsGacha ())
			{
				gacha_item.SetActive (true);
				SCBD devil_dbd = Context.FindDevil (data.devil_id);
				string archeStr = string.Empty;

				// If the devil is not in the database, the gacha row is still shown, but its text
				// and button keep whatever the previous record set.
				if (devil_dbd != null)
				{
					// arche_type 1 to 4 each pick their own text key; 0 and any other value fall
					// through to the basic text.
					switch (data.arche_type)
					{
						case 1:
							archeStr = TALVORA.Text.Manager.GetText ("devil_arche_str");
							break;
						case 2:
							archeStr = TALVORA.Text.Manager.GetText ("devil_arche_int");
							break;
						case 3:
							archeStr = TALVORA.Text.Manager.GetText ("devil_arche_dex");
							break;
						case 4:
							archeStr = TALVORA.Text.Manager.GetText ("devil_arche_con");
							break;
						default:
						case 0:
							archeStr = TALVORA.Text.Manager.GetText ("devil_arche_basic");
							break;
					}

					txt_gacha_devil.text = TALVORA.Text.Manager.GetText ( 
						"chat_get_devil", 
						devil_dbd.rarity,
						Context.FindDevilRaceName (devil_dbd.race),
						devil_dbd.name, 
						archeStr);


					// データベースからデビル情報を構築
					SCDevil set_devil = new SCDevil();
					set_devil.createFrom(devil_dbd);
					// For example, arche_type 2 finds the arches entry of type 2, and its id goes
					// into the first skill slot flagged as awake. A missing entry or slot gives
					// -1, and SetSkill then leaves the devil unchanged.
					int arche_skillid = GetArcheSkillId(devil_dbd, data.arche_type);
					int awk_idx = GetAwkIdx(devil_dbd);
					set_devil = SetSkill(set_devil, arche_skillid, awk_idx);

					int empty_idx = GetEmptyIdx(devil_dbd);
					set_devil = SetSkill(set_devil, data.premium_skill_id, empty_idx);

					set_devil.arc = data.arche_type;

					btn_gacha_devil.onClick.RemoveAllListeners();
					// The closure captures this record's set_devil. Clearing the listeners first
					// stops a reused balloon from opening an earlier devil.
					btn_gacha_devil.onClick.AddListener (() =>
					{
						if (onDevil != null)
						{
							onDevil (set_devil);
						}
					});
				}

				// A gacha record shows no message body; its content is the gacha row.
				txtMsg.Text = string.Empty;


			}
			else
			{
				gacha_item.SetActive (false);
				txtMsg.Text = data.msg;
			}
				

			// 時間が振ってあるなら表示 それ以外の場合は何も表示しない
			if (data.msg_ts != 0)
			{
				txtTime.text = GetCurrentTimeString(data);
			}
			else
			{
				txtTime.text = string.Empty;
			}

			// ユーザーボタン
			if (user_btn != null)
			{
				// ユーザーIDが取れた場合のみユーザーボタンにユーザーボタンイベントを登録する
				if (data.user_id > 0)
				{
					user_btn.gameObject.SetActive(true);
					user_btn.onClick.RemoveAllListeners();
					user_btn.onClick.AddListener(() =>
						{
							if (onUser != null)
							{
								onUser(data.user_id);
							}
						});
				}
				else
				{
					user_btn.gameObject.SetActive(false);
				}
			}

			// When the summoner is not found, the portrait keeps its previous image.
			Peltevex.Http.Summoner.SCBD db = Context.FindSummoner(data.smn_id);
			if (db != null)
			{
				string path = Static.GetImageFilePath(Static.Icon.SummonerBustup, db.img);
				ImageLoader.Request(rimg, path);
			}
		}

		public void SetupSys(ChatManager.ChatData data, bool is_secret)
		{
			gacha_item.SetActive (data.IsGacha ());
			RefreshSys(data, is_secret);

			if (anim.gameObject.activeInHierarchy == true)
			{
				// A pending out trigger is reset so that it cannot fire after the entry animation
				// starts.
				anim.ResetTrigger ("out");
				anim.SetTrigger("entry");
			}
		}

		public void RefreshSys(ChatManager.ChatData data, bool is_secret)
		{
			this.gameObject.SetActive(true);
			txtName.text = data.user;
			txtMsg.Text = data.msg;
			// The user button and the time appear only for secret records; otherwise txtTime keeps
			// its previous text.
			user_btn.gameObject.SetActive(is_secret);
			if (is_secret == true)
			{
				txtTime.text = GetCurrentTimeString(data);
				if (user_btn != null)
				{
					user_btn.onClick.RemoveAllListeners();
					user_btn.onClick.AddListener(() => {
						if (onUser != null)
						{
							onUser(data.user_id);
						}
					});
				}
			}
		}

		private int GetArcheSkillId(SCBD dbd, int type)
		{
			if (dbd.arches != null)
			{
				// Returns the id of the first arche whose type matches, or -1 when none matches or
				// the list is null.
				for (int i = 0; i < dbd.arches.Length; i++)
				{
					if (dbd.arches[i].type == type)
					{
						return dbd.arches [i].id;
					}
				}
			}

			return -1;
		}

		private int GetAwkIdx(SCBD dbd)
		{
			if (dbd.skl != null)
			{
				for (int i = 0; i < dbd.skl.Length; i++)
				{
					if (dbd.skl[i].is_awake == true)
					{
						return i;
					}
				}
			}

			return -1;
		}

		private int GetEmptyIdx(SCBD dbd)
		{
			if (dbd.skl != null)
			{
				for (int i = 0; i < dbd.skl.Length; i++)
				{
					// A free slot has no skill id yet (below 1), is learnable and is not the
					// awaken slot.
					if (dbd.skl[i].id < 1 && dbd.skl[i].is_learn == true && dbd.skl[i].is_awake == false)
					{
						return i;
					}
				}
			}

			return -1;
		}

		private SCDevil SetSkill(SCDevil devil, int id, int skill_idx)
		{
			// Nothing changes when either input is -1 or the index is past the end of the devil's
			// skill array. The same devil is returned either way, so the calls can be chained.
			if (devil != null && id != -1 && skill_idx != -1 && devil.skl.Length > skill_idx)
			{
				devil.skl[skill_idx].id = id;
				devil.skl[skill_idx].lv = 1;
			}
			return devil;
		}


		/** 時刻を取得 */
		private static string GetCurrentTimeString(ChatManager.ChatData data)
		{
			DateTime current_ts = TALVORA.Common.Time.UnixTime.ConvertDateTime(data.msg_ts);

			// ローカル時刻に変換
			current_ts = Peltevex.Common.Localize.Time.ChangeLocalTime(current_ts);

			// 時刻だけを表示
			return current_ts.ToString("HH:mm");
		}
	}
}
