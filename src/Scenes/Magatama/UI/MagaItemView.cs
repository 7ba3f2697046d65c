/*
 * Draws one magatama icon and turns taps and long presses on it into callbacks that carry its
 * data. Setup loads the icon, rarity, level, new marker and equipped marker. It then rebinds the
 * button and LongPressEvent listeners, so repeated calls replace earlier ones. The selection and
 * equipped states share goEquiped: selecting hides it, and deselecting restores the state last
 * given to SetEquiped, which equipBak remembers.
 */
namespace Peltevex.Scenes.Magatama.UI
{
    using System;
    using Game.Magatama;
    using UI;
    using Utility;
    using UnityEngine;
    using UnityEngine.UI;            
    using Common.UI;
    using TALVORA.Text;

    /// <summary>
    /// マガタマアイテム描画.
    /// </summary>
    public class MagaItemView : MonoBehaviour
    {
        // コールバックの型.
        public Action<Http.Magatama.SCMagatama> onClick;
        public Action<Http.Magatama.SCMagatama> onLongPress;

        // private members.
        [SerializeField] private Animator anim = null;
        
        [SerializeField] private RawImage seriesImg = null;
        [SerializeField] private RawImage iconImg = null;
        [SerializeField] private Text lvTxt = null;
        [SerializeField] private Text lvVal = null;
        [SerializeField] private Transform rareTrn = null;
        [SerializeField] private GameObject goSelected = null;
        [SerializeField] private GameObject goNew = null;
        [SerializeField] private GameObject goEquiped = null;

        [SerializeField] private Button btn = null;
        [SerializeField] private LongPressEvent evt = null;
        
        // マガタマの希少度表示コンポーネント.
        private RarityView rareView = null;

        // 装備中のデバイス.
        private bool equipBak = false;
        
        // UNIQ
        private long uniq_ = 0;

        // ID
        private int id_ = 0;

        public long Uniq
        {
            get
            {
                return this.uniq_;
            }
        }

        public int Id
        {
            get
            {
                return this.id_;
            }
        }

        /// <summary>
        /// Inverts LongPressEvent.isLongPressView. When this is true, the long-press listener set
        /// up in Setup does not raise onLongPress.
        /// </summary>
        public bool DisableLongPress
        {
            get { 
                return !evt.isLongPressView;
            }

            set {
                evt.isLongPressView = !value;
            }
        }

        public GameObject GetButton()
        {
            return btn.gameObject;
        }

        /// <summary>
        /// UIのViewを生成.
        /// </summary>
        /// <returns>生成したView.</returns>
        /// <param name="info">対象のマガタマのデータ.</param>
        /// <param name="parent">親.</param>
        public static MagaItemView Create(Http.Magatama.SCMagatama info, Transform parent, bool is_new = false)
        {
            // Views made here always start unselected; is_new decides the new marker.
            var view = Sys.UI.Manager.Create<MagaItemView>("Prefabs/Magatama/magatama_item", parent, "magatama", null, TALVORA.uGUI.Layer.UI, false);

            view.Setup(info, is_new, false);

            return view;
        }

        /// <summary>
        /// lvTxt gets the localized label and lvVal gets the number.
        /// </summary>
        public void RefreshLv(int lv)
        {
            // レベル表示.
            this.lvTxt.text = TALVORA.Text.Manager.GetText("game_level", string.Empty);
            this.lvVal.text = lv.ToString();
        }

        /// <summary>
        /// 再出現.
        /// </summary>
        public void Restart(Http.Magatama.SCMagatama maga, bool is_new)
        {
            // Only refreshes the level and replays the entry animation; is_new is not used.
            RefreshLv(maga.lv);

            anim.SetTrigger("entry");
        }

        /// <summary>
        /// Viewのセットアップ.
        /// </summary>
        /// <param name="maga">対象のマガタマのデータ.</param>
        public void Setup(Http.Magatama.SCMagatama maga, bool is_new, bool is_selected)
        {
            this.uniq_ = maga.uniq;
            this.id_ = maga.id;

            var bd = maga.BD;

            // Image, rarity and level need both the base data and its series. Otherwise they keep
            // whatever an earlier Setup put there.
            var ms = Common.Context.FindMagatamaSeries(bd.series);

            // データセット.
            if (bd != null && null != ms)
            {
                Utility.LoadImage(this.iconImg, this.seriesImg, maga);

                // The rarity view is created once and only set up again afterwards, so reusing
                // this item does not add more rarity objects.
                if (this.rareView == null) {
                    // レアリティ表示インスタンスを生成.
                    this.rareView = RarityView.Create(bd.rarity, this.rareTrn);
                } else {
                    this.rareView.Setup(bd.rarity);
                }
                RefreshLv(maga.lv);
            }

            this.goNew.SetActive(is_new);

            SetEquiped(maga.equip);

            // ボタン押下のリスナー登録.
            this.btn.onClick.RemoveAllListeners();
            this.btn.onClick.AddListener(() => {
                this.onClick(maga);                
            });

            // A tap from the LongPressEvent raises onClick if it is set, then plays the button's
            // Pressed trigger so the tap looks like a button press.
            this.evt.onClick.RemoveAllListeners();
            this.evt.onClick.AddListener(() => {
                if (this.onClick != null) {
                    this.onClick (maga);
                }                
                this.btn.animator.SetTrigger("Pressed");
            });

            this.evt.onLongPress.RemoveAllListeners();
            this.evt.onLongPress.AddListener(() => {
                if (this.DisableLongPress == false) {
                    onLongPress(maga);
                }
            });

            SetSelected(is_selected);
            
            anim.SetTrigger("entry");
        }

        public void SetSelected(bool flag)
        {
            // Example: after SetEquiped(true), SetSelected(true) hides the equipped marker, and
            // SetSelected(false) shows it again from equipBak.
            if (flag == true) {
                this.goEquiped.SetActive (false);
            } else {                 
                this.goEquiped.SetActive(this.equipBak);
            }
            this.goSelected.SetActive(flag);
        }

        public bool IsSelected()
        {
            return this.goSelected.activeSelf;
        }

        public void SetEquiped(bool flag)
        {
            this.equipBak = flag;

            this.goEquiped.SetActive(flag);
        }

        public bool IsEquiped()
        {
            // Reads the marker rather than equipBak, so a selected item reports false even when it
            // is equipped.
            return this.goEquiped.activeSelf;
        }

        public void SetNewOff()
        {
            if (this.goNew.activeSelf) {
                this.goNew.SetActive (false);
            }
        }
    }
}
