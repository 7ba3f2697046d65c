/*
 * Shows the quest name and the current wave count in two text fields, taking all wording from
 * Manager.GetText except the plain area name. Setup hides the view at start, and Show and Hide
 * toggle it through SetActive; SetQuest and SetWave only write text and never change visibility.
 */
namespace Peltevex.Scenes.Battle.UI
{
    using TALVORA.Text;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// クエスト・ウエーブ情報表示.
    /// </summary>
    public class WaveInfoView : Base<WaveInfoView>
    {
        /// <summary>
        /// クエスト名.
        /// </summary>
        [SerializeField]
        private Text txtQuest_;

        /// <summary>
        /// ウエーブ情報.
        /// </summary>
        [SerializeField]
        private Text txtWave_;

        /// <summary>
        /// 生成Prefab名前.
        /// </summary>
        /// <returns>Prefab名前を返す.</returns>
        public static string PrefabName()
        {
            return "battle_wave";
        }

        /// <summary>
        /// 準備処理.
        /// </summary>
        protected override void Setup()
        {
            // 初期化時は非表示にしておく
            this.Hide();
        }

        /// <summary>
        /// Show処理.
        /// </summary>
        public void Show()
        {
            this.SetActive(true);
        }

        /// <summary>
        /// Hide処理.
        /// </summary>
        public void Hide()
        {
            this.SetActive(false);
        }

        /// <summary>
        /// クエスト名.
        /// </summary>
        /// <param name="model">モデル.</param>
        public void SetQuest(Model model)
        {
            var txt = string.Empty;
            // The checks run in order, so a model flagged as both a gate dungeon and PVP gets the
            // gate dungeon label, joined to the floor text by a full-width space.
            if (model.IsGateDungeon == true)
            {
                txt = Manager.GetText("map_gate_dungeon") + "　" + Manager.GetText("battle_result_floor", model.DungeonFloor);
            }
            else if (model.IsPVP == true)
            {
                txt = Manager.GetText("battle_wave_info_quest_pvp");
            }
            else
            {
                txt = model.AreaName;
            }
            this.txtQuest_.text = txt;
        }

        /// <summary>
        /// ウエーブ情報.
        /// </summary>
        /// <param name="current">現在のウェーブ数.</param>
        /// <param name="max">最大ウェーブ数.</param>
        public void SetWave(int current, int max)
        {
            // Both numbers are raised to at least 1 before formatting, so SetWave(0, 3) passes 1
            // and 3, and SetWave(0, 0) passes 1 and 1.
            this.txtWave_.text = Manager.GetText("battle_wave_info", Mathf.Max(current, 1), Mathf.Max(max, 1));
        }
    }
}
