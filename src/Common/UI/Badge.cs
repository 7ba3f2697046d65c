/*
 * Shows a count on a badge prefab and hides the badge whenever the count is zero or below. Create
 * instantiates it under a parent and applies the first count. Add goes through Setup, so the same
 * show/hide rule holds.
 */
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Sys.UI;

namespace Peltevex.Common.UI
{
    /// <summary>
    /// バッジコントローラー
    /// </summary>
    public class Badge : MonoBehaviour
    {
        [SerializeField] private Text txt;
        
        private int num;

        #region private

        /// <summary>
        /// 数表示
        /// </summary>
        private string DispNum
        {
            get
            {
                // Counts above 99 are capped for display only; for example 150 shows as 99+ while
                // num keeps 150.
                return this.num <= 99 ? this.num.ToString() : "99+";
            }
        }

        #endregion

        #region public

        /// <summary>
        /// バッジ生成
        /// </summary>
        public static Badge Create(int num, Transform trs)
        {
            var self = Manager.Create<Badge>("Prefabs/Common/UI/badge", trs);
            self.Setup(num);
            return self;
        }
        
        /// <summary>
        /// 数設定
        /// </summary>
        /// <param name="num"></param>
        public void Setup(int num)
        {
            this.num = num;

            if (this.num <= 0)
            {
                this.gameObject.SetActive(false);
            }
            else
            {
                this.gameObject.SetActive(true);
                this.txt.text = this.DispNum;
            }
        }

        /// <summary>
        /// 数追加
        /// </summary>
        /// <param name="num"></param>
        public void Add(int num)
        {
            // A negative result is kept. For example, 2 plus -3 stores -1 and hides the badge, and
            // a later Add(2) shows it again at 1.
            this.Setup(this.num + num);
        }
        
        #endregion
    }
}
