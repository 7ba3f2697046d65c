/*
 * Builds a row of prize items. ItemLineView creates one ItemView per prize in array order under
 * its own parent, and each ItemView hands its prize to a prize control that draws it under the
 * item's root. No click handling is wired here.
 */
using UnityEngine;
using Peltevex.Game.Prize;
using Peltevex.Http.Prize;
using Peltevex.Sys.UI;

namespace Peltevex.Scenes.DungeonSelect.Info
{
    /// <summary>
    /// 祝福/ジュエルアイテム
    /// </summary>
    public class ItemLineView : MonoBehaviour
    {
        /// <summary>
        /// アイテム本体の親
        /// </summary>
        [SerializeField]
        private Transform trsItemRoot;

        /// <summary>
        /// 生成
        /// </summary>
        public static ItemLineView Create(SCPrize[] prizes, Transform root)
        {
            ItemLineView view = Manager.Create<ItemLineView>(
                "Prefabs/DungeonSelect/Info/dungeon_select_info_awaken_line",
                root);
            view.Setup(prizes);
            return view;
        }

        /// <summary>
        /// 生成
        /// </summary>
        private void Setup(SCPrize[] prizes)
        {
            // The prizes array must not be null; an empty array gives an empty row.
            for (int ii = 0; ii < prizes.Length; ++ii)
            {
                // The returned item isn't kept; it lives on only as a child of trsItemRoot.
                var item = ItemView.Create(prizes[ii], trsItemRoot);
            }
        }
    }

    /// <summary>
    /// アイテム１つ
    /// </summary>
    public class ItemView : MonoBehaviour
    {
        /// <summary>
        /// アイテム本体の親
        /// </summary>
        [SerializeField]
        private Transform trsItemRoot;

        /// <summary>
        /// 生成
        /// </summary>
        public static ItemView Create(SCPrize prize, Transform root)
        {
            ItemView view = Manager.Create<ItemView>(
                "Prefabs/DungeonSelect/Info/dungeon_select_info_awaken_item",
                root);
            view.Setup(prize);
            return view;
        }

        /// <summary>
        /// 生成
        /// </summary>
        private void Setup(SCPrize prize)
        {
            // The control is not stored; only what it builds under trsItemRoot remains.
            Game.Prize.Control control = new Game.Prize.Control(prize, trsItemRoot, string.Empty);
        }
    }
}
