namespace Peltevex.Scenes.Map.Panel
{
    using UnityEngine;
    using Peltevex.Http.Map;
    using Peltevex.Http.Tutorial;

    /// <summary>
    /// マップ画面のモデルです。
    /// </summary>
    public class Model
    {
        /// <summary>
        /// インゲームチュートリアル起動か否かです。
        /// </summary>
        public bool is_igt;

        /// <summary>
        /// オファーデータです。
        /// </summary>
        public Peltevex.Http.Offer.SCOffer offer;

        /// <summary>
        /// クイックリストです。
        /// </summary>
        Peltevex.Http.Map.SCQuick quick;

        /// <summary>
        /// ゲートダンジョンです。
        /// </summary>
        Peltevex.Http.Map.SCGateDungeon gd;

        /// <summary>
        /// パークの終了日時です。
        /// </summary>
        long park_end_ts;

        /// <summary>
        /// 開催中のイベントダンジョンです。
        /// </summary>
        Peltevex.Http.Map.SCDungeon[] dungeons;

        /// <summary>
        /// ルートオブジェクトです。
        /// </summary>
        Transform root;

        /// <summary>
        /// インゲームチュートです。
        /// </summary>
        SCInGameTutorial igt;

        /// <summary>
        /// マップ移動前にインゲームチュートです。
        /// </summary>
        SCInGameTutorial igt_dng;

        /// <summary>
        /// PVP終了日時です。
        /// </summary>
        long pvp_end_ts;

        /// <summary>
        /// PVPシーズン終了日時です。
        /// </summary>
        long pvp_season_end_ts;

        /// <summary>
        /// PVPがベータ期間か。
        /// </summary>
        bool is_pvp_beta;

        /// <summary>
        /// 進行状況に起因する次の遷移のストーリーか。
        /// </summary>
        bool is_story;

        /// <summary>
        /// 極秘任務が遊べるか。
        /// </summary>
        bool is_secret_quest;

        /// <summary>
        /// クイックリストを取得/設定します。
        /// </summary>
        public Peltevex.Http.Map.SCQuick Quick
        {
            get { return quick; }
            set { quick = value; }
        }

        /// <summary>
        /// ゲートダンジョンを取得/設定します。
        /// </summary>
        public Peltevex.Http.Map.SCGateDungeon GD
        {
            get { return gd; }
            set { gd = value; }
        }

        /// <summary>
        /// パークの終了日時を取得します。
        /// </summary>
        public long Park_end_ts
        {
            get { return park_end_ts; }
        }

        /// <summary>
        /// 開催中のイベントダンジョンを取得/設定します。
        /// </summary>
        public Peltevex.Http.Map.SCDungeon[] Dungeons
        {
            get { return dungeons; }
            set { dungeons = value; }
        }

        /// <summary>
        /// ルートオブジェクトを取得します。
        /// </summary>
        public Transform Root
        {
            get { return root; }
        }

        /// <summary>
        /// インゲームチュートリアルを取得/設定します。
        /// </summary>
        public SCInGameTutorial Igt
        {
            get { return igt; }
            set { igt = value; }
        }

        /// <summary>
        /// ゲートダンジョン移動時のインゲームチュートリアルを取得します。
        /// </summary>
        public SCInGameTutorial Igt_dng
        {
            get { return igt_dng; }
        }


        /// <summary>
        /// PVP終了日時を取得します。
        /// </summary>
        public long Pvp_end_ts
        {
            get { return pvp_end_ts; }
        }

        /// <summary>
        /// PVPシーズン終了日時を取得します。
        /// </summary>
        public long Pvp_season_end_ts
        {
            get { return pvp_season_end_ts; }
        }

        /// <summary>
        /// PVPがベータ期間か取得します。
        /// </summary>
        public bool Is_pvp_beta
        {
            get { return is_pvp_beta; }
        }

        /// <summary>
        /// 進行状況に起因する次の遷移のストーリーかを取得/設定します。
        /// </summary>
        public bool Is_story
        {
            get { return is_story; }
            set { is_story = value; }
        }

        /// <summary>
        /// 極秘任務が遊べるかを取得します。
        /// </summary>
        public bool Is_secret_quest
        {
            get { return is_secret_quest; }
        }

        /// <summary>
        /// モデルを初期化します。
        /// </summary>
        /// <param name="quick">クイックリスト。</param>
        /// <param name="gd">ゲートダンジョン。</param>
        /// <param name="park_end_ts">パークの終了日時。</param>
        /// <param name="dungeons">開催中のイベントダンジョン。</param>
        /// <param name="root">ルートオブジェクト。</param>
        /// <param name="igt">インゲームチュートリアル</param>
        /// <param name="igt_dng">ゲートダンジョン移動前のインゲームチュートリアル</param>
        /// <param name="pvp_end_ts">PVP開催終了日時</param>
        /// <param name="pvp_season_end_ts">PVPシーズン終了日時</param>
        /// <param name="is_pvp_beta">PVPがベータ期間中か否か</param>
        /// <param name="is_story">進行状況に起因する次の遷移のストーリーか。</param>
        public void Initialize(SCQuick quick, SCGateDungeon gd, long park_end_ts, SCDungeon[] dungeons, Transform root, SCInGameTutorial igt = null, SCInGameTutorial igt_dng = null, long pvp_end_ts = 0, long pvp_season_end_ts = 0, bool is_pvp_beta = true, bool is_story = false, bool is_igt = false, bool is_secret_quest = false)
        {
            this.quick = quick;
            this.gd = gd;
            this.park_end_ts = park_end_ts;
            this.dungeons = dungeons;
            this.root = root;
            this.igt = igt;
            this.igt_dng = igt_dng;
            this.pvp_end_ts = pvp_end_ts;
            this.pvp_season_end_ts = pvp_season_end_ts;
            this.is_pvp_beta = is_pvp_beta;
            this.is_story = is_story;
            this.is_igt = is_igt;
            this.is_secret_quest = is_secret_quest;
        }
    }
}
