/*
 * Builds the PvP briefing screen, which sets the player's main party against one opponent.
 * InitParam turns the scene model into a Party for the opponent. Create loads the prefab and
 * passes that InitParam to Setup. Setup fills the player and opponent party views and binds the
 * battle button, the victories view and the party-set toggles, then fires the entry animation and
 * a sound. The screen reports user actions only through its public Action fields. The inner
 * callbacks read those fields when they run, so controllers may assign or clear them after Create.
 */
using TALVORA.uGUI;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Peltevex.Scenes.Pvp.Briefing
{
	public class View : Peltevex.Utility.MVC.View
	{
        /// <summary>
        /// The constructor runs exactly one loader, chosen by model.type. If the type matches none
        /// of the four cases, no loader runs: enemy and enemy_user_name stay null and user_id and
        /// usePoint stay 0.
        /// </summary>
        public class InitParam
        {
            public Model         model;
            public Game.Party.Model.Party enemy;
            public int           usePoint;
            public int           user_id;
            public string        enemy_user_name;

            public InitParam( Model model )
            {
                this.model = model;

                switch( model.type ) {
                case Scene.Type.Opponent  : OpponentInitParam();    break;
                case Scene.Type.Rival     : RivalInitParam();       break;
                case Scene.Type.Log       : LogInitParam();         break;
                case Scene.Type.DefenseTest:DefenseTestInitParam(); break;
                }
            }

            /// <summary>
            /// Builds enemy as a Party with one party set and a summoner made from the given id,
            /// level and awaken flag. The caller's devils array is changed in place. The loop must
            /// run before the copy below so the copied row already holds the nulls and uniq ids.
            /// </summary>
            public void SetEnemyParty( int summoner_id, int summoner_lv, bool isAwaken, string enemy_user_name, Http.Devil.SCDevil[] devils,int battle_speed )
            {
                Http.Summoner.SCSummoner summoner = new Http.Summoner.SCSummoner();
                summoner.id       = summoner_id;
                summoner.level    = summoner_lv;
                summoner.is_awaken = isAwaken;

                this.enemy_user_name = enemy_user_name;
                
                // 何もいないところは、ユニークIDを振らない
                for (int i=0; i<devils.Length; i++) {
                    Http.Devil.SCDevil devil = devils [i];
                    if (devil != null) {
                        // An id of zero or below counts as an empty slot: it is nulled, gets no
                        // uniq and is copied as null.
                        if (devil.id <= 0) {
                            // 関係ない情報は除外しておく
                            devils [i] = null;
                            continue;
                        }
                        
                        // uniq is the 1-based slot number, so a devil in slot 2 gets uniq 3.
                        devil.uniq = (i + 1);
                    }
                }
                Http.Party.SCParty part = new Http.Party.SCParty();
                // current = 1 matches pdata.idx = 1 below, which makes the only party set the
                // current one.
                part.current   = 1;
                part.is_gd     = false;
                part.is_leader = false;
                part.summoner  = 1;
                part.data = new Http.Party.SCPartyData[ 1 ];
                
                Http.Party.SCPartyData pdata = new Http.Party.SCPartyData();
                pdata.idx    = 1;
                pdata.devils = new long[ devils.Length ];
                // The ids run from 1 to devils.Length in slot order and match the uniq values
                // above, even for slots that were nulled.
                for( int i = 0 ; i < pdata.devils.Length ; ++i )
                    pdata.devils[i] = i + 1; // 必ず４匹そろっているという状態でクライアント生成
                part.data[0] = pdata;
                
                Http.Devil.SCDevil[][] enemy_devils = new Http.Devil.SCDevil[ 1 ][];
                enemy_devils[0]            = new Http.Devil.SCDevil[ 4 ];
                // The row has four slots. A devils array longer than four makes Array.Copy throw,
                // and a shorter one leaves the trailing slots null.
                Array.Copy( devils, enemy_devils[0], devils.Length );
                
                enemy = new Game.Party.Model.Party( summoner, enemy_devils, part, false, battle_speed );
            }
            
            public void OpponentInitParam()
            {
                Http.Pvp.SCOpponent opponent = this.model.Opponent;
                user_id                      = opponent.user.usr_id;
                usePoint                     = opponent.use_point;
                SetEnemyParty( opponent.user.smn_id, opponent.smn_lv, opponent.is_awaken, opponent.user.name, opponent.devils, opponent.battle_speed );
            }
            
            public void RivalInitParam()
            {
                Http.Pvp.SCRival rival = this.model.Rival;
                // Rival and DefenseTest set user_id to 0 instead of reading one from the data, as
                // Opponent and Log do.
                user_id                = 0;
                usePoint               = rival.use_point;
                SetEnemyParty( rival.user.summoner_id, rival.user.lv, rival.user.is_awaken, rival.user.name, rival.devils, rival.battle_speed );
            }

            public void LogInitParam()
            {
                Http.Pvp.SCLog log = this.model.Log;
                user_id            = log.user.usr_id;
                usePoint           = log.use_point;
                SetEnemyParty( log.user.smn_id, log.smn_lv, log.is_awaken, log.user.name, log.devils, log.battle_speed );
            }

            public void DefenseTestInitParam()
            {
                user_id  = 0;
                usePoint = 0;
                // Unlike the other loaders, the battle speed here is computed from the defense
                // party's devils rather than read from a battle_speed field, and the point cost is
                // 0.
                SetEnemyParty( model.defenseParty.summoner.id, model.defenseParty.summoner.level, model.defenseParty.summoner.is_awaken, model.defenseParty.user_name, model.defenseParty.devils, Peltevex.Game.Party.BattleSpeedView.GetCalcSpeed( model.defenseParty.devils ) );
            }
        }

		/// <summary>
		/// These are the outward events of the screen. Each is checked for null before it is
		/// invoked, so any of them may be left unset.
		/// </summary>
		public Action onBattle;
		public Action<int, Http.Devil.SCDevil> onClickDevil;
		public Action<Game.Party.Model.Party> onChange;
		public Action<Game.Party.Model.Party> onInfo;
		public Action<Http.Devil.SCDevil,Game.Party.Model.Party> onLongPressDevil;
		public Action<Http.Summoner.SCSummoner> onLongPressSummoner;
		public Action<Http.Devil.SCDevil> onClickEnemyDevil;
		public Action<int> onClickPartyIndex;
		public Action<int> onClickVictoriesInfo;

		[SerializeField]
		private Animator anim = null;

		[SerializeField]
		private Button btnBattle = null;

		[SerializeField]
		private Button btnDefenseTestBattle = null;

		[SerializeField]
		private GameObject goBattle = null;

		[SerializeField]
		private GameObject goDefenseTestBattle = null;

		[SerializeField]
		private TextWithRawImage txtPoint = null;

		[SerializeField]
		private PartyView partyViewPlayer = null;

		[SerializeField]
		private PartyView partyViewOpponent = null;

		[SerializeField]
		private ParticleSystem[] particles = null;

		/// <summary>
		/// Toggle and label pairs for choosing among the player's party sets. Setup fills one pair
		/// per entry, up to the shorter of this array and the main party's data.
		/// </summary>
		[SerializeField]
		private PartyIndex[] partyIndex = null;

        [SerializeField]
        private Game.Pvp.VictoriesView victoriesView = null;

        [SerializeField]
        private GameObject goPartyIndex = null;

        [Serializable]
        public class PartyIndex
        {
            public Toggle tgl; 
            public Text   txt;
        }

		public static View Create( InitParam param )
		{
			// Runs Setup at once, so the returned view is already populated and its entry
			// animation has been triggered.
			View view = Sys.UI.Manager.Create<View>( "Prefabs/Pvp/pvp_party_ui", null, "pvp_briefing" );
			view.Setup( param );
			return view;
		}

        public void SetTutorialArena( bool isSet )
        {
            // Only the tag changes; the listeners and the interactable state stay as
            // SetupBattleButton left them.
            btnBattle.tag = isSet ? "tutorial_tgt_node_0" : "Untagged";
        }
		
        public void RefreshDevils( Game.Party.Model.Party party )
        {
			// 有利属性は非表示にする
			partyViewPlayer.RefreshDevils( party, true );
		}

		public void RefreshBattleButton( Model model )
		{
			// Rebuilds the battle button's listener and enabled state from the model's current
			// main party. The -1 keeps the point text from Setup.
			SetupBattleButton( model, -1 );
		}

        public void ReloadVictoriesView( int win, long end_ts )
        {
            // A null victoriesView is skipped, both here and in Setup.
            if( victoriesView != null ) {
                victoriesView.Reload( win, end_ts );
            }
        }
        
        public void SetActivePartyIndex( bool value )
        {
            goPartyIndex.SetActive( value );
        }
        
		private void Setup( InitParam param )
		{
			var mainParty = param.model.MainParty;
			{
				// プレイヤーのデータで召喚士設定
				var partyView = this.partyViewPlayer;
				// The player view gets the player's name and the true flag. Its events are
				// forwarded through lambdas that check View's fields at call time.
				partyView.Setup( mainParty, param.model.Player.name, true );
				partyView.onChange          = ( _party )                   => { if( onChange          != null ) onChange( _party );          };
				partyView.onInfo            = ( _party )                   => { if( onInfo            != null ) onInfo( _party );            };
				partyView.onClickDevil      = ( pos, devil )               => { if( onClickDevil      != null ) onClickDevil( pos, devil );  };
				partyView.onLongPressDevil  = ( devil, _party )            => { if( onLongPressDevil  != null ) onLongPressDevil( devil, _party ); };
				partyView.onLongPressSummoner = ( _summoner )              => { if( onLongPressSummoner != null ) onLongPressSummoner( _summoner ); };
			}

			{
				// 相手のデータで召喚士と悪魔設定
				var enemyPartyView = this.partyViewOpponent;
				// Only the rival case passes an extra image path built from the rival's img. The
				// defense-test branch and the else branch make the same call.
				if( param.model.type == Scene.Type.DefenseTest ) { //防衛イベントチェック
					enemyPartyView.Setup( param.enemy, param.enemy_user_name, false );
				} else if( param.model.type == Scene.Type.Rival ) {
					 //対戦相手がライバル
					var imgFilePath = Common.Static.GetImageFilePath( Common.Static.Icon.PvpRivalTall, param.model.Rival.user.img );
					enemyPartyView.Setup( param.enemy, param.enemy_user_name, false, imgFilePath );
				} else {
					enemyPartyView.Setup( param.enemy, param.enemy_user_name, false );
				}

				// A tap and a long press on an enemy devil both raise onClickEnemyDevil with the
				// devil alone; the slot position and the party are dropped.
				enemyPartyView.onClickDevil     = ( pos, devil ) => { if( onClickEnemyDevil != null ) onClickEnemyDevil( devil ); };
				enemyPartyView.onLongPressDevil = ( devil, _party ) => { if( onClickEnemyDevil != null ) onClickEnemyDevil( devil ); };
			}

			// 戦うボタン初期化
			SetupBattleButton( param.model, param.usePoint );

			// 初回勝利可能時間表示（バリアントの場合のみ)）
			if( victoriesView != null ) {
                // Only the Opponent type shows the victories view and binds its info callback;
                // every other type hides it.
                bool flag = (param.model.type == Scene.Type.Opponent);
				victoriesView.gameObject.SetActive( flag );
                if( flag ) {
				    victoriesView.Reload( param.model.win, param.model.win_bonus_end_ts );
				    victoriesView.onClickInfo = ( win ) => { if( onClickVictoriesInfo != null ) onClickVictoriesInfo( win ); };
                }
			}

			{
				// パーティー選択setup
				for( int i = 0; i < partyIndex.Length && i < mainParty.data.Length; i++ ) {
					// idx is a new local on each pass, so each listener reports its own party's
					// idx and not the last one.
					int idx = mainParty.data[i].idx;
					if( idx == mainParty.Current ) {
						// isOn is set before the new listener is attached, so this initial
						// selection does not raise onClickPartyIndex.
						partyIndex[i].tgl.isOn = true;
					}
					partyIndex[i].tgl.onValueChanged.RemoveAllListeners();
					// Only a toggle turning on reports; turning one off raises nothing.
					partyIndex[i].tgl.onValueChanged.AddListener( ( _value ) => { if( _value && onClickPartyIndex != null ) onClickPartyIndex( idx ); } );

					partyIndex[i].txt.text = mainParty.data[i].idx.ToString();
				}
			}

			// 初期表示Animation
			anim.SetTrigger( "entry" );

			Sys.Sound.SE.Player.Play( Sound.SE_SYS_CMN.DUEL_VS_ANM01 );
		}

		private void SetupBattleButton( Model model, int usePoint )
		{
			// The button is enabled only if Common.Context.FindDevil finds at least one non-null
			// main-party devil. A party of empty slots leaves it disabled.
			bool isEnableBattle = false;

			var mainParty = model.MainParty;
            foreach( var devil in mainParty.Devils ) {
                if( devil == null ) continue;
                var devil_bd = Common.Context.FindDevil( devil.id );
                if( devil_bd == null ) continue;
                isEnableBattle = true;
                break;
            }

			//対戦相手が防衛イベントの対戦相手かどうか
			if( model.type != Scene.Type.DefenseTest ) {
				goBattle.gameObject.SetActive( true );
				goDefenseTestBattle.gameObject.SetActive( false );
				// Listeners are cleared first, so repeated calls such as those from
				// RefreshBattleButton leave one handler on the button.
				btnBattle.onClick.RemoveAllListeners();
				btnBattle.onClick.AddListener( () =>
				{
					if( onBattle != null ) {
						onBattle();
					}

					for( int i = 0; i < particles.Length; i++ ) {
						particles[i].Play();
					}
				} );

				// A negative usePoint, which RefreshBattleButton passes, leaves the point text
				// unchanged.
				if (usePoint >= 0) {
					TextManager.SetText (txtPoint, "game_icon_num", new string[] { "item_ic_pp", usePoint.ToString() });
				}
				btnBattle.interactable = isEnableBattle;
			} else {
				goBattle.gameObject.SetActive( false );
				goDefenseTestBattle.gameObject.SetActive( true );
				btnDefenseTestBattle.onClick.RemoveAllListeners();
				btnDefenseTestBattle.onClick.AddListener( () =>
				{
					if( onBattle != null ) {
						onBattle();
					}
					
					for( int i = 0; i < particles.Length; i++ ) {
						particles[i].Play();
					}
				} );
				
				// The defense-test branch shows no point cost.
				btnDefenseTestBattle.interactable = isEnableBattle;
			}
		}
	}
}
