/*
 * Builds the result page for a secret dungeon battle. The base item grid is shown together with
 * the devil's portrait and name and the defeat count. Create sets the model and runs Setup, which
 * hides pageRoot. TransEntry then adds the "entry" animation on top of the base item reveal.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using Peltevex.Sys.UI;
using Peltevex.Game;
using Peltevex.Http.Devil;
using Peltevex.Http.Prize;
using Peltevex.Http.Result;

namespace Peltevex.Scenes.Result
{
    public class ItemPageSecretDungeonView : ItemPageView
    {
        public class InitParam
        {
            public int devil_id;
            public int defeated_num;
        }

        [Serializable]
        public class SecretDungeon
        {
            public RawImage img;
            public Text imgName;
            public Text txtDefeatedNum; // 討伐バトル回目
        }

        [SerializeField]
        private Animator anim;
        [SerializeField]
        private SecretDungeon secretDungeon;

        public static ItemPageSecretDungeonView Create(SCPrize[] prizes, SCItemTag[] tags, Model model, ItemPageSecretDungeonView.InitParam param, Transform parent)
        {
            var instance = Manager.Create<ItemPageSecretDungeonView>(
                "Prefabs/Result/item_page_secret_dungeon", parent);
            instance.SetModel(model);
            instance.Setup(prizes, tags, param);
            return instance;
        }

        public override void TransEntry()
        {
            // The base TransEntry arms the item reveal before the page animation starts.
            base.TransEntry();
            anim.SetTrigger("entry");
        }

        private void Setup(SCPrize[] prizes, SCItemTag[] tags, ItemPageSecretDungeonView.InitParam param)
        {
            SetupItems(prizes, tags);

            // デビル情報
            var devail = Common.Context.FindDevil(param.devil_id);
            if (devail != null)
            {
                Common.UI.ImageLoader.Request(secretDungeon.img, Common.Static.GetImageFilePath(
                    Common.Static.Icon.DevilSmall, devail.img));
                secretDungeon.imgName.text = devail.name;
            }

            // x体目
            secretDungeon.txtDefeatedNum.text = param.defeated_num.ToString();

            // The page content stays hidden until it is switched on later through SetActive.
            pageRoot.gameObject.SetActive(false);
        }
    }

}
