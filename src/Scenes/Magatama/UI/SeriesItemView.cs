/*
 * Shows one magatama series tile: its name, a background tinted in the series colour, an optional
 * owned count, a new marker and a face-down state. Create instantiates the prefab and runs Setup
 * once. A tap raises onClick with the series id.
 */
namespace Peltevex.Scenes.Magatama.UI
{
    using System;
    using UI;
    using UnityEngine;
    using UnityEngine.UI;
    using TALVORA.Text;

    /// <summary>
    /// マガタマのシリーズ描画.
    /// </summary>
    public class SeriesItemView : MonoBehaviour
    {
        // コールバックの型.
        public Action<int> onClick;
        
        // private members.
        [SerializeField] private Animator anim = null;
        [SerializeField] private Button btn = null;
        [SerializeField] private Image iconImg = null;
        [SerializeField] private Image backImg = null;
        [SerializeField] private Text itemName = null;
        [SerializeField] private GameObject goNew = null;
        [SerializeField] private Text txtNum = null;
        [SerializeField] private GameObject goBack = null;

        // series ID
        private int id_ = 0;

        public int Id
        {
            get
            {
                return this.id_;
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
        public static SeriesItemView Create(Http.Magatama.SCBDMagatamaSeries info, int num, Transform parent)
        {
            var view = Sys.UI.Manager.Create<SeriesItemView>("Prefabs/Magatama/series_item", parent, "magatama", null, TALVORA.uGUI.Layer.UI, false);

            view.Setup(info, num);

            return view;
        }

        /// <summary>
        /// Viewのセットアップ.
        /// </summary>
        /// <param name="maga">対象のマガタマのシリーズ.</param>
        private void Setup(Http.Magatama.SCBDMagatamaSeries maga, int num)
        {
            this.id_ = maga.id;
            this.itemName.text = maga.name;

            // The colour comes from the series' integer value, but alpha is kept from the
            // background's current colour, so the prefab's transparency stays.
            var color = Common.Static.IntToColor(maga.color);
            color.a = backImg.color.a;
            this.backImg.color = color;

            // The listener is added without clearing old ones, which works because Setup runs only
            // from Create.
            this.btn.onClick.AddListener(() => {
                onClick(maga.id);
            });

            // A negative num leaves the count text as the prefab has it.
            if(0 <= num)
            {
                txtNum.text = num.ToString();
            }

            anim.SetTrigger("entry");
        }

        public void SetNew(bool flag)
        {
            this.goNew.SetActive(flag);
        }

        /// <summary>
        /// 裏の絵にするかセット.
        /// </summary>
        /// <param name="flag">true = 裏にする.</param>
        public void SetBack(bool flag)
        {
            // true hides the icon, background and name and shows goBack; false does the reverse.
            // txtNum and goNew are not touched.
            this.iconImg.gameObject.SetActive(!flag);
            this.backImg.gameObject.SetActive(!flag);
            this.itemName.gameObject.SetActive(!flag);
            this.goBack.SetActive(flag);
        }
    }
}
