/*
 * Shows a rarity as a row of images: Setup hides every image, then enables the first rarity of
 * them and stores the value that Rarity returns.
 */
using UnityEngine;
using UnityEngine.UI;
using TALVORA;
using TALVORA.uGUI;
using Peltevex.Sys.UI;
using Manager = Peltevex.Sys.UI.Manager;

namespace Peltevex.Game.Magatama
{
    /// <summary>
    /// レアリティのビュー
    /// </summary>
    public class RarityView : MonoBehaviour
    {
        /// <summary>イメージのオブジェクト</summary>
        [SerializeField] private UnityEngine.UI.Image[] imgs;

        /// <summary>レアリティ</summary>
        private int rarity = 0;

        /// <summary>
        /// 生成する
        /// </summary>
        /// <param name="rarity">レアリティ</param>
        /// <param name="root">親となるオブジェクトの位置情報</param>
        /// <returns>アイテムのビュー</returns>
        public static RarityView Create(int rarity, Transform root)
        {
            var view = Manager.Create<RarityView>("Prefabs/Magatama/magatama_rarity", root);
            view.Setup(rarity);
            return view;
        }

        /// <summary>
        /// レアリティにセットアップ
        /// </summary>
        /// <param name="rarity">レアリティ</param>
        public void Setup(int rarity)
        {
            // All images are switched off first so lowering the rarity hides the extra ones.
            for (int i = 0; i < this.imgs.Length; i++)
            {
                this.imgs[i].enabled = false;
            }
            // Example: rarity 3 with five images enables indices 0 to 2 and leaves 3 and 4 off;
            // rarity 0 or below enables none, and rarity must not exceed imgs.Length.
            for (int i = 0; i < rarity; i++)
            {
                this.imgs[i].enabled = true;
            }
            this.rarity = rarity;
        }

        /// <summary>レアリティ</summary>
        public int Rarity
        {
            get
            {
                return this.rarity;
            }
        }
    }
}
