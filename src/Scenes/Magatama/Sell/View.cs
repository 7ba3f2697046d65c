/*
 * Builds the sell confirmation screen. Create loads the prefab in the magatama_sell group, and
 * Setup fills in the count or a per-key breakdown, the bonus-adjusted price and a talking
 * character, then plays the entry animation. The Yes and back buttons forward to onOk and
 * onClosed, which Control binds. Hide and Show toggle both the canvas and the character view, and
 * End and Restart call them.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;
using TALVORA.Text;
using Peltevex.Http.Magatama;
using Peltevex.Common.UI;
using System.Collections.Generic;

namespace Peltevex.Scenes.Magatama.Sell {
    public class View : Utility.MVC.View {
        [SerializeField]
        Animator anim;

        [SerializeField]
        Button btnYes;

        [SerializeField]
        TextWithRawImage txtNum;

        [SerializeField]
        TextWithRawImage txtValue;

        [SerializeField]
        Text sell_multi;

        [SerializeField]
        Transform charaRoot;
        Game.Facility.CharaView charaView;

        [SerializeField]
        Text charaTxt;

        public Action onClosed;
        public Action onOk;
        public Action<SCMagatama> onLongPressMaga;

        [SerializeField]
        Canvas canvas;

        [SerializeField]
        GameObject goNumRoot;
        [SerializeField]
        GameObject goNumRarityRoot;
        [SerializeField]
        Text txtRarityValue;

        #region Create
        static public View Create(SCMagatama[] magatama, int price, int sell_bonus_rate, SortedDictionary<int, int> rarityDict) {
            // 生成
            View view = Sys.UI.Manager.Create<View>(
                "Prefabs/Magatama/Sell/magatama_sell", null,
                "magatama_sell", null, TALVORA.uGUI.Layer.UI, true);

            // セットアップ            
            view.Setup(magatama, price, sell_bonus_rate, rarityDict);

            return view;
        }
        #endregion Create

        public override void Hide() {
            if (null != charaView)
                charaView.Hide();
            canvas.enabled = false;
        }

        public override void Show() {
            if (null != charaView)
                charaView.Show();
            canvas.enabled = true;
        }

        public void End() {
            Hide();    // disable all
        }

        public void Restart() {
            Show();
        }
        private void Setup(SCMagatama[] magatamas, int price, int sell_bonus_rate, SortedDictionary<int, int> rarityDict) {
            btnYes.onClick.AddListener(() => {
                OnClickYes();
            });

            var btnClose = ButtonBack.Create(transform);
            btnClose.onClick = () => {
                OnClosed();
            };

            Common.UI.InfoView.Create(TALVORA.Text.Manager.GetText("magatama_sell_msg"), "magatama_sell");
            Game.PlayerInfo.ResourceView.CreateSingle(Game.PlayerInfo.ResourceType.Gold, canvas.transform, TALVORA.uGUI.Layer.Overlay);

            // When exactly one magatama is passed and Common.Context.FindMagatama does not find
            // its id, Setup returns here, before the count, price, animation and character are
            // set.
            if (1 == magatamas.Length) {
                var magatama = magatamas[0];
                var t = Common.Context.FindMagatama(magatama.id);
                if (null == t) {
                    return;
                }
                sell_multi.gameObject.SetActive(false);
            } else {
                sell_multi.gameObject.SetActive(true);
            }
            // The multi-sell label is shown whichever branch ran above.
            sell_multi.gameObject.SetActive(true);
            sell_multi.text = TALVORA.Text.Manager.GetText("magatama_sell_num", magatamas.Length.ToString());

            // A non-null rarityDict shows one line per key instead of the plain count;
            // SortedDictionary gives keys in ascending order, so {1:2, 3:1} yields the line for
            // key 1, then for key 3.
            if (null != rarityDict)
            {
                goNumRoot.SetActive(false);
                goNumRarityRoot.SetActive(true);

                string strRarityInfo = null;
                foreach (int key in rarityDict.Keys) {
                    // strRarityInfo starts null, so a newline is only added between entries; an
                    // empty dictionary leaves the text null.
                    if (null != strRarityInfo)
                        strRarityInfo += "\n";

                    strRarityInfo += TALVORA.Text.Manager.GetText("magatama_bundlesale_confirm_rarity", key, rarityDict[key]);
                }
                txtRarityValue.text = strRarityInfo;
            }
            else
            {
                goNumRoot.SetActive(true);
                goNumRarityRoot.SetActive(false);

                txtNum.text = magatamas.Length.ToString();
            }

            var icon = "";
            // The value text starts with the localized icon tag for item 100, followed by the
            // number.
            Common.Context.ItemToLocalizeIconTag(100, out icon);
            // Applies the bonus percent and truncates: price 999 with rate 5 gives 999 * 1.05 =
            // 1048.95, shown as 1048; rate 0 leaves the price unchanged.
            int weight = (int)(price 
                * ((100 + sell_bonus_rate) / 100f)
            );
            icon += weight.ToString();
            TextManager.SetTextRaw(txtValue, icon);

            // UIセットアップ
            anim.SetTrigger("entry");

            var data = Game.Facility.Serif.GetBuildupConfirm(Game.Facility.Serif.BuildupConfirm.MagatamaSell);
            charaTxt.text = data.text;
            // The character is only created when charaRoot is assigned, which is why Hide and Show
            // check charaView for null.
            if (null != charaRoot) {
                charaView = Game.Facility.CharaView.Create(
                    charaRoot,
                    TALVORA.Text.Manager.GetText("buildup_chara_name"),
                    Scenes.Buildup.Model.CharacterName,
                    "idle",
                    data.voice,
                    data.text,
                    Game.Facility.CharaView.Type.Left, false);
            }
        }

        private void OnClosed() {
            if (null != onClosed)
                onClosed();
        }

        private void OnClickYes() {
            if (null != onOk)
                onOk();
        }

        private void OnClickMagatama(SCMagatama magatama) {
        }

        /// <summary>
        /// Forwards a long press to onLongPressMaga when it is bound.
        /// </summary>
        private void OnLongPressMagatama(SCMagatama magatama) {
            if (null != onLongPressMaga)
                onLongPressMaga(magatama);
        }
    }
}
