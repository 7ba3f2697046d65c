/*
 * Builds the dungeon select screen: a list of stage rows, each holding floor entries, and a
 * background strip that follows the list's scroll at a fraction of its speed. View.Setup either
 * creates every stage row at once for a tutorial dungeon, with a fixed height and no scrolling, or
 * feeds rows to a recycling ReuseScroll. The scroll calls Setup on a row when it is first started
 * and Refresh when the row is updated. StageItemView creates or refreshes its FloorItemView
 * children and passes their battle and item events up, and View turns those into its onGoto,
 * onInfo and onItem callbacks. StaminaItemView is a separate button showing an image and a number,
 * with tap and long-press callbacks.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using TALVORA.uGUI;
using Http = Peltevex.Http;
using Main = Peltevex.Sys;
using Game = Peltevex.Game;
using Peltevex.Utility.MVC;
using Peltevex.Common.UI;
using static Peltevex.Common.Static;

namespace Peltevex.Scenes.DungeonSelect
{
    /// <summary>
    /// One stage row; it keeps the FloorItemView it built for each floorRoot slot, so a row that is
    /// refreshed again updates those views instead of building new ones.
    /// </summary>
    public class StageItemView : MonoBehaviour
    {
        [SerializeField] private Animator anim;
        [SerializeField] private Button btnInfo;
        [SerializeField] private Transform[] floorRoot;
        [SerializeField] private Text stgName;
        /// <summary>
        /// Parent for the event bonus drop badge; when it is left unset, no badge is shown and an
        /// existing one is hidden.
        /// </summary>
        [SerializeField] private Transform trsReEvtBdg_;

        public System.Action onInfo;
        public System.Action<int> onBattle;
        public System.Action<Peltevex.Http.Prize.SCPrize> onItem;

        /// <summary>
        /// Created the first time a stage with a positive re_id is shown, then kept; later stages
        /// show or hide it rather than rebuilding it.
        /// </summary>
        public Game.EventBonusBalloon.DropItemView DropView { get; private set; }
        private FloorItemView[] floorView;

        // ここでシーンを生成し初期化する
        public static StageItemView Create(
            Http.Dungeon.SCStage stage,
            int idx,
            int max,
            bool is_agt,
            Transform root
        )
        {
            // The floor count minus one picks one of the five row prefabs, so a stage with 3
            // floors gives 2 and loads the line_three prefab; only counts from 1 to 5 have a
            // prefab in this array.
            int allCount_ = stage.floors.Length - 1;
            string[] path = { "Prefabs/DungeonSelect/dungeon_select_item_line_one", "Prefabs/DungeonSelect/dungeon_select_item_line_two", "Prefabs/DungeonSelect/dungeon_select_item_line_three", "Prefabs/DungeonSelect/dungeon_select_item_line_four", "Prefabs/DungeonSelect/dungeon_select_item_line_five" };

            var view = Main.UI.Manager.Create<StageItemView>(path[allCount_], root);
            view.Setup(stage, idx, max, is_agt);
            return view;
        }

		/// <summary>
		/// Looks up the FloorItemView under the first floor slot, so it returns a value only after
		/// Setup or Refresh has built the floors.
		/// </summary>
		public UnityEngine.GameObject TutorialPos() {
			return floorRoot [0].GetComponentInChildren<FloorItemView>().TutorialPos ();
		}

        public void Setup(Http.Dungeon.SCStage stage, int idx, int max, bool is_igt)
        {
            Refresh(stage, idx, max, is_igt);
            // Setup is Refresh plus the entry animation; the scroll uses it when a row is first
            // started, and uses Refresh followed by OnAnyStay when the row is updated.
            anim.SetTrigger("entry");
        }

        public void Refresh(Http.Dungeon.SCStage stage, int idx, int max, bool is_igt)
        {
            // Refresh can run many times on the same row, so old listeners are removed first;
            // otherwise each call would add another handler and one tap would fire onInfo several
            // times.
            btnInfo.onClick.RemoveAllListeners();
            btnInfo.onClick.AddListener(() =>
            {
                if (onInfo != null) onInfo();
            });

            // The floor array is sized on first use and grows, keeping its views, when a reused
            // row later shows more floors than before.
            if (floorView == null || floorView.Length < stage.floors.Length)
            {
                Array.Resize(ref floorView, stage.floors.Length);
            }

            for (int i = 0; i < stage.floors.Length; i++)
            {
                // A slot is created the first time it is needed and refreshed on later calls;
                // slots beyond this stage's floor count, left from a longer stage, are not
                // touched.
                if (floorView[i] == null)
                {
                    floorView[i] = FloorItemView.Create(stage.floors[i], max, is_igt, floorRoot[i]);
                    // Floors are wired only when created, but OnBattle and the onItem lambda read
                    // this row's fields when they fire, so reassigning the row's callbacks also
                    // reaches floors built earlier.
                    floorView[i].onBattle = OnBattle;
                    floorView[i].onItem = (Http.Prize.SCPrize prize) =>
                    {
                        if (onItem != null) onItem(prize);
                    };
                }
                else
                {
                    floorView[i].Refresh(stage.floors[i], max, is_igt);
                    floorView[i].OnAnyStay();
                }
            }

            stgName.text = TALVORA.Text.Manager.GetText("dungeon_select_stage", stage.name);
            // EventBonusBalloon.DropItemView
            if (trsReEvtBdg_ != null && stage.re_id > 0)
            {
                // The badge's fade-end callback deactivates it; each time a stage with a positive
                // re_id is shown, the badge is reactivated and replays its entry animation.
                if ( DropView == null )
                {
                    DropView = Game.EventBonusBalloon.DropItemView.Create(stage.re_id, false, trsReEvtBdg_);
                    DropView.SetAnimFadeEnd(
                        ()=> {
                            DropView.gameObject.SetActive(false);
                        }
                    );
                }
                DropView.gameObject.SetActive(true);
                DropView.OnAnyEntry();
            }else
            {
                // Hidden, not destroyed, so a later stage with an event id can show the same badge
                // again.
                if(DropView != null) DropView.gameObject.SetActive(false);
            }
        }

        public void OnAnyStay()
        {
            anim.SetTrigger("any_stay");
        }

        private void OnBattle(int floor)
        {
            if (onBattle != null) onBattle(floor);
        }
    }

    public class StaminaItemView : MonoBehaviour
    {
        [SerializeField] private RawImage rimg;
        [SerializeField] private Text txt_num;
        [SerializeField] private LongPressEvent btn;

        public System.Action onClick;
        public System.Action onLongPress;

        // ここでシーンを生成し初期化する
        public static StaminaItemView Create(Transform root, string filename, string txt)
        {
            // Tap and long-press are forwarded from LongPressEvent; the lambdas read onClick and
            // onLongPress when the event fires, so callers can assign them after Create returns.
            var view = Main.UI.Manager.Create<StaminaItemView>("Prefabs/DungeonSelect/dungeon_sp_item", root, "dungeon_select");
            view.Setup(filename, txt);
            return view;
        }

        private void Setup(string filename, string txt)
        {
            // The caller passes the image name without an extension; ".png" is appended here.
            ImageLoader.Request(rimg, filename + ".png");
            txt_num.text = txt;

            btn.onClick.RemoveAllListeners();
            btn.onClick.AddListener(() =>
             {
                 if (onClick != null)
                 {
                     onClick();
                 }
             });
            btn.onLongPress.RemoveAllListeners();
            btn.onLongPress.AddListener(() =>
             {
                 if (onLongPress != null)
                 {
                     onLongPress();
                 }
             });
        }
    }

    /// <summary>
    /// クエスト選択画面
    /// </summary>
    public class View : Peltevex.Utility.MVC.View
    {
        [SerializeField] private Game.RestTimeView restTimeView;
        [SerializeField] private Transform trsContentRoot;
        [SerializeField] private Transform trsMoonRoot;
        [SerializeField] private Animator anim;

        [SerializeField] private Transform trsContentBGRoot;
        [SerializeField] private Animator animBG;

		/// <summary>
		/// bg_hight is the number of floors per background tile and sizes the background scroll;
		/// bg_move is the divisor that turns the list's scroll offset into the background's offset
		/// in LateUpdate.
		/// </summary>
		[SerializeField] private float bg_hight = 4f;
		[SerializeField] private float bg_move = 8f;
        public System.Action<int> onGoto;
        public System.Action<int> onInfo;
        public System.Action<Http.Dungeon.SCMoon> onMoon;
		public System.Action onClosed;
        public System.Action<Http.Prize.SCPrize> onItem;

        [SerializeField] private ReuseScroll reuseScroll;
        [SerializeField] private ReuseScroll reuseScrollBg;
        public Transform trsBackRoot;
		/// <summary>
		/// The tutorial target found on the first stage row; TutorialSet tags it, and does nothing
		/// if it has not been found yet.
		/// </summary>
		private UnityEngine.GameObject TutorialTagObj;


        // ここでシーンを生成し初期化する
        public static View Create(
            Http.Dungeon.SCDungeon dungeon,
            Http.Dungeon.SCMoon moon,
			int floorID
        )
        {
            var view = Main.UI.Manager.Create<View>("Prefabs/DungeonSelect/dungeon_select_ui", null, "dungeon_select");
            view.Setup(dungeon, moon, floorID);
            return view;
        }

		/// <summary>
		/// Call after Setup has run and the first stage row has been started, so that
		/// TutorialTagObj has been found.
		/// </summary>
		public void TutorialSet()
		{
			if( TutorialTagObj != null ){ TutorialTagObj.tag = "tutorial_tgt_node_0"; }
		}

		private void Setup(Http.Dungeon.SCDungeon dungeon, Http.Dungeon.SCMoon moon ,int floorID )
		{
			// Counts down to the dungeon's end time; when it expires, onClosed is raised.
			restTimeView.Setup( dungeon.end_ts );

			var moonView = Game.Dungeon.MoonView.Create(moon, this.trsMoonRoot);

			// 終了時間になったら画面を消す
			restTimeView.onTimeout = () =>
			{
				if (onClosed != null)
				{
					onClosed();
				}
			};

			// 月のボタンを押したら進行演出を行う
			moonView.onClick = (Http.Dungeon.SCMoon _moon) =>
			{
				if (onMoon != null)
				{
					onMoon(_moon);
				}
			};

			// ダンジョン作成
			int max_floor = Mathf.Min(dungeon.cur_floor, dungeon.open_floor);
			// max_floor is the lower of cur_floor and open_floor, for example cur 7 and open 5
			// give 5, and every row receives it. Tutorial dungeons build all stage rows directly
			// under trsContentRoot instead of using the recycling scroll.
			if (dungeon.is_tutorial)
			{
				for ( int i = 0; i < dungeon.stages.Length; i++ )
				{
					// A for-loop variable is shared by every iteration's closure, so each row's
					// onInfo needs this per-iteration copy to report its own stage index.
					var idx = i;
					Http.Dungeon.SCStage tmpStg = dungeon.stages[i];
					StageItemView view_stage = StageItemView.Create(tmpStg, i, max_floor, dungeon.is_tutorial, trsContentRoot);
					if (i == 0) {
						TutorialTagObj = view_stage.TutorialPos ();
					}
					view_stage.onBattle = (int floor) =>
					{
						if (this.onGoto != null) onGoto(floor);
					};
					// ステージ情報を開く
					view_stage.onInfo = () =>
					{
						if( onInfo != null ) onInfo(idx);
					};
				}

                // ここで仮で画面の縦サイズ (400以上) を代入することで、スクロールのないクエスト選択画面になる
                RectTransform rect = trsContentRoot.GetComponent<RectTransform>();
                if ( rect != null ){ rect.sizeDelta = new Vector2 (0, 400); }
			}
			else
			{
				// ダンジョン作成
				reuseScroll.Clear();

				// Runs when the scroll starts a pooled row for an index. Indexes beyond the stage
				// array are ignored and leave the object as it was. Index 0 also records the
				// tutorial target.
				reuseScroll.onStartItem = (int index, GameObject gameObject) =>
				{
                    var view_stage = gameObject.GetComponent<StageItemView>();

					if (dungeon.stages.Length <= index)
					{
						return;
					}

					Http.Dungeon.SCStage tmpStg = dungeon.stages[index];
					view_stage.Setup(tmpStg, index, max_floor, dungeon.is_tutorial);
					if ( index == 0 ){ TutorialTagObj = view_stage.TutorialPos (); }
					// Callbacks are set again for every index because one pooled row serves
					// different stages; each closure captures the index it was built for.
					view_stage.onBattle = (int floor) =>
						{
							if (this.onGoto != null) onGoto(floor);
						};

					view_stage.onInfo = () =>
					{
						if( onInfo != null ) onInfo(index);
					};
					view_stage.onItem = (Http.Prize.SCPrize prize) =>
					{
						if (onItem != null) onItem(prize);
					};
				};
				// Updates a row that is being reused: Refresh skips the entry animation that Setup
				// plays, and OnAnyStay plays the steady-state animation instead.
				reuseScroll.onUpdateItem = (int index, GameObject gameObject) =>
				{
					var view_stage = gameObject.GetComponent<StageItemView>();

					if (dungeon.stages.Length <= index)
					{
						return;
					}

                    Http.Dungeon.SCStage tmpStg = dungeon.stages[index];
                    view_stage.Refresh(tmpStg, index, max_floor, dungeon.is_tutorial);
					view_stage.onBattle = (int floor) =>
						{
							if (this.onGoto != null) onGoto(floor);
						};

					view_stage.onInfo = () =>
					{
						if( onInfo != null ) onInfo(index);
					};

					view_stage.onItem = (Http.Prize.SCPrize prize) =>
					{
						if (onItem != null) onItem(prize);
					};

					view_stage.OnAnyStay();
				};
                // The second argument comes from floorID when it is positive and otherwise from
                // cur_floor; both are counted from 1, so 1 is subtracted before integer division
                // by Model.FLOOR_ITEM_NUM, which maps floors 1 to FLOOR_ITEM_NUM to 0.
                reuseScroll.Setup(dungeon.stages.Length, (floorID > 0 ? floorID - 1 : dungeon.cur_floor-1) / Model.FLOOR_ITEM_NUM );
			}

            // The background length follows the total floor count across all stages, not the
            // number of stages.
            int floorCnt = 0;
            foreach (Http.Dungeon.SCStage stg in dungeon.stages) {
                floorCnt += stg.floors.Length;
            }
            // The cast truncates and the result has a floor of 10 tiles: 30 floors with bg_hight 4
            // give 7.5, then 7, then 10; 60 floors give 15.
            int bg_count = (int)(floorCnt / bg_hight);
            if (bg_count < 10) {
                bg_count = 10;
            }

    		reuseScrollBg.Clear();
            // Background tiles need no index data; starting a tile and updating it both just call
            // Setup.
            reuseScrollBg.onStartItem = (int index, GameObject gameObject) =>
            {
                var view_stage_bg = gameObject.GetComponent<BGItemView>();
                view_stage_bg.Setup();
            };
            reuseScrollBg.onUpdateItem = (int index, GameObject gameObject) =>
            {
                var view_stage_bg = gameObject.GetComponent<BGItemView>();
                view_stage_bg.Setup();
            };
            reuseScrollBg.Setup(bg_count, 0);

            anim.SetTrigger("entry");
            animBG.SetTrigger("entry");
        }

        /// <summary>
        /// Runs after the frame's scrolling: the background's offset is the list's offset divided
        /// by bg_move and never goes below zero, while x is copied unchanged. For example, a list y
        /// of 80 with bg_move 8 puts the background at 10.
        /// </summary>
        private void LateUpdate()
        {
            var posR = trsContentRoot.GetComponent<RectTransform> ().anchoredPosition;
            posR.y /= bg_move;
            if (posR.y < 0) {
                posR.y = 0;
            }
            trsContentBGRoot.GetComponent<RectTransform> ().anchoredPosition = posR;
        }
    }
} // namespace Peltevex.Scenes.DungeonSelect
