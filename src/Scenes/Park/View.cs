/*
 * Builds the park screen: a scrollable map of area markers over a loaded background, a level tab
 * strip, a drop button and a countdown. Create instantiates the prefab and runs Setup. Setup makes
 * one AreaItemView per server area that has a matching scene anchor and wires clicks, tab changes,
 * the drop button and the timer to the public actions, so the owner only assigns those. Focus sets
 * a horizontal target for the content and switches mode to State.Focus; Focus_Init, Focus_Proc and
 * Focus_Term turn scrolling off, ease the content toward that target and turn scrolling back on.
 * Colors handed to each area at creation are looked up again by area id through colorIDs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TALVORA;
using TALVORA.uGUI;
using Peltevex;
using Peltevex.Sys;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Utility;
using Peltevex.Utility.MVC;
using Peltevex.Sys.UI;
using Peltevex.Sound;
using Peltevex.Game;
using Peltevex.Game.Party;
using Peltevex.Http.Summoner;
using Peltevex.Http.Devil;
using Peltevex.Http.Park;
using Peltevex.Game.MainMenu;
using Peltevex.Game.Drama;

namespace Peltevex.Scenes.Park
{
    public class View : Peltevex.Utility.MVC.View
    {
        /// <summary>
        /// Inspector pairing of a park area id with the scene transform its item is placed on;
        /// Setup and Focus look entries up by id.
        /// </summary>
        [Serializable]
        public class ParkArea
        {
            public int id;
            public Transform trs;
        }

        /// <summary>
        /// States for mode: Focus while the content is easing toward targetPos, None otherwise.
        /// </summary>
        enum State
        {
            Focus,
            None,
        }

        /// <summary>
        /// Raised with the clicked area and the level selected at the moment of the click.
        /// </summary>
        public Action<SCParkArea, int> onParkArea;
        public Action onDrop;
        /// <summary>
        /// Raised with 1, 2 or 3 when the user switches tabs.
        /// </summary>
        public Action<int> onSetLevel;
        public Action onLimitTime;

        [SerializeField] private Animator anim;
        [SerializeField] private RawImage rimg;
        /// <summary>
        /// The three color arrays are indexed by the position an area had in the server list passed
        /// to Setup, not by area id; colorIDs maps an id back to that position.
        /// </summary>
        [SerializeField] private Color[] areaColors;
        [SerializeField] private Color[] areaDescColors;
        [SerializeField] private Color[] areaQuestColors;
        [SerializeField] private ParkArea[] areaArray;
        [SerializeField] private RectTransform rtrsContent;
        [SerializeField] private RectTransform rtrsFocus;
        [SerializeField] private ScrollRect scrollRect;
        [SerializeField] private Button btnDrop;
        [SerializeField] private Tab tab;
        /// <summary>
        /// Level selector images; Setup trims this to max_level entries so that OnStart and OnStop
        /// toggle only the visible ones.
        /// </summary>
        [SerializeField] private Image[] selectables;
        /// <summary>
        /// Containers for the selectors, hidden in Setup from index max_level upward.
        /// </summary>
        [SerializeField] private GameObject[] selectablesBase;
        [SerializeField] private RestTimeView rest_time;

        private Peltevex.Scenes.Park.AreaItemView[] itemViewArray;
        private Vector3 originPos = Vector3.zero;
        private Vector3 targetPos = Vector3.zero;
        private int level;
        /// <summary>
        /// Area id at each position of the color arrays, filled in Setup; positions with no created
        /// item keep 0.
        /// </summary>
        private int[] colorIDs;
        /// <summary>
        /// State machine created in Awake over State, with this view as its owner.
        /// </summary>
        private TALVORA.Common.Mode mode;

        public static View Create(long limit_time, SCParkArea[] scDungeons, string bg_file, int level, int max_level, int open_area)
        {
            View view = Peltevex.Sys.UI.Manager.Create<View>("Prefabs/Park/park_ui", null, "park");
            view.Setup(limit_time, scDungeons, bg_file, level, max_level, open_area);
            return view;
        }

        public void End()
        {
            this.anim.SetTrigger("out");
        }

        public void Next()
        {
            this.btnDrop.gameObject.SetActive(false);
        }

        public void Restart()
        {
            this.btnDrop.gameObject.SetActive(true);
            this.anim.SetTrigger("entry");
        }

        public void Focus(int areaID)
        {
            // Precondition: areaID has an entry in areaArray, since area.trs is read right after.
            ParkArea area = Array.Find(this.areaArray, (T) => { return T.id == areaID; });
            this.originPos = this.rtrsContent.position;
            // Shift that brings the area's transform onto rtrsFocus: with the focus point at x=500
            // and the area at x=800, the content target moves by -300.
            this.targetPos = this.originPos + this.rtrsFocus.position - area.trs.position;
            // Only horizontal movement; the vertical position is kept.
            this.targetPos.y = this.originPos.y;
            this.mode.set(State.Focus);
        }

        public Color GetAreaColor(int areaID)
        {
            // Finds the position the area had in Setup and returns the color it was given there;
            // ids not placed in Setup fall back to white.
            int idx = Array.FindIndex(this.colorIDs, (T) => { return T == areaID; });
            if (idx < 0)
            {
                return Color.white;
            }
            return this.areaColors[idx];
        }

        public Color GetAreaDescColor(int areaID)
        {
            // Same lookup as GetAreaColor, against the description colors.
            int idx = Array.FindIndex(this.colorIDs, (T) => { return T == areaID; });
            if (idx < 0)
            {
                return Color.white;
            }
            return this.areaDescColors[idx];
        }

        public Color GetAreaQuestColor(int areaID)
        {
            // Same lookup, against the quest colors.
            int idx = Array.FindIndex(this.colorIDs, (T) =>{return T == areaID;});
            if (idx < 0)
            {
                return Color.white;
            }
            return this.areaQuestColors[idx];
        }

		public void OnStart()
		{
			// Makes the level selectors clickable again; OnStop, which Setup calls, turns them
			// off.
			foreach (Image image in this.selectables)
			{
				image.raycastTarget = true;
			}
		}
		
		public void OnStop()
		{
			foreach (Image image in this.selectables)
			{
				image.raycastTarget = false;
			}
		}

        public void OnTutorialSet()
        {
            // Targets the item of the first area in the server list.
            this.itemViewArray[0].TutorialSet();
        }

        public void OnTutorialTap(string tag)
        {
            // Simulates a tap: finds the object by tag and fires its button's click listeners
            // directly.
            GameObject tag_obj = GameObject.FindGameObjectWithTag(tag);
            Button btn = tag_obj.GetComponent<Button>();
            btn.onClick.Invoke();
        }

        private void Setup(long limit_time, SCParkArea[] scAreas, string bg_file, int curr_level, int max_level, int open_area)
        {
            this.level = curr_level;
            ImageLoader.Request(this.rimg, bg_file, null);
            // One slot per server area; a slot whose id has no entry in areaArray stays null.
            this.itemViewArray = new AreaItemView[scAreas.Length];
            this.colorIDs = new int[this.areaColors.Length];
            // Stops at the shorter of the anchor list and the server list, so extra server areas
            // get no item.
            for (int n = 0; n < this.areaArray.Length && n < scAreas.Length; n++)
            {
                SCParkArea scArea = scAreas[n];
                ParkArea area = Array.Find(this.areaArray, (T) => { return T.id == scArea.id; });
                if (area == null) {} else {
                    // The color comes from position n, and only the item whose id equals open_area
                    // gets true as its last argument.
                    this.itemViewArray[n] = AreaItemView.Create(scArea, this.areaColors[n], area.trs, area.id == open_area);
                    // Reads this.level when clicked, so the area is reported with whichever tab is
                    // current at that time.
                    this.itemViewArray[n].onClick = (scDungeon) => {if (null != this.onParkArea) {this.onParkArea(scDungeon, this.level);}};
                    this.colorIDs[n] = area.id;
                }
            }
			// Hides the selector bases at index max_level and above: max_level 2 hides only the
			// third and keeps two selectables, 0 hides all three, and 3 or any other value changes
			// nothing.
			switch (max_level)
			{
			case 0:
				this.selectablesBase[0].SetActive(false);
				this.selectablesBase[1].SetActive(false);
				this.selectablesBase[2].SetActive(false);
				break;
			case 1:
				this.selectablesBase[1].SetActive(false);
				this.selectablesBase[2].SetActive(false);
				Array.Resize<Image>(ref this.selectables, 1);
				break;
			case 2:
				this.selectablesBase[2].SetActive(false);
				Array.Resize<Image>(ref this.selectables, 2);
				break;
			case 3:
				break;
			}

            int tab_idx = 0;
            // Level 1..3 maps to tab 0..2; any other level selects tab 0.
            switch (this.level)
            {
            case 1:
                tab_idx = 0;
                break;
            case 2:
                tab_idx = 1;
                break;
            case 3:
                tab_idx = 2;
                break;
            }
            this.tab.SetOn(tab_idx);
            // Inverse mapping: tab index 0..2 becomes level 1..3 before onSetLevel is raised; any
            // other index keeps the current level.
            this.tab.onChangeTab = (_idx) => {
                switch (_idx) {
                case 0:
                    this.level = 1;
                    break;
                case 1:
                    this.level = 2;
                    break;
                case 2:
                    this.level = 3;
                    break;
                }
                this.onSetLevel(this.level);
            };

            // Selectors start non-clickable until OnStart is called.
            this.OnStop();
			this.btnDrop.onClick.AddListener(
				() =>
				{
					if (null != this.onDrop)
					{
						this.onDrop();
					}
				});
            // Countdown to limit_time shown as HH:MM:SS; its timeout is forwarded through
            // OnLimitTime.
            this.rest_time.Setup(limit_time, null, false, -1L, Peltevex.Common.Static.TimeFormat.HHMMSS);
            this.rest_time.onTimeout = this.OnLimitTime;
            this.anim.SetTrigger("entry");
        }

        /// <summary>
        /// Null-guards onLimitTime so the timer can expire even when the owner assigned no handler.
        /// </summary>
        private void OnLimitTime()
        {
            if (this.onLimitTime != null) {
                this.onLimitTime();
            }
        }

        private void Focus_Init()
        {
            // Scrolling is off during the move so drag input does not fight the easing.
            this.scrollRect.enabled = false;
        }

        private void Focus_Proc()
        {
            // Moves 20% of the remaining gap per call: a 100-unit gap becomes 80, then 64, and so
            // on, never reaching zero by itself.
            this.rtrsContent.position = Vector2.Lerp(this.rtrsContent.position, this.targetPos, 0.2f);

            Vector2 diff = this.rtrsContent.position - this.targetPos;
            // A positive anchored x would show empty space left of the content, so x is clamped to
            // 0 and the horizontal gap is ignored, letting a target beyond that edge still finish.
            if (0 < this.rtrsContent.anchoredPosition.x) {
                this.rtrsContent.anchoredPosition = new Vector2(0, this.rtrsContent.anchoredPosition.y);
                diff.x = 0;
            }
            // Once within 0.1 units the content snaps to the target and the state returns to None.
            if (0.1 > diff.magnitude)
            {
                this.rtrsContent.position = this.targetPos;
                // Snapping can push past the left edge again, so the clamp repeats.
                if (0 < this.rtrsContent.anchoredPosition.x) {
                    this.rtrsContent.anchoredPosition = new Vector2(0, this.rtrsContent.anchoredPosition.y);
                }
                this.mode.set(State.None);
            }
        }

        private void Focus_Term()
        {
            // Restores user scrolling when leaving Focus.
            this.scrollRect.enabled = true;
        }

        private void Awake()
        {
            // Created in Awake so mode exists before Focus or Update use it.
            this.mode = TALVORA.Common.Mode.create<State>(this);
            this.mode.set(State.None);
        }

        private void Update()
        {
            this.mode.proc();
        }
    }
}
