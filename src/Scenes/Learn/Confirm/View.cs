/*
 * Builds the confirmation screen shown before a devil learns a skill. Create loads the prefab,
 * stores the shared Model and runs Setup. Setup picks the consumed devil or item, sorts the learn
 * into new, replace or level-up, and fills the matching panel with skill, cost and a character
 * line. That type index selects entries from the per-type arrays and the question text key. Taps
 * and long presses go out through public Action fields a controller sets. Hide, Show, Restart and
 * End switch the canvas, character view and info panel, and the drama hooks let a tutorial press
 * Yes.
 */
using TALVORA.uGUI;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Game;
using Peltevex.Game.Devil;
using Peltevex.Http.Devil;
using Peltevex.Http.DevilSkill;
using Peltevex.Http.Item;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Game.Drama;

namespace Peltevex.Scenes.Learn.Confirm
{
    public class View : Peltevex.Utility.MVC.View
    {
        // Event
        public Action onClickYes;
        public Action onClickNo;
        /// <summary>
        /// Raised with the consumed devil when its icon is either clicked or long-pressed.
        /// </summary>
        public Action<SCDevil> onLongPressItem;
        // Event
        public Action<SCSkill, bool> onSkill;

        // シリアライズ.
        [SerializeField] private Animator anim;
        [SerializeField] private Text questionTxt;
        /// <summary>
        /// Indexed by the learn type from Setup (0, 1 or 2), like vanishDevilRoot, learnSkillRoot
        /// and learnSkillTxt, so each needs three entries.
        /// </summary>
        [SerializeField] private Transform[] typeRoot;
        [SerializeField] private Transform[] learnSkillRoot;
        [SerializeField] private Text[] learnSkillTxt;
        [SerializeField] private Transform[] vanishDevilRoot;
        [SerializeField] private Text[] vanishDevilTxt;
        [SerializeField] private Transform vanishSkillRoot;
        [SerializeField] private Text vanishSkillTxt;
        /// <summary>
        /// Level-up description lines; slots past the end of the description list are left blank.
        /// </summary>
        [SerializeField] private Text[] lvupDescTxt;
        [SerializeField] private Image iconBeforeValue;
        [SerializeField] private Text txtBeforeValue;
        [SerializeField] private Image iconArrow;
        [SerializeField] private Image iconAfterValue;
        [SerializeField] private Text txtAfterValue;
        [SerializeField] private Text txtNoVanish;
        [SerializeField] private Text txtBeforeLv;
        [SerializeField] private Text txtAfterLv;
        [SerializeField] private Button btnYes;
        /// <summary>
        /// Yes button material: normal when LearnCheck passes, grey when the consumed devil is
        /// locked.
        /// </summary>
        [SerializeField] private Material normMat;
        [SerializeField] private Material greyMat;

        // GameObject.
        private GameObject infoObj;

        // Local.
        public enum DramaType
        {
            Learn,
            Multi,
        }

        private IconSBtnView btnIcon_;
        private Model model_;
        /// <summary>
        /// The devil or item consumed by the learn; set once in Setup, and its lock flag is what
        /// LearnCheck tests.
        /// </summary>
        private SCDevil vanish_devil;
        [SerializeField] private Transform charaRoot;
        /// <summary>
        /// Stays null when charaRoot is not assigned, which is why every use is null-checked.
        /// </summary>
        private Game.Facility.CharaView charaView;
        [SerializeField] private Text charaTxt;
        [SerializeField] private Canvas canvas;

        // 初期化.
        public static View Create(Model model, long vanishDevilUniqId, int vanishDevilItemId, bool isItem, bool isSkillCard)
        {
            // Setup runs only after model_ is assigned, because it reads the model throughout.
            View v = Peltevex.Sys.UI.Manager.Create<View>("Prefabs/Learn/learn_confirm_ui", null, "learn_confirm", null, Layer.UI, true);
            v.model_ = model;
            v.Setup(vanishDevilUniqId, vanishDevilItemId, isItem, isSkillCard);
            return v;
        }

        // 終了.
        public void End()
        {
            // Hides the model's info view and this screen's info panel before the canvas; Restart
            // turns the info panel back on.
            if (model_.infoView != null)
            {
                model_.infoView.gameObject.SetActive(false);
            }
            if (infoObj != null)
            {
                infoObj.SetActive(false);
            }
            Hide();
        }

        public override void Hide()
        {
            if (charaView != null)
            {
                charaView.Hide();
            }
            // Only the canvas is disabled, so the object and everything Setup built stay alive for
            // Show or Restart.
            canvas.enabled = false;
        }

        public override void Show()
        {
            if (charaView != null)
            {
                charaView.Show();
            }
            canvas.enabled = true;
        }

        public void Restart()
        {
            Show();
            if (charaView != null)
            {
                charaView.Show();
            }
            if (infoObj != null)
            {
                infoObj.SetActive(true);
            }
            // The Yes tint is recomputed on every resume: grey whenever LearnCheck fails.
            btnYes.image.material = LearnCheck() ? normMat : greyMat;
        }

        // セットアップ.
        private void Setup(long vanishDevilUniqId, int vanishDevilItemId, bool isItem, bool isSkillCard)
        {
            // The info panel is kept in infoObj so End and Restart can hide and show it.
            infoObj = Common.UI.InfoView.Create(TALVORA.Text.Manager.GetText("learn_confirm_msg"), "learn_confirm").gameObject;
            // Neither flag: the consumed devil is an owned devil found by unique id. Skill card:
            // it is built from the card matching the learn skill, with itemId set to the card's
            // value. Otherwise it is built from the item with vanishDevilItemId.
            if (!isItem && !isSkillCard)
            {
                vanish_devil = model_.FindOrgDevil(vanishDevilUniqId);
            }
            else if (isSkillCard)
            {
                SCDevilItem item = model_.FindSkillCardBySkillId(model_.learn_skill.id);
                vanish_devil = SCDevil.CreateFromDevilItem(item);
                if (isSkillCard)
                {
                    vanish_devil.itemId = item.value;
                }
            }
            else
            {
                vanish_devil = SCDevil.CreateFromDevilItem(model_.FindDevilItemByItemId(vanishDevilItemId));
            }
            // 習得スキルと既存のスキルを比較して、種別を判定する.
            //  * 0... 新規習得
            //  * 1... 入れ替え
            //  * 2... 既存をレベルアップ.
            SCSkill vanishSkill = model_.base_devil.skl[model_.base_skill_idx];
            int vanishSkill_id = model_.base_devil.skl[model_.base_skill_idx].id;
            int convertSkill_id = model_.learn_skill.id;
            // For example, slot skill 12 and learn skill 12 give type 2; an empty slot (id 0) and
            // learn 12 give type 0; slot 5 and learn 12 give type 1.
            int type = 0;
            if (vanishSkill_id == convertSkill_id)
            {
                // 習得スキルと既存のスキルのIDが一致していたら、レベルアップ扱い.
                type = 2;
            }
            else if (vanishSkill_id != 0)
            {
                // IDが異なり、かつ、習得スキルの既存が 0 ではなかったら、入れ替え扱い.
                type = 1;
            }
            // The key is built from the type, so type 1 reads learn_confirm_question_1.
            questionTxt.text = TALVORA.Text.Manager.GetText("learn_confirm_question_" + type.ToString());
            // Only the panel for this type is switched on.
            typeRoot[type].gameObject.SetActive(true);

            // 一個消費悪魔情報.
            btnIcon_ = IconSBtnView.Create(vanish_devil, vanishDevilRoot[type]);
            vanishDevilTxt[type].text = TALVORA.Text.Manager.GetText("learn_confirm_vanish_devil");
            // Click and long press share one handler, so either one forwards the devil to
            // onLongPressItem.
            btnIcon_.onLongPress = OnLongPressItem;
            btnIcon_.onClick = OnLongPressItem;

            // 修得するスキル情報.
            {
                Peltevex.Http.DevilSkill.SCBD bd = Common.Context.FindDevilSkill(convertSkill_id);
                Peltevex.Http.Devil.SCBD basebd = Common.Context.FindDevil(model_.base_devil.id);
                bool learn_is_awk = false;
                if (basebd != null)
                {
                    // The awakened flag comes from the entry with the same id in the base devil's
                    // master skill list. It stays false when that master data is missing or the
                    // skill is not listed.
                    var find = Array.Find(basebd.skl, T => T.id == bd.id);
                    learn_is_awk = find != null ? find.is_awake : false;
                }
                SkillItemView learnItem = SkillItemView.Create(null, bd, 0, false, false, false, learn_is_awk, learnSkillRoot[type], "entry", true);
                // The callbacks hand out model_.learn_skill rather than the master record,
                // together with the awakened flag the item reports.
                learnItem.onLongPress = (int idx, bool is_awk) =>
                {
                    onSkill(model_.learn_skill, is_awk);
                };
                learnItem.onClick = (int idx, bool is_awk) =>
                {
                    onSkill(model_.learn_skill, is_awk);
                };
            }
            // Per-type label slots may be null and are then skipped.
            if (learnSkillTxt[type] != null)
            {
                learnSkillTxt[type].text = TALVORA.Text.Manager.GetText("learn_confirm_new_skill");
            }

            // レベルアップ型ではない場合は、入れ替えられるスキル情報も表示する.
            if (type == 1)
            {
                // For a replace, the outgoing slot skill is shown as well, and its awakened flag
                // is always passed as false.
                Peltevex.Http.DevilSkill.SCBD bd = Common.Context.FindDevilSkill(vanishSkill_id);
                SkillItemView vanishItem = SkillItemView.Create(null, bd, 0, false, false, false, false, vanishSkillRoot, "entry", true);
                vanishItem.onLongPress = (int idx, bool is_awk) =>
                {
                    onSkill(vanishSkill, is_awk);
                };
                vanishItem.onClick = (int idx, bool is_awk) =>
                {
                    onSkill(vanishSkill, is_awk);
                };
                vanishSkillTxt.text = TALVORA.Text.Manager.GetText("learn_confirm_vanish_skill");
            }
            else if (type == 2)
            {
                Peltevex.Http.DevilSkill.SCBD bd = Common.Context.FindDevilSkill(model_.learn_skill.id);
                // For type 2 the slot skill is the one being raised, so lv is its current level.
                int lv = model_.base_devil.skl[model_.base_skill_idx].lv;

                // 現在のレベルに対する情報とその一つ先のレベルに対する内容を併記.
                if (bd.active != null)
                {
                    List<string> memo = bd.active.GetLvUpDesc(lv);
                    // Every slot is blanked first, then filled while the list has entries; for
                    // example, two lines into three slots leaves the third empty.
                    for (int i = 0, max = lvupDescTxt.Length; i < max; ++i)
                    {
                        lvupDescTxt[i].text = string.Empty;
                        if (i >= memo.Count) continue;
                        lvupDescTxt[i].text = memo[i];
                    }
                }
                if (bd.passive != null)
                {
                    // When a skill has both active and passive data, this second pass replaces the
                    // active text.
                    List<string> memo = bd.passive.GetLvUpDesc(lv);
                    for (int i = 0, max = lvupDescTxt.Length; i < max; ++i)
                    {
                        lvupDescTxt[i].text = string.Empty;
                        if (i >= memo.Count) continue;
                        lvupDescTxt[i].text = memo[i];
                    }
                }

                // Shows the step from the current level to the next one, for example 3 then 4.
                txtBeforeLv.text = lv.ToString();
                txtAfterLv.text = (lv + 1).ToString();
            }

            // ポイント/報酬.
            if (model_.IsItemTypeByDevilId(vanish_devil.id, (int)Peltevex.Http.Item.SCDevilItem.DevilItemType.DEVIL_RANK_UP))
            {
                // 素材がスキルカード「青」の場合はコスト情報は非表示.
                iconBeforeValue.gameObject.SetActive(false);
                iconArrow.gameObject.SetActive(false);
                iconAfterValue.gameObject.SetActive(false);

                txtNoVanish.text = TALVORA.Text.Manager.GetText("learn_confirm_no_vanish");
            }
            else
            {
                Peltevex.Http.DevilSkill.SCBD bd = Common.Context.FindDevilSkill(convertSkill_id);
                // Before is the base devil's current skill points and after subtracts the model's
                // cost for the learn skill; for example, 100 and a cost of 30 show 100 then 70,
                // with no lower bound applied.
                txtBeforeValue.text = model_.base_devil.spt.ToString();
                txtAfterValue.text = (model_.base_devil.spt - model_.GetSkillPoint(bd)).ToString();
            }

            // Yes goes through OnClickYes, which filters on LearnCheck.
            btnYes.onClick.AddListener(OnClickYes);

            // The entry animation starts only after every panel has been filled.
            anim.SetTrigger("entry");

            // セリフ表示.
            Game.Facility.Serif.BuildupData bdata = Game.Facility.Serif.GetBuildupConfirm(Game.Facility.Serif.BuildupConfirm.DevilLearn);
            // The line text goes on this screen's label and is also handed to the character view
            // along with its voice.
            charaTxt.text = bdata.text;
            if (charaRoot != null) charaView = Game.Facility.CharaView.Create(charaRoot, TALVORA.Text.Manager.GetText("buildup_chara_name"), Scenes.Buildup.Model.CharacterName, "idle", bdata.voice, bdata.text, Game.Facility.CharaView.Type.Left, false);
        }

        private void OnClickYes()
        {
            // A locked consumed devil blocks confirmation silently; onClickYes is raised only when
            // LearnCheck passes.
            if (LearnCheck())
            {
                if (onClickYes != null) onClickYes();
            }
        }

        private bool LearnCheck()
        {
            // LearnCheck fails only on the consumed devil's lock flag.
            if (vanish_devil.is_lck)
            {
                return false;
            }
            return true;
        }

        private void OnClickNo()
        {
            if (onClickNo != null) onClickNo();
        }

        private void OnLongPressItem(SCDevil devil)
        {
            if (onLongPressItem != null) onLongPressItem(devil);
        }

        // ------------------------------------------------------------------- .
        // 演出的呼び出しの処理で使われます.
        // ------------------------------------------------------------------- .
        public void OnDramaStart(int idx, DramaType type)
        {
            // Only the Learn drama changes anything: it tags the Yes button so the tutorial can
            // point at it.
            switch (type)
            {
                case DramaType.Learn:
                    {
                        // 「はい」ボタンのチュートリアルフラグを立てる.
                        btnYes.tag = "tutorial_tgt_node_0";
                    }
                    break;
                case DramaType.Multi:
                    break;
            }
        }

        public void OnDramaEnd(int idx, DramaType type)
        {
            switch (type)
            {
                case DramaType.Learn:
                    break;
                case DramaType.Multi:
                    break;
            }
        }

        public void InvokeDramaTap(int idx, string tag)
        {
            switch (tag)
            {
                // A tap on the tagged target clears the tag and ends the drama overlay, then
                // clicks Yes in code. That click still passes through OnClickYes and its lock
                // check.
                case "tutorial_tgt_node_0":
                    {
                        btnYes.tag = "Untagged";
                        ViewOnDrama.End();
                        btnYes.onClick.Invoke();
                    }
                    break;
            }
        }

        // Unity

        private void Start()
        {
        }

        private void Update()
        {
        }

        private void OnDestroy()
        {
        }

    }
}
