/*
 * Builds one row of the dungeon ranking list. Create instantiates the row prefab under the given
 * root and calls Setup right away. Setup requests the summoner bust-up image, then fills either
 * the first-place layout or the layout for every other rank, and finally sets the damage label and
 * value.
 */
using Peltevex.Common;
using Peltevex.Sys.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Peltevex.Scenes.Dungeon.Ranking
{
    public class UserItemView : MonoBehaviour
    {
        /// <summary>
        /// 生成済みのVIEWを作成する
        /// </summary>
        public static UserItemView Create(InitParam param, Transform root)
        {
            var view = Manager.Create<UserItemView>("Prefabs/Dungeon/dungeon_ranking_user_item", root, "dungeon_ranking", null, TALVORA.uGUI.Layer.UI, false);
            view.Setup( param );
            return view;
        }

        [SerializeField]
        private RawImage imgSmn;

        [SerializeField]
        private GameObject goTop;
        [SerializeField]
        private GameObject goOther;

        [SerializeField]
        private Text txtTopName;
        [SerializeField]
        private Text txtOtherName;

        [SerializeField]
        private Text txtMyRankTop;
        [SerializeField]
        private Text txtRankTop;
        [SerializeField]
        private Text txtRankOther;

        [SerializeField]
        private Text txtDamageDesc;
        [SerializeField]
        private Text txtDamageNum;

        /// <summary>
        /// Data for one row; isMyRank only changes which first-place label is filled.
        /// </summary>
        public class InitParam
        {
            public int smnId;
            public int rank;
            public string name;
            public long damage;
            public bool isMyRank;

        }

        private void Setup(InitParam param)
        {
            // The summoner found by smnId supplies the img value that selects the bust-up icon
            // path handed to ImageLoader.
            var summoner = Context.FindSummoner(param.smnId);
            Common.UI.ImageLoader.Request(imgSmn, Static.GetImageFilePath(Static.Icon.SummonerBustup, summoner.img), null);

            // Only one of goTop and goOther is shown. For rank 1, only one of txtMyRankTop and
            // txtRankTop gets text; the other keeps whatever the prefab holds.
            if(param.rank == 1)
            {
                goTop.SetActive(true);
                goOther.SetActive(false);

                txtTopName.text = param.name;

                if (param.isMyRank)
                {
                    txtMyRankTop.text = TALVORA.Text.Manager.GetText("dungeon_ranking_my_rank_top");
                }
                else
                {
                    txtRankTop.text = TALVORA.Text.Manager.GetText("dungeon_ranking_rank_top");
                }
            }
            else
            {
                goTop.SetActive(false);
                goOther.SetActive(true);

                txtOtherName.text = param.name;

                // Ranks above 1000 show the out-of-range text instead of a number. For example,
                // rank 1001 shows dungeon_ranking_rank_out, while rank 1000 formats 1000 into
                // dungeon_ranking_rank_num.
                if (1000 < param.rank)
                {
                    txtRankOther.text = TALVORA.Text.Manager.GetText("dungeon_ranking_rank_out");
                }
                else
                {
                    txtRankOther.text = TALVORA.Text.Manager.GetText("dungeon_ranking_rank_num", param.rank);
                }
            }

            txtDamageDesc.text = TALVORA.Text.Manager.GetText("dungeon_ranking_damage");
            // The damage is printed with plain long.ToString(), so 1234567 appears as 1234567 with
            // no separators.
            txtDamageNum.text = param.damage.ToString();
        }
    }
}
