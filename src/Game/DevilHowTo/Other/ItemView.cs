/*
 * Shows one way to obtain a devil: a quest, dungeon, gacha or picture summon, checked in that
 * order. Setting fills the texts and background color for the first route that is present, and
 * wires the go button to that route's callback with its id. A closed dungeon swaps the go button
 * for a lock button. For a dungeon, Update compares end_ts with the client time; once it has
 * passed, it marks the dungeon closed and reruns Setting, so the lock appears.
 */
using System;
using Peltevex.Common;
using TALVORA.Http;
using Peltevex.Http.Devil;
using Peltevex.Http;
using TALVORA.uGUI;
using UnityEngine;
using UnityEngine.UI;
using TALVORA.Common;

namespace Peltevex.Game.DevilHowTo.Other
{
	public class ItemView: MonoBehaviour {
		[SerializeField] private TextWithRawImage txtAp;
		[SerializeField] private Text txtTitle;
		[SerializeField] private Text txtChapter;
		[SerializeField] private Text txtQuestName;
		[SerializeField] private Animator anim;
		[SerializeField] private Button btnGo;
		[SerializeField] private Button btnLock;
		[SerializeField] private Image img;

		[SerializeField] private Color colorQuest;
		[SerializeField] private Color colorDungeon;
		[SerializeField] private Color colorGacha;
		[SerializeField] private Color colorPicture;

		/// <summary>
		/// Dungeon end time; 0 turns off the check in Update.
		/// </summary>
		private long time = 0;
		/// <summary>
		/// Set only in the dungeon branch. A stale handler from an earlier dungeon cannot fire,
		/// because only that branch makes time nonzero.
		/// </summary>
		private Action onTimeout;

		public Action<int> onQuest;
		public Action<int, int> onDungeon;
		public Action onDungeonLock;
		public Action<int> onGacha;
		public Action<int> onPicture;
		public Action onClickLockCharaQuest;

		public void Setup(SCDevil devil, SCDevilQuest quest, SCDevilDungeon dungeon, SCData gacha, bool picture_summon)
		{
			Setting (devil, quest, dungeon, gacha, picture_summon);
			anim.SetTrigger ("entry");
		}

		public void Refresh(SCDevil devil, SCDevilQuest quest, SCDevilDungeon dungeon, SCData gacha, bool picture_summon)
		{
			Setting (devil, quest, dungeon, gacha, picture_summon);
			anim.SetTrigger ("entry");
		}

		private void Setting(SCDevil devil, SCDevilQuest quest, SCDevilDungeon dungeon, SCData gacha, bool picture_summon) {
			SCBD dbd = Context.FindDevil (devil.id);
			if (quest != null) {
				txtAp.enabled = true;
				// The AP cost is shown only for quest routes.
				TextManager.SetText (txtAp, "game_icon_num", new string[] { "item_ic_ap", quest.ap.ToString () });
			} else {
				txtAp.enabled = false;
			}

			string _title = string.Empty;
			string _chapter = string.Empty;
			string _quest_name = string.Empty;

			Color _color = Color.white;
			// Reset on every Setting so that refreshing to a non-dungeon route stops the timer.
			time = 0L;
			if (quest != null) {
				_title = quest.name;
				_chapter = quest.chapter;
				_quest_name = quest.quest_name;

				_color = colorQuest;
			} else if (dungeon != null) {
				_title = dungeon.name;
				_chapter = dungeon.chapter;
				_quest_name = dungeon.quest_name;

				_color = colorDungeon;

				time = dungeon.end_ts;
				// Closes the dungeon and rebuilds the view. Because end_ts becomes 0, the rebuild
				// sets time to 0 and the timer does not restart.
				onTimeout = () => {
					dungeon.is_open = false;
					dungeon.end_ts = 0L;
					Setting(devil, quest, dungeon, gacha, picture_summon);
				};
			} else if (gacha != null) {
				_title = TALVORA.Text.Manager.GetText("devil_howto_summon_title");
				_chapter = gacha.name;

				_color = colorGacha;
			} else if (picture_summon) {
				_title = TALVORA.Text.Manager.GetText("devil_howto_picture_title");
				_chapter = TALVORA.Text.Manager.GetText ("devil_howto_picture_summon");

				_color = colorPicture;
			}

			txtTitle.text = _title;
			txtChapter.text = _chapter;
			txtQuestName.text = _quest_name;
			img.color = _color;

			btnGo.gameObject.SetActive (true);
			btnLock.gameObject.SetActive (false);
			// Only a dungeon that is not open shows the lock button, which calls onDungeonLock
			// instead of the go callbacks.
			if (dungeon != null && !dungeon.is_open) {
				btnGo.gameObject.SetActive (false);
				btnLock.gameObject.SetActive (true);
				btnLock.onClick.RemoveAllListeners ();
				btnLock.onClick.AddListener (() => {
					if (dungeon != null && onDungeonLock != null) {
						onDungeonLock ();
					}
				});
			}

			btnGo.onClick.RemoveAllListeners ();
			btnGo.onClick.AddListener (() => {
				if (quest != null) {
					if (onQuest != null) {
						onQuest(quest.id);
					}
				} else if (dungeon != null) {
					if (onDungeon != null) {
						onDungeon(dungeon.id, dungeon.floor);
					}
				} else if (gacha != null) {
					if (onGacha != null) {
						onGacha(gacha.id);
					}
				} else if (picture_summon) {
					if (onPicture != null) {
						// The picture route passes the id of the master data found for the devil.
						onPicture(dbd.id);
					}
				}
			});

			// Makes sure the animator is on before Setup or Refresh sets the entry trigger after
			// Setting returns.
			if (!anim.enabled) {
				anim.enabled = true;
			}
		}

		private void Update()
		{
			if (time == 0) {
				return;
			}

			var remain = time - TALVORA.Common.Time.Manager.clientTime;
			// time is cleared before onTimeout runs, so each end time fires only once.
			if (remain < 0) {
				time = 0;
				if (onTimeout != null) {
					onTimeout ();
				}
			}
		}
	}
}
