/*
 * Displays one effect entry as a name and value text, styled from one of four serialized Data
 * sets. Setup picks the style: a set effect uses set and shows its count, other effects use main
 * for slot 0, sub for slot 1 and normal for anything else; a null effect just clears both texts.
 * Refresh reruns Setup and keeps the stored slot when given -1. Each non-null setup retriggers the
 * entry animation.
 */
using UnityEngine;
using UnityEngine.UI;
using TALVORA;
using TALVORA.uGUI;
using Peltevex.Sys.UI;
using Manager = Peltevex.Sys.UI.Manager;
using Peltevex.Http.Magatama;
using Peltevex.Common;

namespace Peltevex.Game.Magatama
{
    /// <summary>
    /// 魔力玉効果のアイテムのビュー
    /// </summary>
    public class EffectItemView : MonoBehaviour
    {

        /// <summary>セット効果と表示する際に表示する追加情報のオブジェクト</summary>
        [SerializeField] private GameObject goSetEffect = default;

        /// <summary>バリューテキストのオブジェクト</summary>
        [SerializeField] private Text txtValue = default;

        /// <summary>効果テキストのオブジェクト</summary>
        [SerializeField] private Text txtEffect = default;

        /// <summary>セット効果と表示する際に表示する追加情報のテキストのオブジェクト</summary>
        [SerializeField] private Text txtNum = default;

        /// <summary>アニメのオブジェクト</summary>
        [SerializeField] private Animator anim = default;

        /// <summary>主効果に使用する情報</summary>
        [SerializeField] private Data main = default;

        /// <summary>副効果に使用する情報</summary>
        [SerializeField] private Data sub = default;

        /// <summary>通常の効果に使用する情報</summary>
        [SerializeField] private Data normal = default;

        /// <summary>セット効果に使用する情報</summary>
        [SerializeField] private Data set = default;

        /// <summary>スロット情報</summary>
        private int slot = 0;

        /// <summary>
        /// 生成する
        /// </summary>
        /// <param name="effect">効果</param>
        /// <param name="root">親となるオブジェクトの位置情報</param>
        /// <param name="slot">スロット(0=1,1=2,なし=-1)</param>
        /// <returns>アイテムのビュー</returns>
        public static EffectItemView Create(SCMagatamaEffect effect, Transform root, int slot = -1)
        {
            // slot defaults to -1, which selects the normal style unless a later Refresh passes 0
            // or 1.
            var view = Manager.Create<EffectItemView>("Prefabs/Magatama/magatama_effect_item", root);
            view.Setup(effect, slot);
            return view;
        }

        /// <summary>
        /// 表示を更新する
        /// </summary>
        /// <param name="effect">効果</param>
        /// <param name="slot">スロット(0=1,1=2,なし=-1)</param>
        public void Refresh(SCMagatamaEffect effect, int slot = -1)
        {
            // -1 means "keep the current slot": a view set up with slot 1 keeps the sub style
            // after Refresh(effect), while Refresh(effect, 0) switches to main.
            if (slot != -1)
            {
                this.slot = slot;
            }
            Setup(effect, this.slot);
        }

        /// <summary>
        /// 未開放
        /// </summary>
        /// <param name="open_lv">開放レベル</param>
        public void SetSecret(int open_lv)
        {
            // Only the texts change; colours and font size stay as the last Setup left them.
            this.txtEffect.text = TALVORA.Text.Manager.GetText("magatama_effect_unknown");
            this.txtValue.text = TALVORA.Text.Manager.GetText("game_level", open_lv);
        }

        /// <summary>
        /// 開く
        /// </summary>
        public void OnOpen()
        {
            if (this.anim != null)
            {
                this.anim.SetTrigger("open");
            }
        }

        /// <summary>
        /// 挿入時
        /// </summary>
        public void OnEntry()
        {
            if (this.anim != null)
            {
                this.anim.SetTrigger("entry");
            }
        }

        /// <summary>
        /// セットアップ
        /// </summary>
        /// <param name="effect">効果</param>
        /// <param name="slot">スロット(0=1,1=2,なし=-1)</param>
        private void Setup(SCMagatamaEffect effect, int slot)
        {
            // Stored before the null check, so an empty entry still remembers its slot for a later
            // Refresh.
            this.slot = slot;
            // The null path returns before the styling and the entry animation, leaving colours
            // and font size as they were.
            if (effect == null)
            {
                this.txtEffect.text = string.Empty;
                this.txtValue.text = string.Empty;
                if (this.goSetEffect != null)
                {
                    this.goSetEffect.SetActive(false);
                }
                return;
            }
            this.txtEffect.text = Context.GetMagatamaEffectName(effect.type);
            this.txtValue.text = Context.GetMagatamaEffectValue(effect);

            // The set-effect check comes first, so the slot is ignored for set effects.
            if (effect is SCMagatamaSetEffect)
            {
                SCMagatamaSetEffect setEffect = effect as SCMagatamaSetEffect;
                if (this.goSetEffect != null)
                {
                    this.goSetEffect.SetActive(true);
                }
                if (this.txtNum != null)
                {
                    this.txtNum.text = setEffect.num.ToString();
                }
                this.txtEffect.color = this.set.color;
                this.txtValue.color = this.set.color;
                // Only the effect text's font size changes; the value text keeps its size.
                this.txtEffect.fontSize = this.set.fontSize;
            }
            else
            {
                if (this.goSetEffect != null)
                {
                    this.goSetEffect.SetActive(false);
                }
                Data data = this.normal;
                // Any slot other than 0 or 1, including -1, keeps the normal style.
                switch (slot)
                {
                    case 0:
                        data = this.main;
                        break;
                    case 1:
                        data = this.sub;
                        break;
                }
                this.txtEffect.color = data.color;
                this.txtValue.color = data.color;
                this.txtEffect.fontSize = data.fontSize;
            }

            if (this.anim != null)
            {
                // Triggered on every non-null Setup, including those from Refresh.
                this.anim.SetTrigger("entry");
            }
        }

        /// <summary>
        /// 共通データ
        /// </summary>
        [System.Serializable]
        private class Data
        {
            /// <summary>効果に使う色</summary>
            public Color color = Color.white;

            /// <summary>効果に使うフォントサイズ</summary>
            public int fontSize = 20;
        }
    }
}
