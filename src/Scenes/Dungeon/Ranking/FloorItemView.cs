/*
 * One entry in the ranking screen's floor selector. Create loads the prefab under the given parent
 * and fills it from one ranking record. The gatekeeper state chooses the material, HP bar fill and
 * texts: 0 not yet appeared, 1 alive, 2 defeated, 3 ended. The parent view assigns onClick after
 * Create returns, and clicks are forwarded through it. SetCurrentFloor toggles the selection
 * effect.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Peltevex.Scenes.Dungeon.Ranking
{
    /*******************************************
     * 上部のフロア選択一項目
     */
    public class FloorItemView : MonoBehaviour
    {
        /////////////////////////////
        // デリゲート
        /////////////////////////////

        // 選択チェンジ時
        public System.Action onClick;

        /////////////////////////////
        // フィールド
        /////////////////////////////

        [SerializeField]
        Animator anim;              // アニメーションターゲット

        [SerializeField]
        Button btn;                 // ボタン
        [SerializeField]
        RawImage imgGk;             // ゲートキーパーの画像

        [SerializeField]
        Text txtGkName;             // 名前

        [SerializeField]
        Text txtFloorDesc;          // フロア階数

        [SerializeField]
        Text txtStatusDesc;         // 状況

        [SerializeField]
        Text txtHpDesc;             // HP

        [SerializeField]
        Image imgGkHp;              // ゲートキーパーのHP

        [SerializeField]
        Material normMat;           // ゲートキーパーを発見した際のマテリアル
        [SerializeField]
        Material notFoundMat;       // 未発見
        [SerializeField]
        Material greyMat;           // 倒した

        /// <summary>
        /// The alpha is 0xB4 / 255, about 0.71, on black.
        /// </summary>
        [SerializeField]
        Color tintColNotFound = new Color(0, 0, 0, 0xB4 / 255.0f);  // 未発見時のマテリアルカラー

        [SerializeField]
        GameObject choose;          // 選択エフェクト
        /////////////////////////////
        // 関数
        /////////////////////////////

        /**
         * 生成関数
         */
        public static FloorItemView Create(Http.Dungeon.SCGDRanking ranking, Transform root)
        {
            var dlg = Peltevex.Sys.UI.Manager.Create<FloorItemView>("Prefabs/Dungeon/dungeon_ranking_floor_item", root, "dungeon", null, TALVORA.uGUI.Layer.UI, false);
            dlg.Setup(ranking);
            return dlg;
        }

        /**
         * 選択状態変更
         */
        public void SetCurrentFloor(bool flag)
        {
            // The parent view calls this to clear every item and then set the clicked one.
            choose.SetActive(flag);
        }

        /**
         *  初期設定
         */
        private void Setup(Http.Dungeon.SCGDRanking ranking)
        {
            // アイコン押下イベント登録
            btn.onClick.AddListener(OnClick);

            // ゲートキーパーのイラスト
            Http.Devil.SCBD devil = Common.Context.FindDevil(ranking.gk_id);
            // The gatekeeper is looked up by gk_id, and its medium icon path is built from the
            // devil's img field.
            Common.UI.ImageLoader.Request(imgGk, Common.Static.GetImageFilePath(Common.Static.Icon.DevilMedium, devil.img));

            // コンボ対応したイラスト表示
            imgGk.GetComponent<Peltevex.Game.Devil.IllustView>().Setup(devil);

            // Gkの名前
            txtGkName.text = devil.name;

            // バトル状況の表示
            switch (ranking.gk_state)
            {
                // For example, gk_hp 300 with gk_max_hp 1200 gives a fill of 0.25. The floor text
                // is filled with stage_num.
                case 1: // まだ生きている
                    imgGk.material = normMat;
                    txtGkName.text = devil.name;
                    float ratio = (float)ranking.gk_hp / (float)ranking.gk_max_hp;
                    imgGkHp.fillAmount = ratio;
                    txtFloorDesc.text = TALVORA.Text.Manager.GetText("dungeon_ranking_gk_floor", ranking.stage_num.ToString());
                    txtStatusDesc.text = string.Empty;
                    break;
                case 0: // まだ出ていない
                    imgGk.material = notFoundMat;
                    imgGk.material.color = tintColNotFound;
                    txtStatusDesc.text = string.Empty;
                    txtFloorDesc.text = TALVORA.Text.Manager.GetText("dungeon_ranking_gk_floor", ranking.stage_num.ToString());
                    // A gatekeeper that has not appeared shows a full bar.
                    imgGkHp.fillAmount = 1;
                    break;
                // States 2 and 3 differ only in the status text. Both show the grey material, an
                // empty bar and no floor text.
                case 2: // やられた
                    imgGk.material = greyMat;
                    txtGkName.text = devil.name;
                    imgGkHp.fillAmount = 0;
                    txtFloorDesc.text = string.Empty;
                    txtStatusDesc.text = TALVORA.Text.Manager.GetText("dungeon_ranking_gk_dead");
                    break;
                case 3: // マラソンダンジョンは、規定フロアまで行くと見つけられなくなるので、終了表示にする
                    imgGk.material = greyMat;
                    txtGkName.text = devil.name;
                    imgGkHp.fillAmount = 0;
                    txtFloorDesc.text = string.Empty;
                    txtStatusDesc.text = TALVORA.Text.Manager.GetText("dungeon_ranking_gk_end");
                    break;
                // For an unknown state, only the name (set above) and the HP caption below change.
                // Material, bar and the other texts keep their prefab values.
                default:
                    break;
            }

            txtHpDesc.text = TALVORA.Text.Manager.GetText("dungeon_ranking_hp_txt");

            // アニメーション開始
            anim.SetTrigger("entry");
        }

        /**
         * ボタン押下時に呼ばれる
         */
        private void OnClick()
        {
            // Does nothing if the parent never assigned a handler.
            if (onClick != null)
            {
                onClick();
            }
        }
    }
}
