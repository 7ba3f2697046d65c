/*
 * Fills a devil's magatama tab with three things: five slot views for part numbers 1 to 5, a list
 * of summed effect rows, and set-effect icons, then plays the entry animation. Setup can run again
 * for another devil. Effect rows persist in mgtmEffectList and are refreshed, added or destroyed
 * to match the new effect count, while set-effect icons are destroyed and rebuilt on every call.
 * Taps on filled slots and on the equip button go out through onMagatama and onEquip, which the
 * owner assigns. Setup reads enableEquipButton on every call, so a DisableMgtmButton call keeps
 * the equip button hidden for all later calls, and Off stops input and plays the exit animation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common;
using Peltevex.Common.Animation;
using Peltevex.Http.Devil;
using Peltevex.Http.Magatama;
using Peltevex.Game.Magatama;

namespace Peltevex.Game.Devil
{
    public class TabMagatamaView : MonoBehaviour
    {
        private const int MAGATAMA_PARTS_NUM = 5;	// 勾玉のパーツの数

        public Action<SCMagatama> onMagatama;
        public Action<SCDevil> onEquip;				// デビル装備

        /// <summary>
        /// Effect rows created under trsContentRoot; they are kept across Setup calls so that
        /// existing rows are reused instead of rebuilt.
        /// </summary>
        private List<EffectItemView> mgtmEffectList = new List<EffectItemView>();
        /// <summary>
        /// Becomes false once DisableMgtmButton runs, and nothing in this class sets it back to
        /// true.
        /// </summary>
        private bool enableEquipButton = true;		// デビルを装備するボタンを有効にするかどうか

        [SerializeField] private Transform trsContentRoot;
        [SerializeField] private Button btnEquip;
        [SerializeField] private GameObject goEquip;
        [SerializeField] private MagatamaItemView mgtmHead;
        [SerializeField] private MagatamaItemView mgtmRightArm;
        [SerializeField] private MagatamaItemView mgtmLeftArm;
        [SerializeField] private MagatamaItemView mgtmBody;
        [SerializeField] private MagatamaItemView mgtmLeg;
        [SerializeField] private Transform[] trsMgtmSetEffectArrayRoot;
        [SerializeField] private GameObject goSeriesNoneMsg;
        [SerializeField] private Animator anim;
        [SerializeField] private EventReceiver eventReceiver;
        [SerializeField] private CanvasGroup cvsg;
        /// <summary>
        /// Set by each Setup call. The equip listener reads this field when clicked, so it reports
        /// the devil shown at click time.
        /// </summary>
        private SCDevil devil;
        //--------------------------------------------------------------------------------
        /// <summary>
        /// デビル装備ボタンを使用不可にする
        /// </summary>
        public void DisableMgtmButton()
        {
            // Clearing onEquip too means a listener added by an earlier Setup call forwards
            // nothing.
            this.enableEquipButton = false;

            this.goEquip.SetActive(false);
            this.onEquip = null;
        }
        //--------------------------------------------------------------------------------
        /// <summary>
        /// 表示開始する
        /// </summary>
        /// <param name="devils">表示するデビルデータ配列 [0]は仲魔</param>
        /// <param name="idx">表示するデビルデータ配列のインデックス</param>
        /// <param name="isUnequipped">未装備デビル一覧からの表示かどうか</param>
        public void Setup(SCDevil[] devils, int idx, bool isUnequipped)
        {

            this.gameObject.SetActive(true);
            // Restores the input that Off turned off.
            cvsg.blocksRaycasts = true;

            // idx must lie within devils. A null entry returns just after activation and leaves
            // the slots, rows, icons and animation as the previous call left them.
            this.devil = devils[idx];

            if (this.devil == null)
            {
                return;
            }

            // The button shows only when DisableMgtmButton has not run, Context.IsLock(29) is not
            // true and isUnequipped is false.
            var enableEquipButtonFlag = this.enableEquipButton && Context.IsLock(29) != true;

            if (enableEquipButtonFlag && !isUnequipped) {
                this.goEquip.SetActive(true);
                // Removing old listeners first keeps repeated Setup calls from stacking handlers,
                // which would fire onEquip once per earlier call.
                this.btnEquip.onClick.RemoveAllListeners();
                this.btnEquip.onClick.AddListener(() => {
                    if( this.onEquip != null ){
                        this.onEquip(devil);
                    }
                    return;
                });
            } else {
                this.goEquip.SetActive(false);
            }

            var mgtmSetEffects = new List<SCMagatamaEffect>();
            if (this.devil.mgtms != null)
            {
                // One shared handler serves all five slots, because each slot view passes its own
                // magatama back.
                Action<SCMagatama> onClick = (SCMagatama _mgtm)=>{
                    if( this.onMagatama != null ){
                        this.onMagatama(_mgtm);
                    }
                    return;
                };

                // Array.Find returns the first magatama whose part is 1, or null. An empty slot
                // gets null handlers, so tapping it does nothing.
                var mgtm = Array.Find(this.devil.mgtms, (t)=>{return t.part == 1;});
                mgtmHead.Setup(mgtm, 1);
                if(mgtm != null){
                    mgtmHead.IsEmpty = false;
                    mgtmHead.onClick = mgtmHead.onLongPress = onClick;
                }else{
                    mgtmHead.IsEmpty = true;
                    mgtmHead.onClick = mgtmHead.onLongPress = null;
                }

                mgtm = Array.Find(this.devil.mgtms, (t)=>{return t.part == 2;});
                mgtmRightArm.Setup(mgtm, 2);
                if(mgtm != null){
                    mgtmRightArm.IsEmpty = false;
                    mgtmRightArm.onClick = mgtmRightArm.onLongPress = onClick;
                }else{
                    mgtmRightArm.IsEmpty = true;
                    mgtmRightArm.onClick = mgtmRightArm.onLongPress = null;
                }

                mgtm = Array.Find(this.devil.mgtms, (t)=>{return t.part == 3;});
                mgtmLeftArm.Setup(mgtm, 3);
                if(mgtm != null){
                    mgtmLeftArm.IsEmpty = false;
                    mgtmLeftArm.onClick = mgtmLeftArm.onLongPress = onClick;
                }else{
                    mgtmLeftArm.IsEmpty = true;
                    mgtmLeftArm.onClick = mgtmLeftArm.onLongPress = null;
                }

                mgtm = Array.Find(this.devil.mgtms, (t)=>{return t.part == 4;});
                mgtmBody.Setup(mgtm, 4);
                if(mgtm != null){
                    mgtmBody.IsEmpty = false;
                    mgtmBody.onClick = mgtmBody.onLongPress = onClick;
                }else{
                    mgtmBody.IsEmpty = true;
                    mgtmBody.onClick = mgtmBody.onLongPress = null;
                }

                mgtm = Array.Find(this.devil.mgtms, (t)=>{return t.part == 5;});
                mgtmLeg.Setup(mgtm, 5);
                if(mgtm != null){
                    mgtmLeg.IsEmpty = false;
                    mgtmLeg.onClick = mgtmLeg.onLongPress = onClick;
                }else{
                    mgtmLeg.IsEmpty = true;
                    mgtmLeg.onClick = mgtmLeg.onLongPress = null;
                }

                // Every magatama's effs are passed with the shared mgtmSetEffects list to
                // Context.CalcMagatamaEffectValue, and that list feeds the effect rows below.
                for (int i = 0; i < this.devil.mgtms.Length; i++)
                {
                    Context.CalcMagatamaEffectValue(mgtmSetEffects, this.devil, this.devil.mgtms[i].effs);
                }
            }
            else
            {
                // With no magatama data, all five slots are cleared in the same part order, 1 to
                // 5, as the branch above.
                var views = new MagatamaItemView[] { mgtmHead, mgtmRightArm, mgtmLeftArm, mgtmBody, mgtmLeg };
                for (int i = 0; i < views.Length; i++)
                {
                    views[i].Setup((SCMagatama)null, i + 1);
                    views[i].IsEmpty = true;
                    views[i].onClick = views[i].onLongPress = null;
                }
            }

            //勾玉効果項目
            if (mgtmSetEffects != null)
            {
                // 効果数が減った場合に余分な項目を削除
                int beforeItemCount = this.mgtmEffectList.Count;
                // Removes extra rows from the end. For example, 5 existing rows and 3 effects give
                // i = 1 then 0, which destroys index 4 and then index 3. The loop does not run
                // when rows do not outnumber effects.
                for (int i = beforeItemCount - mgtmSetEffects.Count - 1; i >= 0; i--)
                {
                    UnityEngine.Object.Destroy(this.mgtmEffectList[i + mgtmSetEffects.Count].gameObject);
                    this.mgtmEffectList.RemoveAt(i + mgtmSetEffects.Count);
                }

                // Rows within the existing count are refreshed in place, and later ones are
                // created and appended, so each row index matches its effect index.
                for (int i = 0; i < mgtmSetEffects.Count; i++)
                {
                    if (i < this.mgtmEffectList.Count)
                    {
                        this.mgtmEffectList[i].Refresh(mgtmSetEffects[i]);
                    }
                    else
                    {
                        EffectItemView item = EffectItemView.Create(mgtmSetEffects[i], this.trsContentRoot);

                        this.mgtmEffectList.Add(item);
                    }
                }
            }

            //勾玉セット効果
            //前回表示のセット効果アイコンの削除
            for (int i = 0; i < this.trsMgtmSetEffectArrayRoot.Length; i++)
            {
                // Only child 0 of each root is destroyed, which matches the single icon per root
                // that the loop below creates.
                if (this.trsMgtmSetEffectArrayRoot[i].childCount <= 0)
                {
                    continue;
                }

                Transform tmpTrs = this.trsMgtmSetEffectArrayRoot[i].GetChild(0);

                UnityEngine.GameObject.Destroy(tmpTrs.gameObject);
            }

            var tmpMgtmSetEffects = this.devil.getMgtmSetEffects();
            if (tmpMgtmSetEffects != null && tmpMgtmSetEffects.Length > 0)
            {
                this.goSeriesNoneMsg.SetActive(false);

                // The icon count is the smaller of the root count and the set-effect count. With 3
                // roots and 4 set effects, the fourth effect is not shown.
                for (int i = 0; i < this.trsMgtmSetEffectArrayRoot.Length && i < tmpMgtmSetEffects.Length; i++)
                {
                    EffectItemView.Create(tmpMgtmSetEffects[i], this.trsMgtmSetEffectArrayRoot[i]);
                }
            }
            else
            {
                // Shown when getMgtmSetEffects returns null or an empty array.
                this.goSeriesNoneMsg.SetActive(true);
            }

            // Replaces any earlier event handler with one that ignores the event.
            eventReceiver.onEvent = (int _value) =>
            {
                return;
            };
            // Clears an "out" trigger still pending from Off so it cannot fire after the entry.
            anim.ResetTrigger("out");
            anim.SetTrigger("entry");
        }
        //--------------------------------------------------------------------------------
        /// <summary>
        /// 表示終了する
        /// </summary>
        public void Off()
        {
            // If the Animator's object is inactive in the hierarchy, only input is turned off and
            // no trigger is set.
            cvsg.blocksRaycasts = false;
            if (anim.gameObject.activeInHierarchy)
            {
                anim.ResetTrigger("entry");
                anim.SetTrigger("out");
            }
        }
        //--------------------------------------------------------------------------------
        private SCMagatamaEffect[] GetMagatamaEffectList(SCDevil devil)
        {
            // Merges effects by type and sums val, keeping the order of first appearance. For
            // example, type 3 val 10, type 3 val 5 and type 7 val 2 give [type 3: 15, type 7: 2].
            // Returns null when devil or mgtms is null, and an empty array when there are no
            // effects.
            if (devil == null || devil.mgtms == null)
            {
                return null;
            }

            List<SCMagatamaEffect> list = new List<SCMagatamaEffect>();

            for (int i = 0; i < devil.mgtms.Length; i++)
            {
                var mgtm = devil.mgtms[i];

                if (mgtm == null)
                {
                    continue;
                }

                for (int j = 0; j < mgtm.effs.Length; j++)
                {
                    if (mgtm.effs[j] == null)
                    {
                        continue;
                    }

                    SCMagatamaEffect e = list.Find((t) => { return t.type == mgtm.effs[j].type; });

                    if (e != null)
                    {
                        e.val += mgtm.effs[j].val;
                    }
                    else
                    {
                        // A new object is used for the first effect of each type, so the additions
                        // above change only the copy and not the magatama's own effect.
                        e = new SCMagatamaEffect();
                        e.type = mgtm.effs[j].type;
                        e.val = mgtm.effs[j].val;
                        list.Add(e);
                    }
                }
            }

            return list.ToArray();
        }
    }
}
