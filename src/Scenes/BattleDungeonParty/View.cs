/*
 * Builds and drives the dungeon party screen. Create instantiates the prefab and then calls Setup.
 * Setup wires the battle, book and boost buttons, fills the rest timer and labels, and builds one
 * party item view per root transform. Each item view's events are forwarded through the public
 * actions, with the slot index added where the action takes one. Notifications are placed into
 * fixed root transforms, and SetNotification uses mode_, which Awake creates. Once notifications
 * exist, the mode switches to NoticeTimeUpdate and their remaining times are refreshed from the
 * per-frame update.
 */
using TALVORA.Common;
using UnityEngine;
using Peltevex.Game;
using Peltevex.Game.Notifications;
using Peltevex.Http.Devil;
using Peltevex.Http.Dungeon;
using Peltevex.Http.Notification;
using Peltevex.Http.Summoner;

namespace Peltevex.Scenes.BattleDungeonParty {
	public class View : Utility.MVC.View {

		/// <summary>
		/// Callbacks are assigned by the owner of this view, and each one is null-checked before it
		/// is invoked, so an unset action just drops that event.
		/// </summary>
		public System.Action onBattle;
		public System.Action<int, int, SCDevil> onClickDevil;
		/// <summary>
		/// The first argument is the slot index, which is the position in trsRootArray, captured
		/// when Setup built that item view.
		/// </summary>
		public System.Action<int, Game.Party.Model.Party> onChange;
		public System.Action<Game.Party.Model.Party> onInfo;
		public System.Action<SCDevil, Game.Party.Model.Party> onLongPressDevil;
		public System.Action<SCSummoner> onClickSummoner;
		public System.Action<SCSummoner> onLongPressSummoner;
		public System.Action onClickBook;
		/// <summary>
		/// Receives the slot index first, then the party index reported by that slot's item view.
		/// </summary>
		public System.Action<int, int> onClickPartyIndex;
		public System.Action<bool> onClickBoost;
		public System.Action onBoostLock;


		[SerializeField] private UnityEngine.UI.Button btnBattle;

		[SerializeField] private UnityEngine.UI.Text txtDungeon;
		[SerializeField] private UnityEngine.UI.Text txtFloorEnd;
		[SerializeField] private RestTimeView restTimeView;
		[SerializeField] Transform[] trsRootArray;
		[SerializeField] private Animator anim;
		[SerializeField] private UnityEngine.ParticleSystem[] particles;
		[SerializeField] UnityEngine.UI.Button btnBooks;
		[SerializeField]
		UnityEngine.Transform[] trsNotificationRoots;

		[UnityEngine.SerializeField] ButtonView btnBoost;
		/// <summary>
		/// Reads false and ignores writes when no boost button is assigned in the prefab.
		/// </summary>
		public bool IsBoost {
			get {
				if(this.btnBoost != null)
					return this.btnBoost.IsBoost;
				return false;
			}
			set {
				if(this.btnBoost != null)
					this.btnBoost.IsBoost = value;
			}
		}

		/// <summary>
		/// Sized to trsNotificationRoots, and slots without a notification stay null, so every loop
		/// over it null-checks.
		/// </summary>
		Notification[] notificationList = null;
		/// <summary>
		/// Client time of the last timer refresh, used to throttle NoticeTimeUpdate_Proc.
		/// </summary>
		long uploadTime;

		public static View Create( Game.Party.Model.Party[] parties, string name, long endTime, SCStage stage, int floor, SCMoon moon, SCNotification[] notification_list, bool is_dungeon_tut ) {
			View view = Peltevex.Sys.UI.Manager.Create<View>("Prefabs/BattleDungeonParty/battle_dungeon_party_ui", null, "battle_dungeon_party");
			view.Setup(parties, name, endTime, stage, floor, moon, notification_list, is_dungeon_tut);
			return view;
		}

		public void SetTutDungeon() {
			this.btnBattle.tag = "tutorial_tgt_node_0";
		}

		/// <summary>
		/// Only the first slot's item view is tagged, and false restores "Untagged" so the tutorial
		/// stops targeting it.
		/// </summary>
		public void SetTutEditMulti(bool value) {
			if(itemViewArray != null && itemViewArray.Length > 0 && itemViewArray[0] != null) {
				itemViewArray[0].TrsTutMultiEditRoot.tag = value ? "tutorial_tgt_node_0" : "Untagged";
			}
		}

		/// <summary>
		/// notification_list must be non-null because its Length is read. Previous notifications
		/// are destroyed before rebuilding, so repeated calls do not stack objects. Entries beyond
		/// the number of roots are dropped; with 3 notifications and 2 roots, only the first two
		/// are shown.
		/// </summary>
		public void SetNotification( SCNotification[] notification_list ) {

			if(this.notificationList != null) {
				for(int i = 0; i < this.notificationList.Length; i++) {
					if (this.notificationList[i] != null) {
						Object.Destroy(this.notificationList[i].gameObject);
						this.notificationList[i] = null;
					}
				}
				this.notificationList = null;
			}

			this.notificationList = new Notification[this.trsNotificationRoots.Length];

			for(int i = 0; i < notification_list.Length && i < this.trsNotificationRoots.Length; i++) {

				if(notification_list[i] != null) {
					this.notificationList[i] = Notification.Create(this.trsNotificationRoots[i], notification_list[i], "battle_quest_party", false);
				}
				if(this.notificationList[i] != null) {
					// Clicking any one notification closes the balloons on all of them.
					this.notificationList[i].onClicked = () => {
						for(int j = 0; j < this.notificationList.Length; j++) {
							if(this.notificationList[j] != null) {
								this.notificationList[j].DestroyBalloon();
							}
						}
					};
				}
			}
			// This is true whenever there is at least one root, even if every slot stayed null,
			// and nothing here sets the mode back to None.
			if (this.notificationList != null && this.notificationList.Length > 0) {
				this.mode_.set(State.NoticeTimeUpdate);
			}
		}
		/// <summary>
		/// Ignores an out-of-range viewIdx. itemViewArray is indexed with the same numbers as
		/// parties, so the two arrays are expected to line up.
		/// </summary>
		public void RefreshDevils( Game.Party.Model.Party[] parties, int viewIdx) {
			if(viewIdx < 0 || viewIdx >= parties.Length) {
				return;
			}
			var _party = parties[viewIdx];
			Game.Party.Model.Party _opponentParty = null;
			int opponentIdx = -1;
			// Opponents exist only when there are exactly two parties. For viewIdx 1, opponentIdx
			// is 1^1 = 0, so slot 1 is redrawn against party 0 and then slot 0 against party 1.
			// With any other count, only the viewed slot is redrawn, with no opponent.
			if(parties.Length == 2) {
				if (viewIdx == 0 && parties.Length > 1) {
					_opponentParty = parties[1];
				}
				else if(viewIdx == 1) {
					_opponentParty = parties[0];
				}
				opponentIdx = viewIdx ^ 1;
			}

			itemViewArray[viewIdx].RefreshDevils(_party, _opponentParty, false);

			if(opponentIdx >= 0 && opponentIdx < parties.Length) {
				itemViewArray[opponentIdx].RefreshDevils(_opponentParty, _party, false);
			}
		}

		public void SetActivePartyIndex(bool value) {
			for(int i = 0; i < itemViewArray.Length; i++) {
				itemViewArray[i].SetActivePartyIndex(value);
			}
		}

		void Setup( Game.Party.Model.Party[] parties, string name, long endTime, SCStage stage, int floor, SCMoon moon, SCNotification[] notification_list, bool is_dungeon_tut) {
			// The battle button fires onBattle first and then plays every particle system.
			this.btnBattle.onClick.AddListener( () => {
				if(this.onBattle != null) {
					this.onBattle();
				}
				for(int i = 0; i < this.particles.Length; i++) {
					this.particles[i].Play();
				}
			} );
			this.btnBooks.onClick.AddListener(() => {
				if(this.onClickBook != null) {
					this.onClickBook();
				}
			});
			this.btnBoost.onClick = (bool value) => {
				if(this.onClickBoost != null) {
					this.onClickBoost(value);
				}
			};
			this.btnBoost.onLock = () => {
				if(this.onBoostLock != null) {
					this.onBoostLock();
				}
			};

			// The timer counts toward endTime in HH:MM:SS and is hidden entirely during the
			// dungeon tutorial.
			this.restTimeView.Setup( endTime, null, false, -1, Common.Static.TimeFormat.HHMMSS );
			if(is_dungeon_tut) {
				restTimeView.gameObject.SetActive(false);
			}

			this.txtDungeon.text = name;

			this.txtFloorEnd.text = TALVORA.Text.Manager.GetText("dungeon_select_floor_prefix", floor);

			// parties is read at index i for every root, so it must be at least as long as
			// trsRootArray.
			this.itemViewArray = new Game.BattleParty.ItemView[trsRootArray.Length];
			for (int i = 0; i < trsRootArray.Length; i++) {
				// The index is copied so each lambda captures its own slot rather than the final
				// loop value.
				int idx = i;
				var party = parties[i];
				if(party == null && i < parties.Length) {
					party = parties[i];
				}
				Game.Party.Model.Party opponentParty = null;
				// Slot 0 faces party 1 when that party exists, slot 1 faces party 0, and any
				// further slot gets no opponent.
				if(i == 0 && parties.Length > 1) {
					opponentParty = parties[1];
				} else if(i == 1) {
					opponentParty = parties[0];
				}
				itemViewArray[i] = Game.BattleParty.ItemView.Create(party, opponentParty, null, true, trsRootArray.Length, idx, false, trsRootArray[i], 0, null);
				itemViewArray[i].onChange = (Game.Party.Model.Party _party) => {
					if(this.onChange != null) {
						this.onChange(idx, _party);
					}
				};
				itemViewArray[i].onInfo = (Game.Party.Model.Party _party) => {
					if(this.onInfo != null) {
						this.onInfo(_party);
					}
				};
				itemViewArray[i].onClickDevil = (int pos, int summoner, SCDevil devil) => {
					if(this.onClickDevil != null) {
						this.onClickDevil(pos, summoner, devil);
					}
				};
				itemViewArray[i].onLongPressDevil = (SCDevil devil, Game.Party.Model.Party _party) => { 
					if (this.onLongPressDevil != null) {
						this.onLongPressDevil(devil, _party );
					}
				};
				itemViewArray[i].onClickSummoner = (SCSummoner summoner) => {
					if(this.onClickSummoner != null) {
						this.onClickSummoner(summoner);
					}
				};
				itemViewArray[i].onLongPressSummoner = (SCSummoner summoner) => {
					if(this.onLongPressSummoner != null) {
						this.onLongPressSummoner(summoner);
					}
				};
				itemViewArray[i].onClickPartyIndex = (int _partyIdx) => {
					if (this.onClickPartyIndex != null) {
						this.onClickPartyIndex(idx, _partyIdx);
					}
				};
			}
			// A null list skips notification setup, and the mode then stays None.
			if(notification_list != null) {
				SetNotification(notification_list);
			}
			anim.SetTrigger("entry");
		}

		// 通知期限表示のアップデート
		void NoticeTimeUpdate_Proc() {
			long sec = TALVORA.Common.Time.Manager.clientTime;
			// Timers are rewritten only after at least 1000 units of clientTime have passed, not
			// every frame.
			if((sec - uploadTime) >= 1000) {
				uploadTime = sec;
				if(this.notificationList != null) {
					for(int i = 0; i < this.notificationList.Length; i++) {
						if (this.notificationList[i] != null) {
							this.notificationList[i].SetTime(false);
						}
					}
				}
			}
		}

		//--------------------------------------------------
		// モードベース処理
		//--------------------------------------------------
		TALVORA.Common.Mode mode_;
		enum State {
			None,
			NoticeTimeUpdate,
		};
		private Game.BattleParty.ItemView[] itemViewArray;

		/// <summary>
		/// The mode starts at None, so notification timers tick only after SetNotification has
		/// switched it.
		/// </summary>
		void Awake() {
			mode_ = TALVORA.Common.Mode.create<View.State>(this);
			mode_.set(State.None);
		}
		/// <summary>
		/// NoticeTimeUpdate_Proc has no other caller here, so this per-frame mode processing is
		/// what reaches it.
		/// </summary>
		void Update() {
			mode_.proc();
		}
	}
}
