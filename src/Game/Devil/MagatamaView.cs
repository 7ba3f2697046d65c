using System;
using UnityEngine;
using Peltevex.Http.Magatama;

namespace Peltevex.Game.Devil
{
    /// <summary>
    /// 悪魔が装備している勾玉を部位ごとに並べる. 勾玉がnullなら全て空枠.
    /// </summary>
    public class MagatamaView : MonoBehaviour
    {
        // 頭, 右腕, 左腕, 胴, 脚の順
        [SerializeField] private MagatamaItemView[] items;

        public static MagatamaView Create(SCMagatama[] mgtms, Transform root, Action<SCMagatama> onClick)
        {
            var view = Peltevex.Sys.UI.Manager.Create<MagatamaView>("Prefabs/Devil/devil_magatama", root);
            view.Setup(mgtms, onClick);
            return view;
        }

        /// <param name="onClick">装備中の勾玉のタップと長押し. nullなら反応しない</param>
        public void Setup(SCMagatama[] mgtms, Action<SCMagatama> onClick)
        {
            for (int i = 0; i < items.Length; i++)
            {
                int part = i + 1;
                // The first magatama of each part is shown, as on the devil's magatama tab.
                SCMagatama mgtm = (mgtms != null) ? Array.Find(mgtms, t => t.part == part) : null;
                items[i].Setup(mgtm, part);
                items[i].IsEmpty = (mgtm == null);
                items[i].onClick = items[i].onLongPress = (mgtm != null) ? onClick : null;
            }
        }
    }
}
