// Result.cs

using UnityEngine;

namespace Peltevex.Scenes.SpecialOffer {
    /// <summary>
    /// Carried back to the previous scene when Scene goes back.
    /// </summary>
    public class Result
    {
        #region Field

        /// <summary>
        /// 購入結果
        /// </summary>
        public bool isBuy;

        #endregion
    }

}
