/*
 * Plays a one-shot warning banner for a rare, boss or social battle wave. Create loads the prefab
 * chosen by the Type, and Setup stores the type, fills the title from localized text and applies
 * the light mode data. Play activates the object and gives BattleCommon.WaitActionWithParam
 * playWaitTime_ and an action that plays the entry sound and starts OnEntry. OnEntry sets the
 * entry trigger and destroys the object once BattleCommon.WaitForAnimation returns, so each
 * instance plays only once.
 */
namespace Peltevex.Scenes.Battle.UI
{
    using System.Collections;
    using TALVORA.Common;
    using TALVORA.Text;
    using UnityEngine;
    using UnityEngine.UI;
    using Peltevex.Sound;

    /// <summary>
    /// ウエーブ移動演出.
    /// </summary>
    public class WaveMoveView : MonoBehaviour
    {
        /// <summary>
        /// 演出タイプ.
        /// </summary>
        public enum Type
        {
            /// <summary>
            /// 演出有希少エネミー注意！
            /// </summary>
            Rare,

            /// <summary>
            /// 演出ボス注意！
            /// </summary>
            Boss,

            /// <summary>
            /// ソーシャルバトル注意！
            /// </summary>
            Social,
        }

        /// <summary>
        /// エントリーアニメ名.
        /// </summary>
        public const string AnimEntry = "entry";

        /// <summary>
        /// タイトルテキスト.
        /// </summary>
        [SerializeField]
        private Text titleTxt_;

        /// <summary>
        /// アニメーター.
        /// </summary>
        [SerializeField]
        private Animator animator_;

        /// <summary>
        /// ライトモード対応.
        /// </summary>
        [SerializeField]
        private LightMode.Data lightMode_;

        /// <summary>
        /// 演出までの待ち時間.
        /// </summary>
        [SerializeField]
        private float playWaitTime_ = 0.2f;

        /// <summary>
        /// 演出タイプ.
        /// </summary>
        private Type type_;

        /// <summary>
        /// かたちごとのプレハブ名.
        /// </summary>
        private static readonly string[] PrefabName = new string[]
        {
            "battle_wave_move_rare",
            "battle_wave_move_boss",
            "battle_wave_move_social_battle",
        };

        /// <summary>
        /// タイトル名.
        /// </summary>
        private static readonly string[] TitleTxt = new string[]
        {
            "battle_wave_move_rare",
            "battle_wave_move_boss",
            "battle_wave_social_battle",
        };

        /// <summary>
        /// かたちごとのSE.
        /// </summary>
        private static readonly SE_SYS_CMN[] EntrySE = new SE_SYS_CMN[]
        {
            SE_SYS_CMN.BTL_RARE_DVL_APR,
            SE_SYS_CMN.BTL_BOSS_DVL_APR,
            SE_SYS_CMN.BTL_BOSS_DVL_APR,
        };

        /// <summary>
        /// 生成.
        /// </summary>
        /// <param name="type">タイプ.</param>
        /// <param name="root">親Transform.</param>
        /// <returns>ウエーブ移動演出を返す.</returns>
        public static WaveMoveView Create(Type type, Transform root)
        {
            // PrefabName, TitleTxt and EntrySE are all indexed by (int)type, so each must keep
            // three entries in the order Rare, Boss, Social; a new Type value needs an entry in
            // all three, or the lookup throws IndexOutOfRangeException.
            var view = Peltevex.Sys.UI.Manager.Create<WaveMoveView>(ResourcePath.createUI(PrefabName[(int)type]), root, "battle", null, TALVORA.uGUI.Layer.UI, false);
            // Setup runs right after creation so type_ is set before Play; without it type_ keeps
            // its default value, Rare.
            view.Setup(type);

            return view;
        }

        /// <summary>
        /// 初期設定.
        /// </summary>
        /// <param name="type">タイプ.</param>
        public void Setup(Type type)
        {
            this.type_ = type;
            this.titleTxt_.text = Manager.GetText(TitleTxt[(int)this.type_]);

            // ライトモード
            this.lightMode_.Process();
        }

        /// <summary>
        /// 再生.
        /// </summary>
        public void Play()
        {
            this.gameObject.SetActive(true);

            // playWaitTime_ defaults to 0.2 and can be set per prefab; the sound and the entry
            // animation both start inside the same action, so they begin together.
            this.StartCoroutine(BattleCommon.WaitActionWithParam(
                this.playWaitTime_,
                () =>
                {
                    // SE再生
                    var gm = BattleCommon.Singleton<GameManager>.Instance;

                    // Rare plays its sound through PlaySeMiddle with an extra value of 2.353f;
                    // Boss and Social both use PlaySE, and Social reuses the Boss sound from
                    // EntrySE.
                    if (this.type_ == Type.Rare)
                    {
                        gm.Sound.PlaySeMiddle(EntrySE[(int)this.type_], 2.353f);
                    }
                    else
                    {
                        gm.Sound.PlaySE(EntrySE[(int)this.type_]);
                    }

                    // 演出
                    this.StartCoroutine(this.OnEntry());
                },
                false));
        }

        /// <summary>
        /// 演出再生.
        /// </summary>
        /// <returns>IEnumerator.</returns>
        private IEnumerator OnEntry()
        {
            this.animator_.SetTrigger(AnimEntry);
            yield return new BattleCommon.WaitForAnimation(this.animator_, 0);
            // The object destroys itself after the animation wait, so a WaveMoveView cannot be
            // played twice; call Create again for each banner.
            Destroy(this.gameObject);
        }

        private void Awake()
        {
        }

        private void Start()
        {
        }

        private void Update()
        {
        }

        private void OnDestroy()
        {
        }
    }
}
