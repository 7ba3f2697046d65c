/*
 * Renders one mission row of the society mission list from a server mission record and a tint
 * color. Setup and Refresh both run clear, which blanks every label, drops button listeners and
 * hides the row, and then setting, which fills the texts, picks the button or cover from the claim
 * state and shows the row again. ClearPrize and SetPrize then rebuild the prize display. SetPrize
 * chooses between a single text line, a compact icon list and a detailed icon list. Button presses
 * are only reported through onClear and onMove, which View forwards to its own handlers.
 */
using TALVORA.uGUI;
using UnityEngine;
using Text = UnityEngine.UI.Text;
using Image = UnityEngine.UI.Image;
using Button = UnityEngine.UI.Button;

namespace Peltevex.Scenes.Society.Mission
{
	public class ItemView : MonoBehaviour
	{
		/* variable */
		public System.Action<int, Http.Prize.SCPrizeText[]> onClear;
        /// <summary>
        /// Raised by the move button with the mission's transition data; it is wired only for type
        /// 0 missions that are neither claimable nor received.
        /// </summary>
        public System.Action<Http.Game.SCTransition> onMove;

        /* variable serialized */
        [SerializeField] private Animator anim;
        [SerializeField] private Text title;
        [SerializeField] private Text detail;
        [SerializeField] private Button clear_btn;
		[SerializeField] private Button move_btn;
		[SerializeField] private Text clear_btn_txt;
		[SerializeField] private Text clear_txt;
		[SerializeField] private Text progress_txt;
        [SerializeField] private Text categoly;
        /// <summary>
        /// Slots for the detailed layout, used when the prize count fits in them; labels there can
        /// carry names and multiplier text.
        /// </summary>
        [SerializeField] private TextWithRawImage[] prize_icon;
        /// <summary>
        /// Shows the first prize's own text when it has one, and then neither icon array is filled.
        /// </summary>
        [SerializeField] private Text prize_txt;
        /// <summary>
        /// Slots for the compact layout, used when there are more prizes than prize_icon holds.
        /// </summary>
        [SerializeField] private TextWithRawImage[] prize_icons;
		[SerializeField] private Image new_icon;
        /// <summary>
        /// Type indicators indexed by mission type; setting turns on the one matching the mission
        /// when that index exists.
        /// </summary>
        [SerializeField] private GameObject[] mission_ic;
        [SerializeField] private Image itemImage;
        [SerializeField] private GameObject complete_cover;
        [SerializeField] private GameObject igt_wipe_size;
        [SerializeField] private GameObject igt_focus_root;
		[SerializeField] private Peltevex.Game.RestTimeView restTimeView;

        /* variable private */
        Sys.Scene.Attribute attr;
        /// <summary>
        /// Whether the count is appended to the current prize label in the detailed layout; it is
        /// reset to true for each prize, and GetPrizeName clears it for character and crest prizes.
        /// </summary>
        private bool is_num = true;

        /// <summary>
        /// Exposed so View.SetTutorialTag can tag this row's objects as tutorial targets.
        /// </summary>
        public GameObject Igt_wipe_size
        {
            get { return igt_wipe_size; }
        }

        public GameObject Igt_focus_root
        {
            get { return igt_focus_root; }
        }
        
        /* function public */
        public void Setup(Http.Society.SCSocietyMission mission_data, Color itemColor)
        {
	        // Always starts from a blank, hidden row; with null data nothing else runs, so the row
	        // stays hidden and empty.
	        this.clear();
	        
	        if (mission_data != null)
	        {
		        this.setting(mission_data, itemColor);
		        
		        // 報酬初期化
		        ClearPrize();
		        // Prizes are laid out only when the list is present; ClearPrize has already
		        // removed the previous mission's icons and text.
		        if (mission_data.prizes != null)
		        {
			        SetPrize(mission_data.prizes);
		        }

	        }
        }

        /// <summary>
        /// Same steps as Setup; View calls this from OnUpdateItem to put another list entry into an
        /// existing row object, so old listeners and icons must be dropped first.
        /// </summary>
        public void Refresh(Http.Society.SCSocietyMission mission_data, Color itemColor)
        {
	        this.clear();
	        
	        if (mission_data != null)
	        {
		        this.setting(mission_data, itemColor);
		        
		        // 報酬初期化
		        ClearPrize();
		        if (mission_data.prizes != null)
		        {
			        SetPrize(mission_data.prizes);
		        }

	        }
        }
        
        /* function private */
        private void clear()
        {
            this.title.text = string.Empty;
            this.detail.text = string.Empty;
            this.clear_btn_txt.text = string.Empty;
            this.clear_txt.text = string.Empty;
            this.progress_txt.text = string.Empty;
            this.categoly.text = string.Empty;
            this.clear_btn.interactable = false;
            // Listeners are removed because setting adds a new one on each call; without this, a
            // reused row would also fire callbacks for earlier missions.
            this.clear_btn.onClick.RemoveAllListeners();
            this.move_btn.interactable = false;
            this.move_btn.onClick.RemoveAllListeners();
            // The row stays hidden until setting runs, so rows with null data stay invisible.
            this.gameObject.SetActive(false);
            this.new_icon.gameObject.SetActive(false);
            this.is_num = true;
            // Every type indicator is turned off so that setting can enable just one.
            for (int i = 0; i < mission_ic.Length; i++)
            {
	            this.mission_ic[i].SetActive(false);
            }
        }
	
        /// <summary>
        /// Fills the row for one mission. The button state is chosen in priority order: a claimable
        /// mission shows the clear button, otherwise a received one shows the complete cover,
        /// otherwise a type 0 mission shows the move button, and any other mission shows neither.
        /// </summary>
        private void setting(Http.Society.SCSocietyMission mission_data, Color itemColor)
        {
	        this.itemImage.color = itemColor;
	        this.title.text = mission_data.title;
            this.detail.text = mission_data.desc;
            // The category label is computed for every mission but shown only for type 2, the
            // value View shows on its normal tab.
            this.categoly.gameObject.SetActive(false);
            this.categoly.text = SetCategoly(mission_data.category);
            if (mission_data.type == 2)
            {
	            this.categoly.gameObject.SetActive(true);
            }
            // is_clear is tested first, so a mission flagged both claimable and received still
            // shows the clear button.
            if (mission_data.is_clear)
            {
	            clear_btn.gameObject.SetActive(true);
	            move_btn.gameObject.SetActive(false);
                complete_cover.SetActive(false);
                clear_btn.interactable = true;
                clear_btn_txt.text = TALVORA.Text.Manager.GetText("mission_text_can");
                clear_txt.text = TALVORA.Text.Manager.GetText("mission_text_clear");
                // The lambda captures mission_data, so a press reports the id and prizes of the
                // mission set by this call.
                clear_btn.onClick.AddListener(() =>
                {
                    if (this.onClear != null)
                    {
                        this.onClear(mission_data.id, mission_data.prizes);
                    }
                });
            }
            else if (mission_data.is_received)
            {
                clear_btn.gameObject.SetActive(false);
                move_btn.gameObject.SetActive(false);
                this.clear_txt.text = TALVORA.Text.Manager.GetText("mission_text_clear");
                complete_cover.SetActive(true);
            }
            else if (mission_data.type == 0)
            {
	            complete_cover.SetActive(false);
	            clear_btn.gameObject.SetActive(false);
	            move_btn.interactable = true;
	            move_btn.gameObject.SetActive(true);
	            move_btn.onClick.AddListener(() =>
	            {
		            if (this.onMove != null)
		            {
			            this.onMove(mission_data.trns);
		            }
	            });
            }
            else
            {
	            complete_cover.SetActive(false);
	            clear_btn.gameObject.SetActive(false);
	            move_btn.gameObject.SetActive(false);
            }
            
            //進捗が最大値を超えたら最大値に丸める
            if (mission_data.now_step > mission_data.end_step)
            {
	            // Example: now_step 12 with end_step 10 is shown as 10 of 10.
	            mission_data.now_step = mission_data.end_step;
            }
            // The localized step text is formatted with the current and end steps as its
            // arguments.
            progress_txt.text = TALVORA.Text.Manager.GetText("mission_step_text", mission_data.now_step, mission_data.end_step);
            // The new marker is suppressed once the reward has been received.
            new_icon.gameObject.SetActive(mission_data.is_new && !mission_data.is_received);
            // Guards the indicator array; a type with no matching entry shows no indicator.
            if(mission_data.type < mission_ic.Length)
            {
	            mission_ic[mission_data.type].SetActive(true);
            }
            gameObject.SetActive(true);
            // A positive end timestamp shows the countdown; zero or less hides it.
            if (mission_data.end_ts > 0)
            {
	            restTimeView.gameObject.SetActive(true);
	            restTimeView.Setup(mission_data.end_ts);
            }
            else
            {
	            restTimeView.gameObject.SetActive(false);
            }
           // The entry animation plays each time the row is filled, on Refresh as well as Setup.
           anim.SetTrigger("entry");
        }

		/// <summary>
		/// Returns the localized label for a category key, or an empty string for any key not
		/// listed. It also rebuilds the attr field: it starts as NoReturn with clearStack set,
		/// becomes Backable for buildup, fusion and gacha, and gets a map Argument built from
		/// nulls, zeros and false for the quest, dungeon, story, special dungeon and park
		/// categories.
		/// </summary>
		private string SetCategoly(int category_key)
        {
			 string category_str = string.Empty;
            attr = Sys.Scene.Attribute.NoReturn;
			 attr.clearStack = true;
			 switch (category_key)
            {
                case Peltevex.Server.Define.Game.MISSION_CATEGORY_NONE:
                    category_str = TALVORA.Text.Manager.GetText("mission_category_none");
                    break;
                case Peltevex.Server.Define.Game.MISSION_CATEGORY_USER_PARAM:
                    category_str = TALVORA.Text.Manager.GetText("mission_category_user_param");
                    break;
				case Peltevex.Server.Define.Game.MISSION_CATEGORY_FAME:
					category_str = TALVORA.Text.Manager.GetText("mission_category_fame");
					break;
                case Peltevex.Server.Define.Game.MISSION_CATEGORY_SUMMONER:
                    category_str = TALVORA.Text.Manager.GetText("mission_category_summoner");
                    break;
                case Peltevex.Server.Define.Game.MISSION_CATEGORY_QUEST:
                    category_str = TALVORA.Text.Manager.GetText("mission_category_quest");
					attr.arg = new Scenes.Map.Argument(null, null, 0, 0, false, null, null, false, false);
					break;
			    case Peltevex.Server.Define.Game.MISSION_CATEGORY_GATE_DUNGEON:
                    category_str = TALVORA.Text.Manager.GetText("mission_category_dungeon");
					attr.arg = new Scenes.Map.Argument(null, null, 0, 0, false, null, null, false, false);
					break;
			    case Peltevex.Server.Define.Game.MISSION_CATEGORY_ARENA:
				    category_str = TALVORA.Text.Manager.GetText("mission_category_arena");
				    break;
                case Peltevex.Server.Define.Game.MISSION_CATEGORY_FACILITY:
                    category_str = TALVORA.Text.Manager.GetText("mission_category_facility");
                    break;
                case Peltevex.Server.Define.Game.MISSION_CATEGORY_BUILDUP:
                    attr = Sys.Scene.Attribute.Backable;
                    category_str = TALVORA.Text.Manager.GetText("mission_category_buildup");
                    break;
                case Peltevex.Server.Define.Game.MISSION_CATEGORY_FUSION:
                    attr = Sys.Scene.Attribute.Backable;
                    category_str = TALVORA.Text.Manager.GetText("mission_category_fusion");
                    break;
                case Peltevex.Server.Define.Game.MISSION_CATEGORY_FRIEND:
                    category_str = TALVORA.Text.Manager.GetText("mission_category_friend");
                    break;
                case Peltevex.Server.Define.Game.MISSION_CATEGORY_GACHA:
                    attr = Sys.Scene.Attribute.Backable;
                    category_str = TALVORA.Text.Manager.GetText("mission_category_gacha");
                    break;
                case Peltevex.Server.Define.Game.MISSION_CATEGORY_PARTY:
                    category_str = TALVORA.Text.Manager.GetText("mission_category_party");
                    break;
                // Story and special dungeon categories reuse the quest label, and park uses the
                // tower label.
                case Peltevex.Server.Define.Game.MISSION_CATEGORY_STORY:
				    category_str = TALVORA.Text.Manager.GetText("mission_category_quest");
				   attr.arg = new Scenes.Map.Argument(null, null, 0, 0, false, null, null, false, false);
					break;
			    case Peltevex.Server.Define.Game.MISSION_CATEGORY_SP_DUNGEON:
					category_str = TALVORA.Text.Manager.GetText("mission_category_quest");
					attr.arg = new Scenes.Map.Argument(null, null, 0, 0, false, null, null, false, false);
				    break;
			    case Peltevex.Server.Define.Game.MISSION_CATEGORY_PARK:
                    category_str = TALVORA.Text.Manager.GetText("mission_category_tower");
				    attr.arg = new Scenes.Map.Argument(null, null, 0, 0, false, null, null, false, false);
				    break;
			}
			 return category_str;
        }
        
        /// <summary>
        /// Blanks the single prize text and every slot in both icon arrays, and destroys each
        /// RawImage found under a slot, so icons from an earlier mission do not pile up on a reused
        /// row.
        /// </summary>
        private void ClearPrize()
        {
            for (int i = 0; i < this.prize_icon.Length; i++)
            {
                prize_icon[i].text = string.Empty;
                UnityEngine.UI.RawImage[] images = prize_icon[i].GetComponentsInChildren<UnityEngine.UI.RawImage>();
                
                if (images != null)
                {
	                for (int j = 0; j < images.Length; j++)
	                {
		                // Unity defers this destruction to the end of the frame; the local array
		                // entry is set to null right away.
		                Object.Destroy(images[j].gameObject);
		                images[j] = null;
	                }
                }
            }
            prize_txt.text = string.Empty;
            
            for (int i = 0; i < this.prize_icons.Length; i++)
            {
                prize_icons[i].text = string.Empty;
                UnityEngine.UI.RawImage[] images = prize_icons[i].GetComponentsInChildren<UnityEngine.UI.RawImage>();
                
                if (images != null)
                {
	                for (int j = 0; j < images.Length; j++)
	                {
		                Object.Destroy(images[j].gameObject);
		                images[j] = null;
	                }
                }
            }
        }
        
        /// <summary>
        /// Chooses one of three layouts. If the first prize has its own text, only that text is
        /// shown. Otherwise, if there are more prizes than prize_icon slots, each prizes_icons slot
        /// gets a compact label; if not, each prize_icon slot gets a detailed label. Example: three
        /// prizes, two prize_icon slots and no text on the first prize take the compact path.
        /// </summary>
        private void SetPrize(Http.Prize.SCPrizeText[] prizes)
        {
	        string str = string.Empty;
	        bool isMulti = false;
	        
	        // A null or empty list leaves the row as ClearPrize left it.
	        if (prizes == null || prizes.Length <= 0) return;
	        if (!string.IsNullOrEmpty(prizes[0].txt))
	        {
		        prize_txt.text = prizes[0].txt;
	        }
	        else if (prizes.Length > prize_icon.Length)
	        {
		        //リソースアイコンの取得
		        for (int i = 0; i < prize_icons.Length; i++)
		        {
			        // Slots past the end of the prize list, and prizes with a count of zero, are
			        // left blank.
			        if (i >= prizes.Length || prizes[i].num == 0) continue;
			        // The icon tag is used when there is one; otherwise the prize name from
			        // GetPrizeName is used.
			        Common.Context.PrizeToLocalizeIconTag(prizes[i], out str);
			        
			        if (string.IsNullOrEmpty(str))
			        {
				        str = GetPrizeName(prizes[i]);
			        }
			        // In the compact layout the count follows the tag or name directly.
			        str += prizes[i].num;
                    TALVORA.uGUI.TextManager.SetTextRaw(prize_icons[i], str);
		        }
	        }
	        else
	        {
		        //リソースアイコンの取得
		        for (int i = 0; i < prize_icon.Length; i++)
		        {
			        // Reset for each prize so that a count hidden for the previous prize is not
			        // hidden here too.
			        is_num = true;
			        if (i >= prizes.Length || prizes[i].num == 0) continue;
			        Common.Context.PrizeToLocalizeIconTag(prizes[i], out str);
			        
			        if (string.IsNullOrEmpty(str))
			        {
				        // With no tag, the prize's own text is used when present, otherwise the
				        // name from GetPrizeName.
				        if (string.IsNullOrEmpty(prizes[i].txt))
				        {
					        str = GetPrizeName(prizes[i]);
				        }
				        else
				        {
					        str = prizes[i].txt;
				        }
			        }
			        else if(!IsResource(prizes[i]))
			        {
				        string str2;
				        Common.Context.PrizeToName(prizes[i], out str2);
				        str += str2;
				        isMulti = true;
			        }

			        // is_num may have been turned off by GetPrizeName for this prize, which
			        // hides its count.
			        if (is_num)
			        {
				        if (isMulti)
				        {
					        // The multiplier text comes from the localized bonus format, with the
					        // count as its argument.
					        str += TALVORA.Text.Manager.GetText("game_event_bonus_multyply", prizes[i].num);
				        }
				        else
				        {
					        str += prizes[i].num;
				        }
			        }

			        TALVORA.uGUI.TextManager.SetTextRaw(prize_icon[i], str);
		        }
	        }
        }
        
        /// <summary>
        /// Gives a name only for character, crest and money prizes; for every other type it returns
        /// an empty string and leaves is_num unchanged.
        /// </summary>
        private string GetPrizeName(Http.Prize.SCPrizeText prize)
        {
	        string phrase = string.Empty;
            switch (prize.type)
            {
                //CHARACTER
                case (int)Http.Prize.Type.Npc:
                //CREST
                case (int)Http.Prize.Type.Rare_medal:
                //MONEY
                case (int)Http.Prize.Type.Soul:
                    Common.Context.PrizeToName(prize, out phrase);
                    // Only money keeps its count; a character or crest prize sets is_num to false,
                    // so the detailed layout shows its name alone.
                    is_num = prize.type == (int)Http.Prize.Type.Soul;
                    break;
            }
            return phrase;
        }
        
        /// <summary>
        /// Counts stamina prizes and the fixed ids listed below as resources, which keep only their
        /// icon tag and count in the detailed layout.
        /// </summary>
        private bool IsResource(Http.Prize.SCPrizeText prize)
        {
			if (prize.type == (int)Http.Prize.Type.Stamina)
				return true;

	        switch (prize.id)
	        {
		        case 1:
		        case 2:
		        case 100:
		        case 101:
		        case 200:
		        case 300:
		        case 400:
		        case 20100:
					return true;
	        }
	        return false;
        }
    }
}
