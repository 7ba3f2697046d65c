/*
 * Keeps battle-wide services and state behind a singleton: sound, timing, light mode, calculation
 * constants, the GameData record and the Model. Init runs once until Final: it loads sounds, turns
 * light mode on for the lowest graphics quality, and creates the event holder. Final unloads the
 * same sounds, disposes ObscuredCheatingDetector and destroys the DataManager singleton; the
 * finalizer also calls it. Pausing and game speed both go through SetTimeScale. It zeroes
 * Time.timeScale for a pause, or otherwise takes the value for the current Speed from
 * Const.BattleSpeedTable.
 */
using Peltevex;
using UnityEngine;
using Peltevex.Http;
using Peltevex.Http.Battle;
using Peltevex.Http.Devil;
using static Peltevex.Scenes.Battle.BattleCommon;
using Peltevex.Scenes.Battle;

using Peltevex.Game.Chat;
using Peltevex.Scenes.Battle.Cheat;
using Peltevex.Scenes.Dungeon;
using Peltevex.Common;

using CodeStage.AntiCheat.Detectors;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;
using Peltevex.Utility;

namespace Peltevex.Scenes.Battle
{
    /// <summary>
    /// ゲーム管理クラス
    /// </summary>
    public class GameManager : Singleton<GameManager>
    {
        /// <summary>
        /// Final returns early when Init never ran or Final has already run, so running it from
        /// here as well does nothing extra.
        /// </summary>
        ~GameManager()
        {
            Final();
        }

        /// <summary>
        /// ゲーム周りで使用するマネージャ達
        /// </summary>
        private ModelGroup.GroupType currTurnGroup_;
        private SoundManager soundManager_ = new SoundManager();
        private TimeManager timeManager_ = new TimeManager();
        private LightMode lightMode_ = new LightMode();

        private Const.Calc calc_ = new Const.Calc();

        private GameData gameData_ = new GameData();

        private Model model_;
        /// <summary>
        /// This flag makes Init ignore repeat calls and makes Final do nothing without a prior
        /// Init; Final clears it again.
        /// </summary>
        private bool isInitialize_ = false;

        public GameData.WaveData Wave  { get { return gameData_.Wave; }  }

        public SoundManager Sound   { get { return soundManager_; } }
        public TimeManager  Timer   { get { return timeManager_; } }
        public LightMode    Light { get { return lightMode_; } }

        public Const.Calc     Calc { get { return calc_; } }
        public GameData Data { get { return gameData_; } }
        public GameData.PlayerData PlayerData { get { return gameData_.Player; } }
        public GameData.EnemyData EnemyData { get { return gameData_.Enemy; } }
        public Model Model { get { return model_; } }
        /// <summary>
        /// Reads through model_, so it is only usable after Init.
        /// </summary>
        public Peltevex.Http.Battle.SCBattleBD BattleBD { get { return model_.ResponseData.BattleBD; } }

        /// <summary>
        /// ゲームで使用するイベントホルダー
        /// </summary>
        public EventHolder Ev { get; private set; }

        /// <summary>
        /// ゲーム管理で使用する状態
        /// </summary>
        public Const.GameSpeed Speed { get; private set; }
        public bool IsPlayerTurn     { get { return currTurnGroup_ == ModelGroup.GroupType.Player; } }
        public bool IsEnemyTurn { get { return currTurnGroup_ == ModelGroup.GroupType.Enemy; } }
        public int  Turn        { get; private set; }
        public bool IsGateKeeper { get; private set; }
        public bool IsPause     { get; private set; }
        public ObscuredBool IsAlzFakeMode { get; private set; }
        /// <summary>
        /// Auto is off for PVP, and for gate-dungeon battles that are social or have a boss in the
        /// enemy group. Every other battle allows it.
        /// </summary>
        public bool IsEnableAuto
        {
            get
            {
                if (model_.IsPVP)
                {
                    return false;
                }

                if (model_.IsGateDungeon)
                {
                    if( model_.IsSocial )
                    {
                        return false;
                    }

                    if (model_.EnemyGroup.FindBoss() != null)
                    {
                        return false;
                    }
                }

                return true;
            }
        }
        public bool IsEnableSubButton { get; set; } = true;

		public Rect UISafeArea { get; private set; }
		public Vector2 UIScale { get; private set; }
        public bool IsSituationShow { get; set; } = true;
        public bool IsChatCreated { get; private set; } = false;
        public bool IsPointSimuration { get; set; } = false;
        public bool IsSafeAreaExiest { get; private set; } = false;
        public bool IsDungeonAutoMove { get; private set; } = false;

        /// <summary>
        /// Being static, this can be asked without an instance. It reads false while there is no
        /// singleton instance.
        /// </summary>
        public static bool IsLightMode
        {
            get
            {
                if (Singleton<GameManager>.Instance != null)
                {
                    return Singleton<GameManager>.Instance.Light.IsEnable;
                }
                else
                {
                    return false;
                }
            }
        }

        //----------------------------------------------------------
        #region[初期化]
        /// <summary>初期化
        /// </summary>
        //----------------------------------------------------------
        public void Init(Model model)
        {
            // A second Init before Final is ignored, so the first model stays in use.
            if(isInitialize_) { return; }

            var context = TALVORA.Common.Singleton<Peltevex.Common.Context>.Instance;
            // Lowest graphics quality turns light mode on. Without a Context, light mode stays
            // off.
            if(context != null)
            {
                lightMode_.Init(context.GraphicsQuality == ShaderSet.GraphicsQualityLevel.Lowest);
            }
            else
            {
                lightMode_.Init(false);
            }

            timeManager_.Init();

            // Loads from the given model's parties and support data; Final later unloads using the
            // same fields read from model_.
            Sound.LoadSE();
            Sound.Smn.Load(model.ResponseData.Parties, model.ResponseData.SmSupport);
            Sound.Vo.Load();

            if (model.DungeonBattleType == (int)Http.Dungeon.DungeonBattleType.GK)
            {
                IsGateKeeper = true;
            }
            if( model.IsPVP )
            {
                IsAlzFakeMode = true;
            }

            IsChatCreated = false;
            IsPointSimuration = false;
            isInitialize_ = true;

            model_ = model;

            if( model_.IsGateDungeon )
            {
                // Reads the dungeon auto-move preference from PlayerPrefs. A nonzero int means on,
                // and a missing key defaults to 0, meaning off.
                IsDungeonAutoMove = PlayerPrefs.GetInt( Peltevex.Scenes.Dungeon.Model.auto_mode_setting_pref, 0 ) != 0;
            }

            UIScale = Vector2.one;

            // A new EventHolder is made on each Init, so every battle starts with its own holder.
            Ev = new EventHolder();
            Data.Init(model);
            calc_.Init(model);
        }
        //----------------------------------------------------------
        #endregion

        public void Update()
        {
            timeManager_.Update();
        }

        //----------------------------------------------------------
        #region[デイオルト設定操作]
        /// <summary>コンフィグ設定
        /// </summary>
        //----------------------------------------------------------
        public void SetupConfig()
        {
        }
        //----------------------------------------------------------
        #endregion

        /// <summary>ゲーム終了　マネージャの解放
        /// </summary>
        //----------------------------------------------------------
        public void Final()
        {
            if(!isInitialize_) { return; }

            // Unloading mirrors the loads in Init and also releases the support voices.
            Sound.Smn.SupportVoiceUnLoad();
            Sound.UnloadSE();
            Sound.Smn.UnLoad(model_.ResponseData.Parties, model_.ResponseData.SmSupport);
            Sound.Vo.UnLoad();

            ObscuredCheatingDetector.Dispose();
            // Destroys the DataManager singleton that WaveData uses for ClearTurn counts.
            Singleton<DataManager>.Destroy();

            isInitialize_  = false;
        }

#region[各ターン]
        /// <summary>次ターン
        /// <para>ターン数</para>
        /// </summary>
        //----------------------------------------------------------
        public void NextTurn()
        {
            // This is separate from WaveData.Turn; only NextTurn advances it.
            Turn ++;
        }
        /// <summary>プレイヤーターン開始
        /// </summary>
        //----------------------------------------------------------
        public void PlayerTurn()
        {
            currTurnGroup_ = ModelGroup.GroupType.Player;
        }
        /// <summary>敵ターン開始
        /// </summary>
        //----------------------------------------------------------
        public void EnemyTurn()
        {
            currTurnGroup_ = ModelGroup.GroupType.Enemy;
        }

        /// <summary>
        /// Only a real change of state touches Time.timeScale and raises EventPause, so a repeated
        /// call with the same value raises nothing.
        /// </summary>
        public void SetPause(bool isPause)
        {
            // 一時停止
            if (isPause)
            {
                if (!IsPause)
                {
                    IsPause = true;
                    // Pausing sets timeScale to 0, and resuming sets it back to the value for the
                    // current Speed.
                    SetTimeScale(true);
                    EventManager.SafeTrigger(new EventPause() { isPause = true });
                }
            }
            else
            {
                if (IsPause)
                {
                    IsPause = false;
                    SetTimeScale(false);
                    EventManager.SafeTrigger(new EventPause() { isPause = false });
                }
            }

            IsPause = isPause;
        }

        public void SetGameSpeed(Const.GameSpeed speed)
        {
            // Ignored while paused, so a speed change made then is dropped and the zero timeScale
            // stays.
            if (IsPause) { return; }

            Speed = speed;

            SetTimeScale();
        }
#endregion

        /// <summary>
        /// The devil's IsPlayer flag picks the side record; GetOppData returns the other side's
        /// record.
        /// </summary>
        public GameData.Base GetData(ModelDevil devil)
        {
            if(devil.IsPlayer) { return gameData_.Player; }

            return gameData_.Enemy;
        }

        public GameData.Base GetOppData(ModelDevil devil)
        {
            if(devil.IsPlayer) { return gameData_.Enemy; }

            return gameData_.Player;
        }

        /// <summary>
        /// damage is the signed HP change, negative for a hit, so it is stored negated: with hits of
        /// 500 and 1200 it keeps 1200, and a heal never raises it.
        /// </summary>
        public void SetDamageMax(ModelDevil target, long damage)
        {
            if(target.IsPlayer)
            {
                PlayerData.SetMaxDamage(-damage);
            }
            else
            {
                EnemyData.SetMaxDamage(-damage);
            }
        }

        public string VoPlay(string key)
        {
            // Plays the voice and returns the text looked up under the key with master_ in front
            // of it.
            Sound.Vo.Play(key);

            return TALVORA.Text.Manager.GetText("master_" + key);
        }

        public void SetSafeArea(Common.UI.SetCanvasBounds canvasBounds)
        {
            // Without canvas bounds, the whole screen in pixels is the safe area, and
            // IsSafeAreaExiest keeps its earlier value.
            if(canvasBounds == null)
            {
                UISafeArea = new Rect()
                {
                    x = 0, y = 0,
                    height = Screen.height,
                    width = Screen.width
                };
	        }
			else
			{
	            UISafeArea = Peltevex.Common.Static.SafeArea;
                IsSafeAreaExiest = canvasBounds.IsSafeAreaExists;
			}
        }

        public void SetUIScale(CanvasScaler scaler)
        {
            if (scaler == null)
            {
                return;
            }

            // Each axis is the screen size divided by the reference size. A 2160-pixel-wide screen
            // against a 1080 reference gives x = 2.
            UIScale = new Vector2(Screen.width / scaler.referenceResolution.x, Screen.height / scaler.referenceResolution.y);
        }

        public void CreateChat()
        {
            // The battle chat is created at most once until Init clears IsChatCreated.
            if (IsChatCreated) { return; }

            Game.Chat.Control.Create(Game.Chat.Scene.Battle);

            IsChatCreated = true;
        }

        /// <summary>
        /// 時間スケール設定
        /// </summary>
        //----------------------------------------------------------
        private void SetTimeScale(bool isZero = false)
        {
            if (isZero)
            {
                Time.timeScale = 0;
                return;
            }

            // Index 0 also covers any Speed value other than the three listed.
            float buff = Const.BattleSpeedTable[0];
            switch (Speed)
            {
                case Const.GameSpeed.Normal: buff = Const.BattleSpeedTable[0]; break;
                case Const.GameSpeed.Fast:   buff = Const.BattleSpeedTable[1]; break;
                case Const.GameSpeed.Triple: buff = Const.BattleSpeedTable[2]; break;
            }

            Time.timeScale = buff;
        }
    }
}
