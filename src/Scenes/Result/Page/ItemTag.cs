/*
 * Builds the tag badge shown on a result item slot. Setup activates only the child that matches
 * dispType, either the item style or the devil style, so None hides both. It writes the text into
 * that child's label. It then looks up the gradient colors for the id in colorTable and applies
 * them to the matching GradientColor.
 */
using UnityEngine;
using UnityEngine.UI;
using UiEffect;

using Peltevex.Sys.UI;
using System;

namespace Peltevex.Scenes.Result.Page
{
    public class ItemTag : MonoBehaviour
    {
        public enum IDType
        {
            None,

            TalkDevil,
            RareDevil,
            MoonAge,

            EventDrop,  // イベントドロップ限定の銀星(シルバースター)、金星(ゴールドスター)、脳魔貨(ノーマゴールド)、婆娑羅セット(ガイアストーン)にかかるエフェクト用
            EventMag,   // イベントドロップ限定の魔石にかかるエフェクト用
            EventPvpCoin,  // 崩神の断片(PvPコイン)
            RewardEvent,

            Dummy8,///ダミー（元々記載が無いため表示されない状態）　　　　※ここの3つを使用する場合は表示しない

            Dummy9,///ダミー（元々記載が無いため表示されない状態）
            Dummy10,///ダミー（元々記載が無いため表示されない状態）

            Max,
        }

        public enum DispType
        {
            None,
            Item,
            Devil,
        }

        [Serializable]
        public class ColorTable
        {
            public IDType idType;
            public Color top;
            public Color bottom;
        }

        [SerializeField]
        private Transform trsItemTag;
        [SerializeField]
        private Text textItemTag;
        [SerializeField]
        private GradientColor colorItem;
        [SerializeField]
        private Transform trsDevilTag;
        [SerializeField]
        private Text textDevilTag;
        [SerializeField]
        private GradientColor colorDevil;

        [SerializeField]
        private ColorTable[] colorTable;

        public static ItemTag Create(string text, IDType id, DispType dispType, Transform parent,string group)
        {
            var instance = Manager.Create<ItemTag>(
                "Prefabs/Result/result_row_item_tag", parent, group);
            instance.Setup(text, id, dispType);
            return instance;
        }

        private void Setup(string text, IDType id, DispType dispType)
        {
            // Both children are set every time, so exactly one of them is shown for Item or Devil,
            // and neither for None.
            trsItemTag.gameObject.SetActive(dispType == DispType.Item);
            trsDevilTag.gameObject.SetActive(dispType == DispType.Devil);
            if (dispType == DispType.Item)
            {
                textItemTag.text = text;
            }
            else if (dispType == DispType.Devil)
            {
                textDevilTag.text = text;
            }

            // The first colorTable entry with this id wins. Without a match, the prefab's own
            // gradient stays in place.
            var match = Array.Find(colorTable, (ColorTable T) =>
            {
                return T.idType == id;
            });
            if (match != null)
            {
                if (dispType == DispType.Item)
                {
                    colorItem.colorTop = match.top;
                    colorItem.colorBottom = match.bottom;
                }
                else if (dispType == DispType.Devil)
                {
                    colorDevil.colorTop = match.top;
                    colorDevil.colorBottom = match.bottom;
                }
            }
        }
    }
}
