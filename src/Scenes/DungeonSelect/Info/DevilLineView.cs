/*
 * Builds a row of devil icons for the dungeon info panel. DevilLineView creates a DevilView for
 * each id in array order and forwards each icon's click to its own onClickDevil. Each DevilView
 * looks up the devil's base data, builds an SCDevil from it and shows a small icon whose tap and
 * long press both report that devil. An id without base data gives an item with no icon.
 */
using TALVORA.Common;
using System;
using UnityEngine;
using Peltevex.Game.Devil;
using Peltevex.Game.QuestList;
using Peltevex.Http.Devil;
using Peltevex.Sys.UI;

namespace Peltevex.Scenes.DungeonSelect.Info
{
    /// <summary>
    /// 魔神１行
    /// </summary>
    public class DevilLineView : MonoBehaviour
    {
        /// <summary>
        /// クリックデリゲート
        /// </summary>
        public Action<SCDevil> onClickDevil;

        /// <summary>
        /// 魔神の親
        /// </summary>
        [SerializeField]
        private Transform trsDevilRoot;

        /// <summary>
        /// 生成
        /// </summary>
        public static DevilLineView Create(int[] devil_id, Transform root)
        {
            DevilLineView view = Manager.Create<DevilLineView>(
                "Prefabs/DungeonSelect/Info/dungeon_select_info_devil_line",
                root);
            view.Setup(devil_id);
            return view;
        }

        /// <summary>
        /// 生成
        /// </summary>
        private void Setup(int[] ids)
        {
            foreach (int id in ids)
            {
                var item = DevilView.Create(id, trsDevilRoot);
                // The forwarding handler reads onClickDevil when the click happens, so a handler
                // assigned after Create still receives clicks.
                item.onClickDevil = (SCDevil devil) =>
                {
                    if (onClickDevil != null)
                    {
                        onClickDevil(devil);
                    }
                };
            }
        }
    }

    /// <summary>
    /// 魔神
    /// </summary>
    public class DevilView : MonoBehaviour
    {
        /// <summary>
        /// クリックデリゲート
        /// </summary>
        public Action<SCDevil> onClickDevil;

        /// <summary>
        /// 魔神の親
        /// </summary>
        [SerializeField]
        private Transform trsDevilRoot;

        /// <summary>
        /// 生成
        /// </summary>
        public static DevilView Create(int devil_id, Transform root)
        {
            DevilView view = Manager.Create<DevilView>(
                "Prefabs/DungeonSelect/Info/dungeon_select_info_devil_item",
                root);
            view.Setup(devil_id);
            return view;
        }

        /// <summary>
        /// 生成
        /// </summary>
        private void Setup(int devil_id)
        {
            // An unknown id stops here, leaving the item view that Create already spawned in
            // place, but without an icon.
            SCBD bd = Common.Context.FindDevil(devil_id);
            if (bd == null)
            {
                return;
            }

            // Each item builds its own SCDevil from the base data, and that object is what clicks
            // report.
            SCDevil dev = new SCDevil();
            dev.createFrom(bd);

            Game.Devil.IconSView devil = Game.Devil.IconSView.Create(dev, trsDevilRoot);
            devil.onClick = OnClick;
            devil.onLongPress = OnClick;
        }

        /// <summary>
        /// クリック
        /// </summary>
        private void OnClick(SCDevil devil)
        {
            if (onClickDevil != null)
            {
                onClickDevil(devil);
            }
        }
    }
}
