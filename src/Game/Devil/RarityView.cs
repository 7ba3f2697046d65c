/*
 * Shows a rarity as a row of icons. Setup hides every image, then shows the first rarity images
 * with the awakened or normal sprite at native size, and records the count for the Rarity
 * property.
 */
using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;
using Peltevex.Sys.UI;
using Manager = Peltevex.Sys.UI.Manager;
using Peltevex.Http.Devil;

namespace Peltevex.Game.Devil
{
    public class RarityView : MonoBehaviour
    {
        #region Fields
        [SerializeField]
        private Image[] imgs;
        [SerializeField]
        private Sprite sprNormal;
        [SerializeField]
        private Sprite sprAwaken;
        private int rarity_;
        #endregion

        #region Properties
        public int Rarity
        {
            get{ return this.rarity_; }
        }
        #endregion


        #region Public
        public static RarityView Create(int rarity, bool isAwaken, Transform root)
        {
            var view = Manager.Create<RarityView>("Prefabs/Devil/devil_rarity", root);
            view.Setup(rarity, isAwaken);
            return view;
        }


        public void Setup(int rarity, bool isAwaken)
        {
            for(int i = 0; i < this.imgs.Length; i++)
            {
                this.imgs[i].enabled = false;
            }

            // rarity must not exceed imgs.Length, or indexing throws; zero or a negative value
            // shows nothing. Rarity 3 with five images shows images 0 to 2.
            for (int i = 0; i < rarity; i++)
            {
                if (isAwaken)
                {
                    this.imgs[i].sprite = this.sprAwaken;
                }
                else
                {
                    this.imgs[i].sprite = this.sprNormal;
                }
                this.imgs[i].SetNativeSize();
                this.imgs[i].enabled = true;
            }
            this.rarity_ = rarity;
        }

        #endregion
    }
}
