/*
 * Builds and runs the confirm screen. It loads the prefab into the skill_point_confirm group and
 * lays out one icon per ingredient devil and one per item unit, in a slot layout chosen by their
 * total. It shows the skill points before and after using values from the model. Yes is blocked
 * while any shown devil is locked and otherwise raises onClickYes for Control, while a tap or long
 * press on an icon raises onLongPressItem. Hide, Show, End and Restart toggle the canvas, the
 * character and the info panel around overlays, and the tutorial hooks route a drama tap to the
 * Yes button.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Game.Devil;
using Peltevex.Game.Facility;
using Peltevex.Http.Devil;
using Peltevex.Scenes.Buildup;

namespace Peltevex.Scenes.SkillPoint.Confirm
{
    public class View : Peltevex.Utility.MVC.View
    {
        public enum DramaType
        {
            Normal,
            Tutorial,
        }

        /// <summary>
        /// Set by Control in StartControl and cleared in StopControl; while null, the event is
        /// ignored.
        /// </summary>
        public Action onClickYes = null;
        public Action onClickNo = null;
        public Action<SCDevil> onLongPressItem = null;

        [SerializeField] private Animator anim = null;

        /// <summary>
        /// Slot layouts indexed by icon count minus one; each child of the chosen layout is one
        /// icon slot.
        /// </summary>
        [SerializeField] private Transform[] btnRoot = null;
        /// <summary>
        /// One entry per slot, devils first and then one per item unit. Restart and OnClickYes skip
        /// null entries.
        /// </summary>
        private IconSBtnView[] btnIcons_;
        [SerializeField] private Text txtBeforeValue = null;
        [SerializeField] private Text txtAfterValue = null;
        [SerializeField] private Text txtGetPoint = null;
        [SerializeField] private Button btnYes = null;
        [SerializeField] private Material grayMat = null;
        [SerializeField] private Material normMat = null;

        GameObject infoObj;

        Model model_;

        [SerializeField] Transform charaRoot = null;
        CharaView charaView = null;
        [SerializeField] Text charaTxt = null;

        [SerializeField] Canvas canvas;

        public static View Create(
            Model model,
            SCDevil baseDevil,
            long[] vanishDevilsUniqId, Dictionary<int,int> vanishDevilItems)
        {
            // Setup runs after model_ is set because it reads ingredient devils and skill points
            // from it.
            const string path = "Prefabs/SkillPoint/learn_point_confirm_ui";
            View v = Sys.UI.Manager.Create<View>(path, null, "skill_point_confirm");
            v.model_ = model;
            v.Setup(baseDevil, vanishDevilsUniqId, vanishDevilItems);
            return v;
        }

        public void End()
        {
            if(infoObj != null)
            {
                infoObj.SetActive(false);
            }

            // Triggers the out animation, then hides the canvas and the character straight away.
            anim.SetTrigger("out");
            Hide();
        }

        public override void Hide()
        {
            if(charaView != null)
            {
                charaView.Hide();
            }
            canvas.enabled = false;
        }

        public override void Show()
        {
            if(charaView != null)
            {
                charaView.Show();
            }
            canvas.enabled = true;
        }

        public void Restart()
        {
            Show();
            
            bool firstLock = false;

            foreach (IconSBtnView btn in btnIcons_)
            {
                if (btn == null) continue;

                btn.Restart();
                // Locked devils are shown as invalid and turn the Yes button gray; OnClickYes
                // rejects them as well.
                if(btn.Devil != null && btn.Devil.is_lck)
                {
                    btn.SetValid(false);
                    firstLock = true;
                }
                else
                {
                    btn.SetValid(true);
                }
            }

            //ロックされているデビルが含まれている時
            if (firstLock) btnYes.image.material = grayMat;
            else btnYes.image.material = normMat;

            if(charaView != null)
            {
                charaView.Show();
            }

            if(infoObj != null)
            {
                infoObj.SetActive(true);
            }

            anim.SetTrigger("entry");
        }

        public void OnDramaStart(int idx, DramaType type)
        {
            switch (type)
            {
                case DramaType.Normal: OnNormaDramaStart(idx); break;
                case DramaType.Tutorial: OnTutorialDramaStart(idx); break;
            }
        }

        public void OnDramaEnd(int idx, DramaType type)
        {
            switch (type)
            {
                case DramaType.Normal: OnNormaDramaEnd(idx); break;
                case DramaType.Tutorial: OnTutorialDramaEnd(idx); break;
            }
        }


        public void OnNormaDramaStart(int idx)
        {
        }

        public void OnNormaDramaEnd(int idx)
        {
        }


        public void OnTutorialDramaStart(int idx)
        {
            // Tags Yes as tutorial target 0 so the drama can locate it; InvokeDramaTap removes the
            // tag again.
            btnYes.tag = "tutorial_tgt_node_" + 0;
        }

        public void InvokeDramaTap(int idx, string tag)
        {
            switch (tag)
            {
                case "tutorial_tgt_node_0":
                    btnYes.tag = "Untagged";
                    Game.Drama.ViewOnDrama.End();
                    // Invokes Yes through the button so the lock check in OnClickYes still
                    // applies.
                    btnYes.onClick.Invoke();
                    break;
            }
        }

        public void OnTutorialDramaEnd(int idx)
        {
        }

        private void Setup(
            SCDevil baseDevil,
            long[] vanishDevilsUniqId, Dictionary<int, int> vanishDevilItems)
        {
            string msg = TALVORA.Text.Manager.GetText("learn_point_confirm_msg");
            infoObj = Common.UI.InfoView.Create(msg, "skill_point_confirm").gameObject;

            // devilMaxNum counts the non-zero ids, and the loop reads the first that many, so the
            // non-zero ids must come first. itemMaxNum sums the item counts. For example, ids {11,
            // 12, 0} and items {5:2, 8:1} give 2 + 3 = 5 icons placed in btnRoot[4]. At least one
            // ingredient is needed for a valid index.
            int devilMaxNum = vanishDevilsUniqId.Count(a => a != 0);
            int itemMaxNum = vanishDevilItems.Aggregate(0, (sum, a) => sum + a.Value);
            Transform btnArea = btnRoot[devilMaxNum + itemMaxNum - 1];
            btnIcons_ = new IconSBtnView[devilMaxNum + itemMaxNum];

            for (int i = 0; i < devilMaxNum; ++i)
            {
                var uniqId = vanishDevilsUniqId[i];
                var dv = model_.FindOrgDevil(uniqId);
                btnIcons_[i] = Game.Devil.IconSBtnView.Create(
                    dv,
                    btnArea.GetChild(i)
                );

                // Both tap and long press open the detail overlay through onLongPressItem.
                btnIcons_[i].onLongPress = OnLongPressItem;
                btnIcons_[i].onClick = OnLongPressItem;

                //パーティ編成中のデビルがいる時
                if (model_.isInParty(uniqId)) btnIcons_[i].SetParty(false, false);
            }

            // アイテム
            var items = model_.DevilItemDicToArray(vanishDevilItems);
            // Zero counts are dropped so that each remaining item fills num slots.
            items = items.Where(a => 0 < a.num).ToArray();
            int slotIndex = devilMaxNum;
            for (int j = 0; j < items.Length; ++j)
            {
                // One SCDevil per item kind is shared by all of that item's slots. For example,
                // with slotIndex 2 and num 3 it fills slots 2, 3 and 4.
                SCDevil dv = SCDevil.CreateFromDevilItem(items[j]);
                for (int i = slotIndex; i < slotIndex + items[j].num; ++i)
                {
                    // Slots past the array length are skipped.
                    if (i < btnIcons_.Length)
                    {
                        btnIcons_[i] = Game.Devil.IconSBtnView.Create(
                            dv,
                            btnArea.GetChild(i),
                            false
                        );

                        btnIcons_[i].onLongPress = OnLongPressItem;
                        btnIcons_[i].onClick = OnLongPressItem;
                    }
                }
                slotIndex += items[j].num;
            }

            // The before value comes from model_.base_devil, while the after value uses the
            // baseDevil argument; Control passes the model's base devil for both.
            txtBeforeValue.text = model_.base_devil.spt.ToString();

            txtAfterValue.text = model_.AfterSkillPoint(
                baseDevil, vanishDevilsUniqId, vanishDevilItems
            ).ToString();

            // Setup runs only from Create, so this listener is added once per view.
            btnYes.onClick.AddListener(OnClickYes);

            txtGetPoint.text = TALVORA.Text.Manager.GetText("learn_get_num");

            anim.SetTrigger("entry");

            Serif.BuildupData serifData = Serif.GetBuildupConfirm(Serif.BuildupConfirm.DevilSkillPoint);
            charaTxt.text = serifData.text;

            // The character speaker is optional; without charaRoot, Hide, Show and Restart skip
            // it.
            if(charaRoot != null)
            {
                charaView = CharaView.Create(
                    charaRoot,
                    TALVORA.Text.Manager.GetText("buildup_chara_name"),
                    Peltevex.Scenes.Buildup.Model.CharacterName,
                    "idle",
                    serifData.voice,
                    serifData.text,
                    CharaView.Type.Left,
                    false,
                    "drama"
                );
            }
        }

        /// <summary>
        /// OKイベントハンドラ
        /// </summary>
        private void OnClickYes()
        {
            // Any non-null icon whose devil is locked blocks confirmation, showing a fly text
            // message instead of raising onClickYes.
            if (Array.Exists(btnIcons_, T => T != null && T.Devil.is_lck))
            {
                Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("learn_skill_point_confirm_locked"));
                return;
            }
            if (onClickYes != null) { onClickYes(); }
        }

        /// <summary>
        /// NOイベントハンドラ
        /// </summary>
        private void OnClickNo()
        {
            if (onClickNo != null) { onClickNo(); }
        }


        /// <param name="devil"></param>
        private void OnLongPressItem(SCDevil devil)
        {
            if (onLongPressItem != null) { onLongPressItem(devil); }
        }

        void Start()
        {
        }

        void Update()
        {
        }

        void OnDestroy()
        {
        }
    }
}
