/*
 * Shows the stamp card as two reusable scroll grids of six stamps per row, one for normal stamps
 * and one for place (GPS) stamps, each row being a pooled LineView. SetUp fills both grids from
 * the model. When the current AR event is a place event, SetUp also adds two tabs that swap the
 * visible grid, counter and description. EntryPushStamp is a timed coroutine that reveals a newly
 * earned stamp: it saves the flags, scrolls the right grid to the stamp's row, presses it and
 * plays the completion effect when the set is full. At the end it shows a button that reloads this
 * scene.
 */
using System.Collections;
using System.Collections.Generic;
using Peltevex.Common.UI;
using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;
using Peltevex.Sys.Scene;

namespace Peltevex.Scenes.ARTalkTGS
{
    public class StampCardView : MonoBehaviour
    {
        /// <summary>
        /// Seconds EntryPushStamp waits after hiding the back button, before it scrolls to the new
        /// stamp.
        /// </summary>
        const float ENTRY_WAIT_TIME = 2.0f;
        /// <summary>
        /// Seconds between the entry animation and the stamp press, and between the later steps of
        /// the sequence.
        /// </summary>
        const float STAMP_WAIT_TIME = 1.0f;
        const float FINISH_WAIT_TIME = 5f;
        /// <summary>
        /// Stamps per row; row counts round up, so 13 stamps give (13 + 5) / 6 = 3 rows, the last
        /// holding one stamp.
        /// </summary>
        const int CellsInLine = 6;

        [SerializeField] private Animator m_rootAnim = default;
        [SerializeField] private Animator m_compAnim = default;

        [SerializeField] private Text m_txtTitle = default;
        [SerializeField] private Text m_txtDesc = default;

        [SerializeField] private Text m_collectDevilText = default;
        [SerializeField] private Text m_collectDevilnum = default;
        [SerializeField] private Transform tab_root = default;

        [SerializeField] private ReuseScroll rscrV = default;
        [SerializeField] private ReuseScroll rscrV_GPS = default;

        [SerializeField] private Transform m_btn_back_root = default;
        [SerializeField] private CanvasGroup m_canvas_group = default;
        [SerializeField] private CanvasGroup m_canvas_group_gps = default;

        private Peltevex.Common.UI.Tab m_tab;

        private Model model_;
        /// <summary>
        /// Each pooled row view the normal grid has created, in creation order rather than row
        /// order.
        /// </summary>
        private readonly List<LineView> _lineViews = new List<LineView>();
        private Http.AR.SCBD[] browse_data;

        private readonly List<LineView> _lineViews_gps = new List<LineView>();
        private Http.AR.SCBD[] browse_data_gps;

        private Peltevex.Common.UI.ButtonBack m_back_btn;
        [SerializeField] private GraphicRaycaster m_rayCaster = default;
        [SerializeField] private ScrollRect scroll_rect = default;

        [SerializeField] private Transform m_btn_next_root = default;
        private Peltevex.Common.UI.ButtonNext m_next_btn;

        public List<LineView> LineViews
        {
            get { return _lineViews; }
        }

        public List<LineView> LineViewsGPS
        {
            get { return _lineViews_gps; }
        }

        public static StampCardView Create(Model model) 
        {
            var view = Sys.UI.Manager.Create<StampCardView>("Prefabs/ARTalkTGS/ar_stamp_card_ui", null, "artalk");
            view.SetUp(model);
            return view;
        }

        private void SetUp(Model model) 
        {
            model_ = model;

            browse_data = model_.GetStampList(false);
            browse_data_gps = model_.GetStampList(true);
            m_txtTitle.text = TALVORA.Text.Manager.GetText("ar_talk_stampcard_title");
            m_txtDesc.text = TALVORA.Text.Manager.GetText("ar_talk_stampcard_desc_1");
            m_collectDevilText.text = TALVORA.Text.Manager.GetText("ar_talk_stampcard_collect_devil");

            // NORMAL or EVENT の時だけ
            if (Common.Context.ar_event != null && Common.Context.ar_event.is_place)
            {
                this.m_tab = Peltevex.Common.UI.Tab.Create(Common.UI.Tab.Num.Two, tab_root);
                this.m_tab.SetText(0, TALVORA.Text.Manager.GetText("ar_talk_stampcard_tab_nomal"));
                this.m_tab.SetText(1, TALVORA.Text.Manager.GetText("ar_talk_stampcard_tab_event"));
                this.m_tab.SetOn(0);
                // idx 1 selects the place list in every call below. Each switch fully hides the
                // other grid: alpha 0 alone would still let it take clicks, so interactable and
                // blocksRaycasts are cleared too. ResetTrigger before stay drops a pending out
                // trigger so the badge is not sent out right after showing.
                this.m_tab.onChangeTab = (idx) =>
                {
                    m_collectDevilnum.text = string.Format("{0} / {1}", model_.GetSuccessCount(idx == 1), model_.GetCount(idx == 1));
                    if (idx == 0)
                    {
                        m_txtDesc.text = TALVORA.Text.Manager.GetText("ar_talk_stampcard_desc_1");
                        m_canvas_group_gps.alpha = 0;
                        m_canvas_group_gps.interactable = false;
                        m_canvas_group_gps.blocksRaycasts = false;

                        m_canvas_group.alpha = 1;
                        m_canvas_group.interactable = true;
                        m_canvas_group.blocksRaycasts = true;
                    }
                    else if (idx == 1)
                    {
                        m_txtDesc.text = TALVORA.Text.Manager.GetText("ar_talk_stampcard_desc_2");
                        m_canvas_group.alpha = 0;
                        m_canvas_group.interactable = false;
                        m_canvas_group.blocksRaycasts = false;

                        m_canvas_group_gps.alpha = 1;
                        m_canvas_group_gps.interactable = true;
                        m_canvas_group_gps.blocksRaycasts = true;
                    }
                    if (Peltevex.Common.AR.TalkPlayerPrefs.IsComplete(model_.GetIds(idx == 1)))
                    {
                        m_compAnim.ResetTrigger("out");
                        m_compAnim.SetTrigger("stay");
                    }
                    else
                    {
                        m_compAnim.SetTrigger("out");
                    }
                };
            }
            else
            {
                // With no place event the tab bar is created empty and onChangeTab is never
                // assigned.
                this.m_tab = Peltevex.Common.UI.Tab.Create(Common.UI.Tab.Num.None, tab_root);
            }

            // The initial badge and counter describe the normal list, matching tab 0.
            if (Peltevex.Common.AR.TalkPlayerPrefs.IsComplete(model_.GetIds(false)))
            {
                m_compAnim.SetTrigger("stay");
            }
            else 
            {
                m_compAnim.SetTrigger("out");
            }

            m_collectDevilnum.text = string.Format("{0} / {1}", model_.GetSuccessCount(false), model_.GetCount(false));

            rscrV.onStartItem = OnStartItem;
            rscrV.onUpdateItem = OnUpdateItem;
            // Both grids are built now, even when the place grid stays hidden behind the tabs.
            int count = (browse_data.Length + CellsInLine - 1) / CellsInLine;
            rscrV.Setup(count, 0);

            rscrV_GPS.onStartItem = OnStartItem_GPS;
            rscrV_GPS.onUpdateItem = OnUpdateItem_GPS;
            var count_gps = (browse_data_gps.Length + CellsInLine - 1) / CellsInLine;

            rscrV_GPS.Setup(count_gps, 0);

            m_back_btn = Peltevex.Common.UI.ButtonBack.Create(m_btn_back_root);
            m_back_btn.onClick = () =>
            {
                OnClickBackBtn();
            };

            m_next_btn = Peltevex.Common.UI.ButtonNext.Create(m_btn_next_root);
            // Hidden until EntryPushStamp ends; its click handler is also assigned there.
            m_next_btn.gameObject.SetActive(false);
        }

        public void Entry() 
        {
            // Re-enables the input that OnClickBackBtn turned off and replays the entry animation
            // on every row view created so far in both grids.
            m_rayCaster.enabled = true;

            m_rootAnim.SetTrigger("entry");

            foreach (LineView v in LineViews)
            {
                v.Entry();
            }

            foreach (LineView u in LineViewsGPS)
            {
                u.Entry();
            }
        }

        public IEnumerator EntryPushStamp(Http.AR.SCBD data)
        {
            {
                // The name flag is saved first so rows rebuilt by the Resize below already show
                // the devil's name; the talk flag waits until the stamp is pressed.
                Peltevex.Common.AR.TalkPlayerPrefs.SaveNameFlg(data.id);
                this.browse_data = model_.GetStampList(data.is_place);
            }

            // The back button is removed for the whole sequence; the next button shown at the end
            // is the only way on.
            this.m_back_btn.onClick = null;
            this.m_back_btn.gameObject.SetActive(false);
            yield return new WaitForSeconds(ENTRY_WAIT_TIME);

            // Reloads this same scene without a return fade, so the card is rebuilt from the saved
            // flags.
            m_next_btn.onClick = () =>
            {
                Sys.Scene.Manager.Change("ARTalkTGS", Attribute.NoReturnFade);
            };

            Http.AR.SCBD[] tmp_list = model_.GetStampList(data.is_place);

            // Finds data's index in its list. If the id is missing, i ends at Length, which names
            // no stamp, so the row lookup or the press below can fail.
            int i = 0;
            for (i = 0; i < tmp_list.Length; i++)
            {
                if (tmp_list[i].id == data.id)
                {
                    break;
                }
            }

            //作る済、データセットしているから、
            LineView line;
            if (data.is_place)
            {
                m_tab.SetOn(1);
                var count_gps = (browse_data_gps.Length + CellsInLine - 1) / CellsInLine;
                // Resize brings the stamp's row into view; with i = 13 the row is 13 / 6 = 2, its
                // first stamp is 12, and the press below hits cell 13 % 6 = 1.
                rscrV_GPS.Resize(count_gps, i / CellsInLine);
                // The scroll reuses its pooled views for other rows, so the view that Resize left
                // showing this row is found by its start index.
                line = LineViewsGPS.Find(v => v.StartIdx == i / CellsInLine * CellsInLine);
            }
            else
            {
                // The tab bar only has tabs with a place event, so the switch to tab 0 is skipped
                // otherwise.
                if (Common.Context.ar_event != null && Common.Context.ar_event.is_place)
                {
                    m_tab.SetOn(0);
                }
                int count = (browse_data.Length + CellsInLine - 1) / CellsInLine;
                rscrV.Resize(count, i / CellsInLine);
                line = LineViews.Find(v => v.StartIdx == i / CellsInLine * CellsInLine);
            }

            // Adds one because SaveTalkSuccess for this stamp has not run yet.
            m_collectDevilnum.text = string.Format("{0} / {1}", model_.GetSuccessCount(data.is_place) + 1, model_.GetCount(data.is_place));

            yield return new WaitForEndOfFrame();
            // Input and the entry animation return only after the frame in which Resize ran has
            // ended.
            m_rayCaster.enabled = true;
            m_rootAnim.SetTrigger("entry");

            //開く演出(line.Setup)からタイミングをあわせる
            //+1 hyouji
            yield return new WaitForSeconds(STAMP_WAIT_TIME);

            line.StampEntry(i % CellsInLine);
            Sys.Sound.SE.Player.Play(Sound.SE_SYS_CMN.AR_NEGO_STAMP_CMN);

            // Saved after the press, so the completion check below already counts this stamp.
            Peltevex.Common.AR.TalkPlayerPrefs.SaveTalkSuccess(data.id);

            // 全部完了 hyouji
            if (Peltevex.Common.AR.TalkPlayerPrefs.IsComplete(model_.GetIds(data.is_place)))
            {
                // Clears any out trigger left by setup or a tab switch before the badge enters;
                // the completion record is keyed by the event id and the list kind, 1 for place
                // and 0 for normal.
                m_compAnim.ResetTrigger("out");
                yield return new WaitForSeconds(STAMP_WAIT_TIME);
                m_compAnim.SetTrigger("entry");
                Sys.Sound.SE.Player.Play(Sound.SE_SYS_CMN.AR_NEGO_STAMP_COMP);
                Peltevex.Common.AR.TalkPlayerPrefs.SaveCompData(Common.Context.ar_event.id, data.is_place ? 1 : 0);
            }

            // The next button appears one second after the press, or two seconds when the set was
            // just completed.
            yield return new WaitForSeconds(STAMP_WAIT_TIME);

            //button for next
            m_next_btn.gameObject.SetActive(true);

            yield break;
        }

        /// <summary>
        /// Pooled row views are added in creation order. The scroll reuses them for other rows, so
        /// EntryPushStamp finds a row's view by its StartIdx, not by list position.
        /// </summary>
        public void OnStartItem(int idx, GameObject go)
        {
            LineView line = go.GetComponent<LineView>();
            line.Setup(browse_data, idx * CellsInLine);
            LineViews.Add(line);
        }

        /// <summary>
        /// Called when a pooled view moves to another row; it is rebound to that row's first stamp,
        /// row times six, in the normal list.
        /// </summary>
        public void OnUpdateItem(int idx, GameObject go)
        {
            LineView line = go.GetComponent<LineView>();
            line.Refresh(browse_data, idx * CellsInLine);
        }

        /// <summary>
        /// Place-grid counterpart of OnStartItem, collecting into LineViewsGPS.
        /// </summary>
        public void OnStartItem_GPS(int idx, GameObject go)
        {
            LineView line = go.GetComponent<LineView>();
            line.Setup(browse_data_gps, idx * CellsInLine);
            LineViewsGPS.Add(line);
        }

        public void OnUpdateItem_GPS(int idx, GameObject go)
        {
            LineView line = go.GetComponent<LineView>();
            line.Refresh(browse_data_gps, idx * CellsInLine);
        }

        public void OnClickBackBtn() 
        {
            // Blocks further input while the out animation plays; Entry turns the raycaster back
            // on.
            m_rayCaster.enabled = false;
            m_rootAnim.SetTrigger("out");
        }

        public void SetTutorialTags()
        {
            // Tags the back button's object so tutorial code can find it by that tag.
            m_back_btn.ButtonObj.tag = "tutorial_tgt_node_1";
        }

        /////UNITY default

        void Awake()
        {
        }

        // Start is called before the first frame update
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
        }

        void OnDestroy()
        {
        }
    }
}
