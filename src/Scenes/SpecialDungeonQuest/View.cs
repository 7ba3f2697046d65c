/*
 * Builds the special-dungeon quest screen for one category and dungeon, fills a reusable scroll
 * list with that dungeon's quests, and passes each quest item's events out through the view's
 * public actions. Create loads a prefab chosen by category type and calls Setup, which wires the
 * buttons, adds a header, and fires the entry animation. The list is filled only when the
 * animation event handler calls UpdateList. UpdateList stores the quests and the index to focus.
 * OnItem then reads that stored array for each cell the scroll binds, and keeps the item at index
 * 0 so TutorialSecretQuestSet can tag it.
 */
using TALVORA.uGUI;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Peltevex.Scenes.SpecialDungeonQuest
{
	public class View : Utility.MVC.View
	{
		[SerializeField]
		private Animator anim = null;

		[SerializeField]
		private Button btnDrop = null;

		[SerializeField]
		private Button btnSetting = null;

		[SerializeField]
		private Transform trs_prefab = null;

		[SerializeField]
		private Common.Animation.EventReceiver evtAnim = null;

		[SerializeField]
		private ReuseScroll rscr = null;

		[SerializeField]
		private Game.RestTimeView rest_time;

		[SerializeField]
		private TextHyphenation rule_desc = null;

		public Action<Http.Quest.SCQuestSpecialDungeon> onQuest;

		public Action<Http.SpecialDungeon.SCDungeon> onDrop;

		public Action<Http.Devil.SCDevil> onLongPressDevil;

		public Action onSetting;

		public Action onTimeout;

		public Action<Http.Quest.SCQuestSpecialDungeon> onUseRanking;

		public Action<Http.Prize.SCPrize> onLongPressItem;

		public Action onUseRankingNone;

		public Action onTutorialUpdateListFinish;

		/// <summary>
		/// Position of the remembered quest in quest_list, or -1 when none matches, as
		/// Array.FindIndex returns.
		/// </summary>
		private int focusIndex;

		/// <summary>
		/// Quests of the current dungeon; set by UpdateList and read by OnItem for every cell it
		/// binds.
		/// </summary>
		private Http.Quest.SCQuestSpecialDungeon[] quest_list;

        /// <summary>
        /// Item last bound to scroll index 0; stays null until that cell is built, which makes
        /// TutorialSecretQuestSet return -1.
        /// </summary>
        private Game.QuestList.SpecialDungeon.ItemView own_item = null;

        /// <summary>
        /// One balloon manager shared by every quest item passed to Setting.
        /// </summary>
        private Game.EventBonusBalloon.QuestManager evBalloonManager_ = new Game.EventBonusBalloon.QuestManager();

        /// <summary>
        /// Starts from the standard prefab path; category types 8 and 10 each replace it with their
        /// own path. A category of type 4, for example, keeps the default.
        /// </summary>
        public static View Create( Http.SpecialDungeon.SCCategory category, Http.SpecialDungeon.SCDungeon dungeon )
		{
			var path = "Prefabs/SpecialDungeonQuest/special_dungeon_quest_ui";
			switch( category.type )
			{
				case 8:
					path = "Prefabs/SpecialDungeonQuest/special_rule_dungeon_quest_ui";
					break;
                case 10:
                    path = "Prefabs/SpecialDungeonQuest/special_maniac_dungeon_quest_ui";
                    break;
            }

            var o = Peltevex.Sys.UI.Manager.Create< View >( path, null, "special_dungeon_quest", null, Layer.UI, false );
			o.Setup( category, dungeon );
			return o;
		}

		/// <summary>
		/// Fires the same entry trigger as Setup, but does nothing while the object is inactive in
		/// the hierarchy.
		/// </summary>
		public void Restart()
		{
			if( this.gameObject.activeInHierarchy == false )
			{
				return;
			}
			this.anim.SetTrigger( "entry" );
		}

		/// <summary>
		/// Sets or clears the tutorial tag on the first quest item and returns 0, or returns -1
		/// when no item has been bound to index 0 yet.
		/// </summary>
		public int TutorialSecretQuestSet(bool isSet)
		{
            if (this.own_item != null)
            {
                this.own_item.tag = isSet ? "tutorial_tgt_node_0" : "Untagged";
                return 0;
            }

            return -1;
        }

        /// <summary>
        /// The handlers capture dungeon, so clicks and every later animation event use the dungeon
        /// given at creation.
        /// </summary>
        void Setup( Http.SpecialDungeon.SCCategory category, Http.SpecialDungeon.SCDungeon dungeon )
		{
			this.btnDrop.onClick.AddListener( delegate() {
				if( this.onDrop != null ) {
					this.onDrop( dungeon );
				}
			} );


			this.btnSetting.onClick.AddListener( delegate() {
				if( this.onSetting != null ) {
					this.onSetting();
				}
			} );

			// Whatever value the animation event passes, the list is rebuilt; the value is
			// ignored.
			this.evtAnim.onEvent = ( value ) => {
				UpdateList( dungeon );
			};

			// Types 3, 4, 8 and 10 get the dungeon-type header, with its last flag true only for 8
			// and 10; all other types get the single-dungeon header.
			switch( category.type )
			{
				case 3:
				case 4:
                case 8:
                case 10:
                    Game.SpecialDungeon.DungeonTypeItemView.Create(category, this.trs_prefab, false, category.type == 8 || category.type == 10 );
				break;
				default:
					Game.SpecialDungeon.DungeonItemView.Create( category, dungeon, true, this.trs_prefab, false );
				break;
			}

			// rest_time and rule_desc may be left unset; the countdown is hidden when end_ts is
			// zero or less.
			if( this.rest_time != null )
			{
				if( category.end_ts > 0 )
				{
					this.rest_time.Setup(category.end_ts);
				}
				else
				{
					this.rest_time.gameObject.SetActive(false);
				}
			}

			if (this.rule_desc != null)
			{
				this.rule_desc.Text = dungeon.limit_title;
			}

			// The trigger is fired after evtAnim is wired, so the handler is already in place when
			// the animation raises its event.
			this.anim.SetTrigger( "entry" );
		}

		void UpdateList( Http.SpecialDungeon.SCDungeon dungeon )
		{
			this.quest_list = dungeon.quests;
			// The last chosen quest id is stored per dungeon, e.g. key "QuestSpDungeonID_12" for
			// dungeon id 12; with no key, id 0 is searched, and no match leaves focusIndex at -1.
			int questID = 0;
			if( UnityEngine.PlayerPrefs.HasKey( "QuestSpDungeonID_" + dungeon.id ) )
			{
				questID = UnityEngine.PlayerPrefs.GetInt( "QuestSpDungeonID_" + dungeon.id, 0 );
			}
			this.focusIndex = Array.FindIndex( this.quest_list, delegate( Http.Quest.SCQuestSpecialDungeon T ) {
				return ( T.id == questID );
			} );
			// One handler serves both new and reused cells, so a cell is fully rebound every time
			// it is shown.
			this.rscr.onStartItem = OnItem;
			this.rscr.onUpdateItem = OnItem;
			this.rscr.Setup( dungeon.quests.Length, this.focusIndex );

			// Raised only after the scroll has been set up, so tutorial code can find the bound
			// items.
			if( onTutorialUpdateListFinish != null )
			{
				onTutorialUpdateListFinish();
			}
		}

		void OnItem( int idx, GameObject go )
		{
			// Indexes past the quest array are ignored and the cell is left unbound.
			if( idx >= this.quest_list.Length )
			{
				return;
			}

            var item = go.GetComponent< Game.QuestList.SpecialDungeon.ItemView >();

            // A reused cell bound to index 0 replaces the previously kept item.
            if (idx == 0)
            {
                this.own_item = item;
            }

            item.Setting( this.quest_list[ idx ], this.evBalloonManager_ );
			// Callbacks are assigned rather than added, so rebinding a reused cell does not stack
			// handlers; each one forwards only when the matching view action is set.
			item.onQuest = ( _quest ) => {
				if( this.onQuest != null ) {
					this.onQuest( _quest );
				}
			};
			item.onLongPressDevil = ( devil ) => {
				if( this.onLongPressDevil != null ) {
					this.onLongPressDevil( devil );
				}
			};
			item.onUseRanking = ( _quest ) => {
				if( this.onUseRanking != null ) {
					this.onUseRanking( _quest );
				}
			};
			item.onLongPressItem = ( prize ) => {
				if( this.onLongPressItem != null ) {
					this.onLongPressItem( prize );
				}
			};
			item.onUseRankingNone = () => {
				if( this.onUseRankingNone != null ) {
					this.onUseRankingNone();
				}
			};
		}
	}
}
