/*
 * Fills and drives a detail dialog for one magatama. When given null, Setup turns off the dialog's
 * input. Otherwise it loads the icon, name, rarity, five effect slots, the series set effect and
 * the level, and rebinds each button to raise its callback with that magatama. Setup always ends
 * by clearing the equipped state, so SetEquiped must be called after Setup for that state to show.
 * Uniq reports which magatama is shown, or 0 when none is.
 */
namespace Peltevex.Scenes.Magatama.UI
{
    using System;
    using UI;
    using Utility;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;            
    using TALVORA.Text;

    /// <summary>
    /// マガタマ単体情報ダイアログ描画.
    /// </summary>
    public class MagaDlgView : MonoBehaviour
    {
        // public members.
        public Action<Http.Magatama.SCMagatama> onClickEnhance;
        public Action<Http.Magatama.SCMagatama> onClickSell;
        public Action<Http.Magatama.SCMagatama> onClickSet;
        public Action onClickClose;

        // private members.
        [SerializeField] private CanvasGroup canv = null;
        [SerializeField] private Transform effRoot = null;
        [SerializeField] private Transform setEffRoot = null;
        [SerializeField] private RawImage iconImg = null;
        [SerializeField] private RawImage seriesImg = null;
        [SerializeField] private Text txtName = null;
        [SerializeField] private Transform rareRoot = null;
        [SerializeField] private Button btnEnhance = null;
        [SerializeField] private Button btnSell = null;
        [SerializeField] private Button btnSet = null;
        [SerializeField] private Button btnClose = null;
        [SerializeField] private GameObject equiped_root = null;
        [SerializeField] private Text txtLvVal = null;
        
        // ID
        private long uniq_ = 0;

        public GameObject GetSetButton()
        {
            return btnSet.gameObject;
        }

        public GameObject GetEnhButton()
        {
            return btnEnhance.gameObject;
        }

        /// <summary>
        /// UNIQキーアクセサ.
        /// </summary>
        public long Uniq
        {
            get
            {
                return this.uniq_;
            }
        }

        /// <summary>
        /// 錬金ボタンの有効無効変更.
        /// </summary>
        /// <param name="flag">true = 有効.</param>
        public void SetBtnEnable(bool flag)
        {
            // Only the set button is affected; the other buttons keep their state.
            btnSet.interactable = flag;
        }

        /// <summary>
        /// 装備中device時の設定.
        /// </summary>
        /// <param name="flag">true = active.</param>
        public void SetEquiped(bool flag)
        {
            // Without an equiped_root nothing changes, not even the buttons. When equipped, the
            // enhance, set and close buttons are hidden, while the sell button keeps its state.
            if (this.equiped_root != null)
            {
                this.equiped_root.gameObject.SetActive(flag);

                this.btnEnhance.gameObject.SetActive(!flag);
                this.btnSet.gameObject.SetActive(!flag);
                this.btnClose.gameObject.SetActive(!flag);
            }
        }
        
        /// <summary>
        /// データをセットアップ.
        /// </summary>
        /// <param name="maga">マガタマのデータ.</param>
        public void Setup(Http.Magatama.SCMagatama maga)
        {
            if (null == maga)
            {
                // Turning off blocksRaycasts stops the canvas group from receiving clicks. The
                // previously shown contents stay as they were.
                this.canv.blocksRaycasts = false;
                this.uniq_ = 0;
            }
            else
            {
                this.canv.blocksRaycasts = true;
                this.uniq_ = maga.uniq;

                var mBd = maga.BD;
                var ms = Common.Context.FindMagatamaSeries(mBd.series);

                // データセット.
                if (mBd != null && ms != null)
                {
                    // Images load only when both the base data and its series are found. The name,
                    // rarity and effects below are set either way.
                    Game.Magatama.Utility.LoadImage(this.iconImg, this.seriesImg, maga);
                }
                this.txtName.text = mBd.name;
                // Children are destroyed before new views are created, so a repeated Setup does
                // not stack rarity or effect items.
                ObjectUtil.destroyChildren(this.rareRoot);
                Game.Magatama.RarityView.Create(mBd.rarity, this.rareRoot);

                // エフェクトセットアップ.
                ObjectUtil.destroyChildren(this.effRoot);
                ObjectUtil.destroyChildren(this.setEffRoot);
                // 錬金でMAXになったエフェクトが左から2つ表示されているはずなので、
                // 0-1のエフェクト=錬金でMAXにしたもの の順で表示する。
                var eff1 = maga.effs [0];
                var eff2 = maga.effs [1];
                Game.Magatama.EffectItemView.Create (eff1, this.effRoot, 0);
                Game.Magatama.EffectItemView.Create (eff2, this.effRoot, 1);
                // エフェクトが3つ以上の時は3つ目を表示する。
                if(2 < maga.effs.Length) {
                    var eff3 = maga.effs[2];
                    Game.Magatama.EffectItemView.Create(eff3, this.effRoot, 2);
                } else {
                    // なければブランクでつまる（SECRETではなく実際にブランクで表示されるはず）.
                    var effItem = Game.Magatama.EffectItemView.Create(null, this.effRoot, -1);
                    effItem.SetSecret(Common.Context.GetMagatamaEffectOpenLevel(maga.BD.rarity, 2));
                }
                // エフェクトが4つ以上の時は4つ目を表示する。
                if(3 < maga.effs.Length) {
                    var eff4 = maga.effs[3];
                    Game.Magatama.EffectItemView.Create(eff4, this.effRoot, 3);
                } else {
                    // なければブランクでつまる（SECRETではなく実際にブランクで表示されるはず）.
                    var effItem = Game.Magatama.EffectItemView.Create(null, this.effRoot, -1);
                    effItem.SetSecret(Common.Context.GetMagatamaEffectOpenLevel(maga.BD.rarity, 3));
                }
                // エフェクトが5つ以上の時は5つ目を表示する。
                if(4 < maga.effs.Length) {
                    var eff5 = maga.effs [4];
                    Game.Magatama.EffectItemView.Create (eff5, this.effRoot, 4);
                } else {
                    // なければブランクでつまる（SECRETではなく実際にブランクで表示されるはず）.
                    var effItem = Game.Magatama.EffectItemView.Create(null, this.effRoot, -1);
                    effItem.SetSecret(Common.Context.GetMagatamaEffectOpenLevel(maga.BD.rarity, 4));
                }

                // The series set effect goes into its own root with index -1, separate from the
                // numbered effect slots.
                var s_eff = Common.Context.FindMagatamaSeries(maga.BD.series).set_eff;
                Game.Magatama.EffectItemView.Create(s_eff, this.setEffRoot, -1);

                // レベル.
                this.txtLvVal.text = maga.lv.ToString();

                // ボタン..
                if (this.btnEnhance != null)
                {
                    // Listeners are removed before each add, so every button raises its callback
                    // once, for the latest magatama, however often Setup runs.
                    this.btnEnhance.onClick.RemoveAllListeners();
                    this.btnEnhance.onClick.AddListener(() => {
                        this.onClickEnhance(maga);
                    });
                }
                if (this.btnSell != null)
                {
                    this.btnSell.onClick.RemoveAllListeners();
                    this.btnSell.onClick.AddListener(() => {
                        this.onClickSell(maga);
                    });
                }
                if (this.btnSet != null)
                {
                    this.btnSet.onClick.RemoveAllListeners();
                    this.btnSet.onClick.AddListener(() => {
                        this.onClickSet(maga);
                    });
                }
                this.btnClose.onClick.RemoveAllListeners();
                this.btnClose.onClick.AddListener(() => {
                    this.onClickClose();
                });
            }

            // 状況クリア.
            SetEquiped(false);
        }
    }
}
