/*
 * Renders one summoner skill row in the party info list and reports taps on it. Create
 * instantiates the row prefab under a given parent and fills it from the skill id. The row's icon
 * and tint are picked from the skill's icon type. The click callback is read when the button is
 * pressed, so an owner can assign it after Create returns.
 */
namespace Peltevex.Scenes.BattlePartyInfo
{
    using UnityEngine;
    using UnityEngine.UI;
    using TALVORA.uGUI;
    using Sys.UI;
    using UiEffect;
    using Peltevex.Common;
    using Peltevex.Http.DevilSkill;
    using Peltevex.Http.SummonerSkill;

    public class SkillView : MonoBehaviour
    {
        public System.Action<Peltevex.Http.DevilSkill.SCBD> onClickDevil = null;
        public System.Action<Peltevex.Http.SummonerSkill.SCBD> onClickSummoner = null;

        /// <summary>
        /// アイテムボタン.
        /// </summary>
        [SerializeField]
        private Button btn = null;

        /// <summary>
        /// タイトル
        /// </summary>
        [SerializeField]
        private Text txt = null;

        /// <summary>
        /// 説明文
        /// </summary>
        [SerializeField]
        private TextHyphenation txt_desc = null;

        [SerializeField]
        private Image imgSummoner;
        [SerializeField]
        private Image imgBackup;
        [SerializeField]
        private Image imgAwaken;

        /// <summary>
        /// 通常のスキルの色の設定コンポーネント
        /// </summary>
        [SerializeField]
        private BlendColor baseColor;

        public static SkillView Create(
            int skill,
            Transform root)
        {
            var item = Peltevex.Sys.UI.Manager.Create<SkillView>(
                "Prefabs/BattleParty/Info/info_skill_item",
                root);

            item.Setup(skill);

            return item;
        }

        private void Setup(int skill)
        {
            // A skill id with no match leaves the row with its prefab text and no click listener.
            var _sbd = Peltevex.Common.Context.FindSummonerSkill(skill);
            if (_sbd == null)
            {
                return;
            }

            // The lambda captures the found skill and reads onClickSummoner at tap time, so a tap
            // does nothing while the callback is null.
            this.btn.onClick.AddListener(() =>
            {
                if (this.onClickSummoner != null)
                {
                    this.onClickSummoner(_sbd);
                }
            });

            this.txt.text = _sbd.name;
            this.txt_desc.Text = _sbd.desc;
            // Icon type selects one icon: 0 shows the summoner icon, 1 shows the awakening icon
            // plus the base tint, and 2 shows the backup icon; any other value hides all three and
            // leaves the tint off.
            var flg = _sbd.icon_type == 1;

            // 通常化のスキルはサモンアイコンをバックアップアイコンに差し替え
            if (this.imgBackup != null)
            {
                this.imgBackup.gameObject.SetActive(_sbd.icon_type == 2 ? true : false);
            }

            // サモンアイコンの表示非表示を設定
            if (this.imgSummoner != null)
            {
                this.imgSummoner.gameObject.SetActive(_sbd.icon_type == 0 ? true : false);
            }

            // 覚醒用アイコンがある場合は設定する
            if (this.imgAwaken != null)
            {
                this.imgAwaken.gameObject.SetActive(_sbd.icon_type == 1 ? true : false);
            }

            // baseColorがある場合のみ色変更を設定する
            if (this.baseColor != null)
            {
                this.baseColor.enabled = flg;
            }
        }
    }
}
