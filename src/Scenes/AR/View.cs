/*
 * Drives the AR camera screen's UI: a row of devil slot buttons, a scrolling devil list laid out
 * six per line with a sort button, the capture, stop and scale-edit buttons, and a confirm panel
 * for the captured image. Create loads the prefab and runs Setup, which builds the child buttons
 * and wires each one to a public Action that the owning controller sets; the view itself only
 * changes animator triggers, interactable flags and raycast targets. Shared state lives in
 * m_selectedBtn (the slot whose list is open), isListShow and isConfirmShow, and the back button
 * resolves them in that order. Update keeps the confirm panel showing while it should be, and ends
 * the noise overlay's touch block after a short delay.
 */
using TALVORA.uGUI;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Peltevex.Sys;
using Peltevex.Game;
using System;
using Peltevex.Utility;
using Peltevex.Http.Devil;
using Peltevex.Common;
using Peltevex.Sys.UI;
using Peltevex.Common.UI;
using Peltevex.Common.Animation;
using TALVORA.Common;
using Peltevex.Game.SortFilter;

namespace Peltevex.Scenes.AR
{
    public class View : Peltevex.Utility.MVC.View
    {
        /// <summary>
        /// Setup builds one DevilButton per root, in the same order, so index i of devil_ic_btns
        /// sits under devil_ic_btn_roots[i].
        /// </summary>
        public List<Transform> devil_ic_btn_roots = new List<Transform>();
        private List<DevilButton> devil_ic_btns = new List<DevilButton>();
        public List<DevilButton> DevilIcBtns
        {
            get
            {
                return this.devil_ic_btns;
            }
        }
        /// <summary>
        /// The owning controller sets these actions, and each one is null-checked before use, so an
        /// unset action simply ignores its event.
        /// </summary>
        public Action<DevilButton> onClickDevilBtn;
        public Action<Canvas> onClickCaptureBtn;
        public Action<Texture2D> onClickSaveBtn;
        public Action onClickCancelBtn;
        public Action onClickBackBtn;
        public Action onClickTwitterBtn;
        public Action<SCDevil> onClickListBtn;
        public Action onSort;

        /// <summary>
        /// The slot whose list is open. It is set when a slot is clicked or when ListEntry receives
        /// null, and cleared by ListOut or by picking a devil from the list. Its devil id marks the
        /// current entry in the list lines.
        /// </summary>
        public DevilButton m_selectedBtn;
        public Action onEntryAnimEnd;
        /// <summary>
        /// While true, NoiseEntry and NoiseOut return early, and Update keeps the root animator in
        /// the confirm states.
        /// </summary>
        public bool isConfirmShow = false;

        public Action OnClickAnimStopButton;

        [SerializeField] private Canvas ui_canvas;
        [SerializeField]
        private Peltevex.Utility.EventTrigger backTouchHandler_;
        public Peltevex.Utility.EventTrigger BackTouchHandler {
            get { return backTouchHandler_; }
        }

        [SerializeField]
        private Animator m_root_anim;

        [SerializeField]
        private Animator m_list_anim;
        [SerializeField]
        private Animator m_capBtn_anim;
        [SerializeField]
        private Animator m_stopBtn_anim;
        [SerializeField]
        private Animator m_edit_mode_anim;

        [SerializeField]
        private Transform m_capture_save_btn_root;
        [SerializeField]
        private Transform m_capture_cancel_btn_root;
        [SerializeField]
        private Transform m_btn_back_root;
        private ButtonBack m_back_btn;
        private bool isListShow = false;

        [SerializeField]
        private UnityEngine.UI.Button m_capture_btn;
        [SerializeField]
        private UnityEngine.UI.Button m_stop_btn;

        [SerializeField]
        private UnityEngine.UI.Text m_twitter_btn_text;
        [SerializeField]
        private UnityEngine.UI.Button m_twitter_btn;
        [SerializeField]
        private RawImage m_capture_image;

        [SerializeField]
        private UnityEngine.UI.Text m_desc_text;

        [SerializeField]
        private ReuseScroll rscrV;

        [SerializeField]
        private Transform trsSortBtn;
        private Peltevex.Game.SortFilter.Button m_sortBtn;

        /// <summary>
        /// A flat array shown six entries per list line, so line idx starts at index idx * 6.
        /// </summary>
        private SCDevil[] browse_devils;
        private string sort_txt = string.Empty;

        [SerializeField]
        private ScrollRect scroll_rect;

        private readonly List<LineView> _lineViews = new List<LineView>();
        public List<LineView> LineViews
        {
            get
            {
                return this._lineViews;
            }
        }

        private int devil_type;
        public int Devil_type
        {
            get
            {
                return this.devil_type;
            }
        }
        /// <summary>
        /// Created in Setup and interactable only while the confirm panel is shown.
        /// </summary>
        private ButtonCommon m_confirm_saveBtn;
        private ButtonCommon m_confirm_cancelBtn;

        [SerializeField]
        private UnityEngine.UI.Text m_noise_text;

        [SerializeField]
        private EventReceiver m_anim_event;

        [SerializeField]
        private Image m_noiseBG;

        [SerializeField]
        private Image m_searchBG;
        /// <summary>
        /// Seconds left before the noise background stops swallowing touches; Update counts it
        /// down.
        /// </summary>
        private float noise_time = 0.0f;
        /// <summary>
        /// After NoiseOut, the noise background keeps blocking input for at least this long.
        /// </summary>
        private static float NOISE_MIN_TIME = (0.25f);

        [SerializeField]
        private GameObject m_edit_cover;

        [SerializeField]
        private Sprite m_scale_img;

        [SerializeField]
        private Transform m_scale_btn_trs;
        public Action<bool> onClickScaleEditBtn;
        private EditBtnItem m_scale_btn;

        [SerializeField]
        private ButtonCommon m_reset_btn;
        public Action onClickResetButton;

        private PinchHandView m_pinch_view;
        public Action onFinishEdit;

        /// <summary>
        /// Loads the prefab through the UI manager and builds all buttons before returning, so
        /// callers can attach actions immediately.
        /// </summary>
        public static View Create(string SortName, SCDevil[] devils = null)
        {
            View view = Peltevex.Sys.UI.Manager.Create<View>("Prefabs/AR/ar_ui", null, "ar");
            view.Setup(SortName, devils);
            return view;
        }
        public void UIEntry()
        {
            this.m_root_anim.SetTrigger("entry");
        }
        public void UIEntryFromList()
        {
            this.m_searchBG.raycastTarget = false;
            this.m_root_anim.SetTrigger("entry_from_list");
        }
        public void SearchEntry()
        {
            // Both search triggers are set here; SearchOut resets them so a pending one cannot
            // fire after the search has ended.
            this.m_root_anim.SetTrigger("search_entry");
            this.m_root_anim.SetTrigger("search");
        }
        public void SearchOut()
        {
            this.m_searchBG.raycastTarget = false;
            this.m_root_anim.ResetTrigger("search_entry");
            this.m_root_anim.ResetTrigger("search");
            this.m_root_anim.SetTrigger("search_out");
        }
        public void NoiseEntry() {
            if(this.isConfirmShow == true) {
                return;
            }
            // The overlay starts blocking touches at once, and noise_out is reset so an earlier
            // unconsumed exit trigger cannot cancel this entry.
            this.m_noiseBG.raycastTarget = true;
            this.m_root_anim.ResetTrigger("noise_out");
            this.m_root_anim.SetTrigger("noise_entry");
            this.m_root_anim.SetTrigger("running_noise");
        }
        public void NoiseOut() {
            if(this.isConfirmShow == true) {
                return;
            }
            // Arms the Update countdown. The search background is freed right away, but the noise
            // background keeps taking touches until the 0.25 s countdown runs out.
            this.noise_time = NOISE_MIN_TIME;
            this.m_searchBG.raycastTarget = false;
            this.m_root_anim.SetTrigger("noise_out");
        }

        public void SetDevil(Peltevex.Http.Devil.SCDevil devil, int btn_num = 0)
        {
            // btn_num must be a valid slot index, because the list indexer throws otherwise.
            DevilButton devil_ic_btn = this.DevilIcBtns[btn_num];
            if (devil_ic_btn != null) {
                if (devil != null) {
                    devil_ic_btn.SetDevil(devil);
                }
                else {
                    // Clearing only has an effect on the open slot. That button is destroyed and
                    // rebuilt empty under the same root at the same index, kept selected, and the
                    // list is refreshed so no line still marks the old devil. Clearing any other
                    // slot does nothing.
                    if (devil_ic_btn.Equals(m_selectedBtn)) {
                        this.DevilIcBtns.Remove(devil_ic_btn);
                        UnityEngine.Object.Destroy(devil_ic_btn.gameObject);

                        devil_ic_btn = DevilButton.Create(devil, devil_ic_btn_roots[btn_num]);
                        m_selectedBtn = devil_ic_btn;
                        // This handler only unhighlights the previous selection, makes the clicked
                        // button current and forwards it. Unlike the handlers built in Setup, it
                        // does not close the list when the same slot is clicked again.
                        devil_ic_btn.onClickDevilBtn = (DevilButton button) => {
                            if (this.m_selectedBtn != null) {
                                this.m_selectedBtn.BtnNormal();
                            }
                            this.m_selectedBtn = button;
                            if (this.onClickDevilBtn != null) {
                                this.onClickDevilBtn(devil_ic_btn);
                            }
                        };
                        this.DevilIcBtns.Insert(btn_num, devil_ic_btn);
                        devil_ic_btn.BtnSelect();
                        this.RefreshList();
                    }
                }
            }
        }

        public void SetDevilBtnTag(String text, int btn_num = 0) {
            DevilButton devil_ic_btn = this.DevilIcBtns[btn_num];
            if (devil_ic_btn != null) {
                devil_ic_btn.BtnSetTag(text);
            }
        }

        /// <summary>
        /// Only the interactable flag changes here; the capture animator is matched to it later,
        /// when the list closes.
        /// </summary>
        public void CaptureBtnEntry()
        {
            this.m_capture_btn.interactable = true;
        }
        public void CaptureBtnOut()
        {
            this.m_capture_btn.interactable = false;
        }
        public void ConfirmEntry(Texture2D tex) {
            // Clears any pending noise triggers so they cannot pull the animator out of the
            // confirm states once confirm_entry plays.
            this.m_root_anim.ResetTrigger("noise_out");
            this.m_root_anim.ResetTrigger("noise_entry");
            this.m_root_anim.ResetTrigger("running_noise");

            RectTransform rect = this.m_capture_image.rectTransform;
            Rect safeArea = Static.SafeArea;

            // The image is sized to the whole view. Its y is half the view height minus the safe
            // area's y, scaled from screen pixels to view units. For example, height 1334, safe y
            // 68 px and screen height 2436 px give 667 - 68*1334/2436 ≈ 629.8.
            rect.sizeDelta = ((RectTransform)this.transform).sizeDelta;
            rect.localPosition = new Vector3(
                0 ,
                rect.sizeDelta.y / 2 - safeArea.position.y * ((RectTransform)this.transform).sizeDelta.y / Screen.height,
                0);
            this.m_capture_image.texture = tex;

            // From here on, noise calls are ignored and Update re-enters confirm if the animator
            // leaves the confirm states.
            this.isConfirmShow = true;

            m_back_btn.gameObject.SetActive(false);
            m_confirm_cancelBtn.Btn.interactable = true;
            m_confirm_saveBtn.Btn.interactable = true;
            m_twitter_btn.gameObject.SetActive(true);
            m_twitter_btn.interactable = true;
            this.m_root_anim.SetTrigger("confirm_entry");
        }

        /// <summary>
        /// The reuse scroll calls this when a line object is first created. It wires the line's
        /// click actions, fills the line from the current browse_devils and records it in
        /// LineViews.
        /// </summary>
        public void OnStartItem(int idx, GameObject go)
        {
            LineView line_view = go.GetComponent<LineView>();
            // Picking a devil closes the list and restores the capture, stop and scale buttons,
            // with animator states that match their interactable flags. The devil then goes into
            // the open slot, the selection is cleared and the devil is forwarded.
            line_view.onClick = (SCDevil devil) => {
                this.isListShow = false;

                this.m_list_anim.SetTrigger("out");

                this.m_capture_btn.gameObject.SetActive(true);
                this.m_stop_btn.gameObject.SetActive(true);
                this.m_scale_btn.gameObject.SetActive(true);

                if(this.m_capture_btn.interactable == true) {
                    this.m_capBtn_anim.SetTrigger("normal");
                } else {
                    this.m_capBtn_anim.SetTrigger("disabled");
                }

                if(this.m_stop_btn.interactable == true) {
                    this.m_stopBtn_anim.SetTrigger("normal");
                } else {
                    this.m_stopBtn_anim.SetTrigger("disabled");
                }
                if (this.m_selectedBtn != null) {
                    this.m_selectedBtn.BtnNormal();
                    this.m_selectedBtn.SetDevil(devil);
                    this.m_selectedBtn = null;
                }

                if(this.onClickListBtn != null) {
                    this.onClickListBtn(devil);
                }
            };
            // Unsetting reports null to onClickListBtn; unlike onClick, it leaves the list open
            // and the selection untouched.
            line_view.onClickUnset = (SCDevil devil) => {
                if(this.onClickListBtn != null) {
                    this.onClickListBtn(null);
                }
            };
            // Stays -1 when no slot is open or the open slot is empty, so no list entry is marked
            // as current.
            long current_id = -1;
            if (this.m_selectedBtn != null && this.m_selectedBtn.Devil != null) {
                current_id = this.m_selectedBtn.Devil.id;
            }
            line_view.Setup(browse_devils, idx * 6, this.devil_type, current_id);
            LineViews.Add(line_view);
        }

        /// <summary>
        /// Called when a recycled line object is shown for another index. It repaints the line with
        /// the same six-per-line offset and the open slot's devil id, which is 0 here when the slot
        /// is empty.
        /// </summary>
        public void OnUpdateItem(int idx, GameObject go)
        {
            long current_id = 0;
            if (this.m_selectedBtn != null && this.m_selectedBtn.Devil != null) {
                current_id = this.m_selectedBtn.Devil.id;
            }
			LineView line_view = go.GetComponent<LineView>();
            line_view.Refresh(browse_devils, idx * 6, this.devil_type, current_id);
        }

        public void SetSortList(SCDevil[] browse_list, string sort_name, bool is_filter, bool is_reset)
        {
            // Setup already creates the sort button, so this branch only runs when the button does
            // not exist yet.
            if (this.m_sortBtn == null) {
                this.m_sortBtn = Peltevex.Game.SortFilter.Button.Create(trsSortBtn, sort_name, true);
                this.m_sortBtn.onClickFilter = () => {
                    if(this.onSort != null) {
                        this.onSort();
                    }
                };
            }
            this.m_sortBtn.ChangeSort(sort_name);
            this.m_sortBtn.EnableFilter(is_filter);
            this.m_sortBtn.SetNum(sort_txt);

            // Only a reset swaps the data and rebuilds the line count; otherwise just the sort
            // label and filter state change. The line count is a ceiling division, so 13 devils
            // give (13+5)/6 = 3 lines.
            if (is_reset) {
                this.rscrV.Clear();
                this.browse_devils = browse_list;
                int line_max = (browse_devils.Length + 6 - 1) / 6;
                this.rscrV.Setup(line_max);
            }
        }

        /// <summary>
        /// Keeps the existing line count and only repaints the contents of the lines from the new
        /// array.
        /// </summary>
        public void SetSelectedDevilList(SCDevil[] browse_list)
        {
            this.browse_devils = browse_list;
            this.rscrV.Refresh();
        }

        public void RefreshList()
        {
            this.rscrV.Refresh();
        }
        /// <summary>
        /// A null argument means the first slot, which also becomes the selection.
        /// </summary>
        public void ListEntry(DevilButton btn)
        {
            if (btn == null) {
                btn = DevilIcBtns[0];
                this.m_selectedBtn = btn;
            }

            if (btn.Devil != null) {
                // A value of 1 is the top of a vertical ScrollRect; the scroll position is reset
                // only when the slot already holds a devil.
                this.scroll_rect.verticalNormalizedPosition = 1.0f;
            }

            this.TextOut();

            this.RefreshList(); 

            // While the list is open, the capture, stop and scale buttons are hidden. EditFinish
            // then ends scale editing and also fires onFinishEdit.
            this.isListShow = true;
            btn.BtnSelect();
            this.m_list_anim.ResetTrigger("out");
            this.m_list_anim.SetTrigger("entry");
            this.m_capBtn_anim.SetTrigger("out");
            this.m_stopBtn_anim.SetTrigger("out");

            this.m_capture_btn.gameObject.SetActive(false);
            this.m_stop_btn.gameObject.SetActive(false);
            this.m_scale_btn.gameObject.SetActive(false);

            this.EditFinish();
        }

        /// <summary>
        /// Requires m_selectedBtn to be set, because it is unhighlighted and cleared before the
        /// list animation exits.
        /// </summary>
        public void ListOut()
        {
            this.isListShow = false;
            this.m_selectedBtn.BtnNormal();
            this.m_selectedBtn = null;
            this.m_list_anim.ResetTrigger("entry");
            this.m_list_anim.SetTrigger("out");

            this.m_capture_btn.gameObject.SetActive(true);
            this.m_stop_btn.gameObject.SetActive(true);
            this.m_scale_btn.gameObject.SetActive(true);

            // Each animator gets normal or disabled to match the button's current interactable
            // flag, which may have changed while the list was open.
            if(this.m_capture_btn.interactable == true) {
                this.m_capBtn_anim.SetTrigger("normal");
            } else {
                this.m_capBtn_anim.SetTrigger("disabled");
            }

            if(this.m_stop_btn.interactable == true) {
                this.m_stopBtn_anim.SetTrigger("normal");
            } else {
                this.m_stopBtn_anim.SetTrigger("disabled");
            }

            this.RefreshList();
        }

        /// <summary>
        /// Returns the texture set by ConfirmEntry; the explicit cast throws if a texture of
        /// another type was assigned.
        /// </summary>
        public Texture2D GetCaptureImg()
        {
            return (Texture2D)this.m_capture_image.texture;
        }
        public void SearchStart()
        {
            this.m_root_anim.SetTrigger("search_entry");
        }

        public void ChangeSort(string sortName)
        {
            this.m_sortBtn.ChangeSort(sortName);
        }

        public void EnableFilter(bool value)
        {
            this.m_sortBtn.EnableFilter(value);
        }
        /// <summary>
        /// Empty text plays txt_entry, a different text plays txt_change, and the same text plays
        /// nothing, so repeated calls do not restart the animation.
        /// </summary>
        public void TextEntry(string text)
        {
            if (this.m_desc_text.text == string.Empty) {
                this.m_desc_text.text = text;
                this.m_root_anim.SetTrigger("txt_entry");
            }
            else {
                if (this.m_desc_text.text != text) {
                    this.m_desc_text.text = text;
                    this.m_root_anim.SetTrigger("txt_change");
                }
            }
        }
        public void TextOut()
        {
            // Guarded so txt_out fires only when text is actually showing.
            if (this.m_desc_text.text != string.Empty) {
                this.m_desc_text.text = string.Empty;
                this.m_root_anim.SetTrigger("txt_out");
            }
        }

        public void SetCaptureImageRaycastTarget(bool flg)
        {
            this.m_capture_image.raycastTarget = flg;
        }

        /// <summary>
        /// Back resolves the innermost state first: an open list closes; otherwise an open confirm
        /// panel closes; only when neither is open is onClickBackBtn called. Closing confirm here
        /// does not call onClickCancelBtn, whereas OnClickImageSaveCancelBtn does.
        /// </summary>
        public void OnClickBackButton()
        {
            if(this.isListShow == true) {
                this.ListOut();
                return;
            }
            if(this.isConfirmShow == true) {
                this.m_capture_image.raycastTarget = false;
                this.m_root_anim.SetTrigger("confirm_out");
                this.m_confirm_cancelBtn.Btn.interactable = false;
                this.m_confirm_saveBtn.Btn.interactable = false;
                this.m_twitter_btn.gameObject.SetActive(false);
                this.m_twitter_btn.interactable = false;
                m_back_btn.gameObject.SetActive(true);
                this.isConfirmShow = false;
                return;
            }
            if(this.onClickBackBtn != null) {
                this.onClickBackBtn();
            }
        }

        /// <summary>
        /// Moves the tutorial_tgt_node_0 tag along the tutorial steps: first slot root, then the
        /// first icon of the first list line, then the capture button. Each step untags the
        /// previous target. The third step onward needs at least one created list line.
        /// </summary>
        public void SetTutorialTags(ARTutorialState arTutorialState) {
            switch (arTutorialState) {
                case ARTutorialState.SecondWait:
                    this.devil_ic_btn_roots[0].tag = "tutorial_tgt_node_0";
                    break;
                case ARTutorialState.ThirdWait:
                    this.devil_ic_btn_roots[0].tag = "Untagged";
                    this.LineViews[0].DevilIconTrs[0].tag = "tutorial_tgt_node_0";
                    break;
                case ARTutorialState.FourthWait:
                    this.LineViews[0].DevilIconTrs[0].tag = "Untagged";
                    this.m_capture_btn.tag = "tutorial_tgt_node_0";
                    break;
                case ARTutorialState.Finish:
                    //チュートリアル終了時に全てのタグを解除
                    this.devil_ic_btn_roots[0].tag = "Untagged";
                    this.LineViews[0].DevilIconTrs[0].tag = "Untagged";
                    this.m_capture_btn.tag = "Untagged";
                    break;
            }
        }

        /// <summary>
        /// Performs the same teardown as closing confirm with back, then also fires the cancel
        /// action.
        /// </summary>
        public void OnClickImageSaveCancelBtn()
        {
            this.m_capture_image.raycastTarget = false;
            this.m_root_anim.SetTrigger("confirm_out");
            this.isConfirmShow = false;
            m_back_btn.gameObject.SetActive(true);
            this.m_confirm_cancelBtn.Btn.interactable = false;
            this.m_confirm_saveBtn.Btn.interactable = false;
            this.m_twitter_btn.gameObject.SetActive(false);
            this.m_twitter_btn.interactable = false;
            if(this.onClickCancelBtn != null) {
                this.onClickCancelBtn();
            }
        }

        public void StopButtonEntry()
        {
            this.m_stop_btn.interactable = true;
        }

        public void StopButtonOut()
        {
            // Resets a pending normal trigger so it cannot play after the button turns
            // non-interactable.
            this.m_stopBtn_anim.ResetTrigger("normal");
            this.m_stop_btn.interactable = false;
        }

        public void ScaleButtonEntry() {
            this.m_scale_btn.SetEnabled(true);
        }

        public void ScaleButtonOut() {
            this.m_scale_btn.SetEnabled(false);
        }

        /// <summary>
        /// Toggles the Button's pressed transition between pressed and pressed_out, and moves the
        /// stop animator to match: to_normal when leaving pressed_out, stay when entering it.
        /// StopBtnPressedOut forces it back to pressed.
        /// </summary>
        public void ChangeStopBtnPressedTrigger() {
            if(this.m_stop_btn.animationTriggers.pressedTrigger == "pressed_out") {
                this.m_stop_btn.animationTriggers.pressedTrigger = "pressed";
                this.m_stopBtn_anim.SetTrigger("to_normal");
            } else {
                this.m_stop_btn.animationTriggers.pressedTrigger = "pressed_out";
                this.m_stopBtn_anim.SetTrigger("stay");
            }
        }

        public void StopBtnPressedOut() {
            this.m_stopBtn_anim.SetTrigger("normal");
            this.m_stop_btn.animationTriggers.pressedTrigger = "pressed";
        }

        /// <summary>
        /// Acts only on the first pinch while the pinch hint is visible: it hides the hint, shows
        /// the reset button and clears the description.
        /// </summary>
        public void PinchStart() {
            if(this.m_pinch_view.gameObject.activeSelf == true) {
                this.m_pinch_view.Out();
                this.m_pinch_view.gameObject.SetActive(false);
                this.m_reset_btn.gameObject.SetActive(true);
                this.TextOut();
            }
        }

        /// <summary>
        /// Turns multi-touch back off after edit mode enabled it. onFinishEdit fires on every call,
        /// including from ListEntry and the capture button when no edit was active.
        /// </summary>
        public void EditFinish() {
            Input.multiTouchEnabled = false;
            this.m_scale_btn.EditFinish();
            this.m_pinch_view.gameObject.SetActive(false);
            this.TextOut();
            this.m_reset_btn.gameObject.SetActive(false);
            this.m_edit_cover.SetActive(false);
            if(this.onFinishEdit != null) {
                this.onFinishEdit();
            }
        }

        void Setup(string SortName, SCDevil[] devils = null)
        {
            this.m_searchBG.raycastTarget = true;

            // DEVIL_BTN
            for (int i = 0; i < devil_ic_btn_roots.Count; i++) {
                Transform devil_ic_btn_root = devil_ic_btn_roots[i];
                SCDevil devil = null;
                DevilButton devil_ic_btn = DevilButton.Create(devil, devil_ic_btn_root);
                // Each handler captures its own loop-local button, so the action reports the slot
                // that was actually clicked.
                devil_ic_btn.onClickDevilBtn = (DevilButton button) => {
                    if (this.m_selectedBtn != null) {
                        this.m_selectedBtn.BtnNormal();

                        // 同じアイコン選択時は即終了
                        if (this.m_selectedBtn.Equals(button)) {
                            this.ListOut();
                            return;
                        }
                    }
                    this.m_selectedBtn = button;
                    if (this.onClickDevilBtn != null) {
                        this.onClickDevilBtn(devil_ic_btn);
                    }
                };
                this.DevilIcBtns.Add(devil_ic_btn);
            }

            // CAPTURE SAVE
            this.m_confirm_saveBtn = ButtonCommon.Create(ButtonCommon.Size.Medium, ButtonCommon.Color.Yellow, TALVORA.Text.Manager.GetText("ar_button_save"), () => {
                if(this.onClickSaveBtn != null) {
                    this.onClickSaveBtn((Texture2D)this.m_capture_image.texture);
                }
            }, this.m_capture_save_btn_root);
            // Save and cancel start disabled; ConfirmEntry and Update enable them only while
            // confirm is shown.
            this.m_confirm_saveBtn.Btn.interactable = false;

            // CAPTURE CANCEL
            this.m_confirm_cancelBtn = ButtonCommon.Create(ButtonCommon.Size.Medium, ButtonCommon.Color.Blue, TALVORA.Text.Manager.GetText("ar_button_cancel"), () => {
                this.OnClickImageSaveCancelBtn();
            }, this.m_capture_cancel_btn_root);
            this.m_confirm_cancelBtn.Btn.interactable = false;

            // BACK
            m_back_btn = ButtonBack.Create(m_btn_back_root);
            m_back_btn.onClick = this.OnClickBackButton;

            // CAPTURE BTN
            this.m_capture_btn.onClick.AddListener(() =>
            {
                // Ends scale editing, lets the capture image take touches, and then hands the UI
                // canvas to the capture handler.
                this.EditFinish();
                this.m_capture_image.raycastTarget = true;
                if(this.onClickCaptureBtn != null) {
                    this.onClickCaptureBtn(this.ui_canvas);
                }
            });
            this.m_capture_image.raycastTarget = false;

            // STOP BUTTON
            this.m_stop_btn.onClick.AddListener(() => {
                if(this.OnClickAnimStopButton != null) {
                    this.OnClickAnimStopButton();
                }
            });

            // TWITTER BUTTON
            this.m_twitter_btn_text.text = TALVORA.Text.Manager.GetText("ar_twitter_button_label");
            // The Twitter button stays hidden and disabled until the confirm panel shows.
            this.m_twitter_btn.gameObject.SetActive(false);
            this.m_twitter_btn.interactable = false;
            this.m_twitter_btn.onClick.AddListener(() => {
                if(this.onClickTwitterBtn != null) {
                    this.onClickTwitterBtn();
                }
            });

            // REUSE SCROLL
            browse_devils = devils;
            rscrV.onStartItem = OnStartItem;
            rscrV.onUpdateItem = OnUpdateItem;
            // Uses the same ceiling division as SetSortList. Length is read directly, so devils
            // must be a non-null array here.
            int line_max = (browse_devils.Length + 6 - 1) / 6;
            this.rscrV.Setup(line_max);

            // SORT BUTTON
            this.m_sortBtn = Peltevex.Game.SortFilter.Button.Create(trsSortBtn, SortName, true);
            this.m_sortBtn.onClickFilter = () => {
                if(this.onSort != null) {
                    this.onSort();
                }
            };
            this.m_sortBtn.ChangeSort(SortName);
            this.m_sortBtn.SetNum(sort_txt);

            // NOISE TEXT
            this.m_noise_text.text = TALVORA.Text.Manager.GetText("ar_camera_distance_error");

            // SCALE EDIT BUTTON
            this.m_scale_btn = EditBtnItem.Create(this.m_scale_img,
                TALVORA.Text.Manager.GetText("ar_scale_btn_txt"),
                this.m_scale_btn_trs);
            this.m_scale_btn.onClickBtn = this.OnClickScaleEditBtn;

            // RESET BUTTON
            this.m_reset_btn.Text = TALVORA.Text.Manager.GetText("ar_edit_reset");
            this.m_reset_btn.Btn.onClick.AddListener(() => {
                if(this.onClickResetButton != null) {
                    this.onClickResetButton();
                }
            });

            // PINCH_VIEW
            this.m_pinch_view = PinchHandView.Create(this.m_root_anim.transform);

            // ANIM EVENT
            this.m_anim_event.onEvent = (value) => {
                if(onEntryAnimEnd != null) {
                    onEntryAnimEnd();
                }
            };
        }

        /// <summary>
        /// Returns the size of the outermost Canvas's RectTransform, so a Canvas must exist on this
        /// object or one of its ancestors.
        /// </summary>
        private Vector2 GetCanvasSize()
        {
            Canvas topNode = GetTopNodeCanvas();

            var rectTransf = topNode.gameObject.GetComponent<RectTransform>();
            return new Vector2(rectTransf.rect.width, rectTransf.rect.height);
        }

        private Canvas GetTopNodeCanvas()
        {
            Canvas topNode = null;

            // Walks from this object up to the scene root and keeps the last Canvas found, so the
            // outermost one wins; returns null when there is none.
            for (Transform t = this.transform; t != null; t = t.parent)
            {
                Canvas c = t.GetComponent<Canvas>();
                if(c != null)
                {
                    topNode = c;
                }
            }

            return topNode;
        }

        /// <summary>
        /// Branches on the item's current IsEditMode. True enables multi-touch for pinching, shows
        /// the cover and pinch hint, and shows the scale description; false runs EditFinish. The
        /// same flag is then forwarded.
        /// </summary>
        private void OnClickScaleEditBtn(EditBtnItem btnItem) {
            if(btnItem.IsEditMode()) {
                Input.multiTouchEnabled = true;
                this.m_edit_cover.SetActive(true);
                this.m_edit_mode_anim.SetTrigger("mode_on");
                this.TextEntry(TALVORA.Text.Manager.GetText("ar_scale_description"));
                this.m_pinch_view.gameObject.SetActive(true);
                this.m_pinch_view.Entry();
            } else {
                this.EditFinish();
            }
            if(this.onClickScaleEditBtn != null) {
                this.onClickScaleEditBtn(btnItem.IsEditMode());
            }
        }

        void Update()
        {
            // Counts down NoiseOut's 0.25 s; at 60 fps, about 15 frames pass before the noise
            // background stops taking touches.
            if(this.noise_time > 0f) {
                this.noise_time -= Time.deltaTime;
                if(this.noise_time < 0f) {
                    this.m_noiseBG.raycastTarget = false;
                }
            }

            // If something moves the root animator's base layer out of the three confirm states
            // while confirm should be showing, the panel's buttons are re-enabled and
            // confirm_entry fires again.
            if(this.isConfirmShow == true) {
                if(!this.m_root_anim.GetCurrentAnimatorStateInfo(0).IsName("ar_ui_confirm_entry")
                        && !this.m_root_anim.GetCurrentAnimatorStateInfo(0).IsName("ar_ui_confirm_stay")
                        && !this.m_root_anim.GetCurrentAnimatorStateInfo(0).IsName("ar_ui_confirm_out")) {
                    m_back_btn.gameObject.SetActive(false);
                    this.m_confirm_cancelBtn.Btn.interactable = true;
                    this.m_confirm_saveBtn.Btn.interactable = true;
                    this.m_twitter_btn.interactable = true;
                    this.m_twitter_btn.gameObject.SetActive(true);
                    this.m_root_anim.SetTrigger("confirm_entry");
                }
            }

            // The Z and X keys call NoiseEntry and NoiseOut directly, so the same confirm guard
            // applies.
            if (Input.GetKeyDown(KeyCode.Z)) {
                this.NoiseEntry();
            }
            if (Input.GetKeyDown(KeyCode.X)) {
                this.NoiseOut();
            }
        }
    }
}
