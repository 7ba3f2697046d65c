/*
 * Runs the player side of the battle state machine in Control: the setup before each player unit
 * acts, the command input phase, running the chosen action, choosing an enemy or party target, and
 * the loading states at battle and wave start. Each state has Init, Proc and Term handlers that
 * share process_ (a flow built from program_), action_ (current unit, command, targets), mode_ and
 * flags such as isTargetSelectBack_, isCmdDuringAct_, isCmdInitAuto_ and isCanTalk_. Proc handlers
 * return each frame while process_ still runs, then move on through mode_.init or mode_.set.
 * Surrender and forced-talk checks can send a unit into the Talk state before its command menu
 * opens. Tutorial battles open drama overlays picked by wave, action count and turn.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using Peltevex.Game.Battle;
using static Peltevex.Scenes.Battle.BattleCommon;

namespace Peltevex.Scenes.Battle
{
    /// <summary>
    ///  戦闘管理
    /// </summary>
    public partial class Control : MonoBehaviour, TALVORA.Scene.IBackKey
    {
        #region ---- BattleMode_PlayerBeforeAction
        /// <summary>
        /// Waits for any running process, then readies action_ for the current unit and enters
        /// PlayerCommand. The unit stays the same, the opposing group is set to the enemies, and
        /// the camera shows only that unit.
        /// </summary>
        private void PlayerBeforeAction_Proc( )
        {
            // While the built process still runs, this returns each frame, so nothing below runs
            // until it finishes.
            if( process_.valid( ) && process_.run( ) )
            {
                return;
            }
            process_.clear( );

            view3D_.ShowEnemy( true, true, true );
            view3D_.ClearEnemyPositions( );
            // The unit is read before reset(false). That way it can be put back into unitEffect_
            // and captured by the camera delegate below.
            ModelDevil cur = action_.Unit;
            action_.reset( false );
            action_.oppositeGroup_ = this.model_.EnemyGroup;
            action_.unitEffect_.Unit = cur;
            // The delegate captures cur, so later camera changes show this same unit even if
            // action_ is changed afterwards.
            view3D_.OnCameraChange = delegate {
                view3D_.resetUnitPositions( ModelGroup.GroupType.Player, model_.EnemyGroup.findBossOrGateKeeper( ) != null );
                view3D_.showOneUnit( cur, true, true, false );
            };
            view3D_.SetUseCalcCameraParam( true );
            view3D_.cameraSetWaitCamera( cur, gameManager_.Wave.IsBossWave );
            this.mode_.init( State.PlayerCommand );
        }
        #endregion

		/// <summary>
		/// 降伏会話が可能かどうかの判定
		/// </summary>
		/// <returns></returns>
		private bool IsSurrender() {
			// All conditions must hold, checked in order, and the first failure returns false.
			// There must be no earlier denial, no talk yet (talkNum 0), a talk target of start
			// type 3, a resolvable target devil, HP at or below the surrender border, and an auto
			// mode that does not ignore talk.
			if( IsTalkOnceDenied ) {
				return(false);
			}

			// 初回ターン、初回行動しか発生しない
			if (talkNum > 0) return (false);
			
			// 会話がnull -> 会話できない
			if( this.model_.TalkTarget == null ) return( false );
			
			// talk_start_type 3 の時だけ
			if( model_.TalkTarget.talk_start_type != 3 ) return(false);

			// 雑魚、ボス情報をチェック
			ModelDevil devil = GetTalkTargetDevil();
			if (devil == null)
				return (false);

			// HPが規定値以下かどうか
			bool is_cond_hp = (devil.HP * 100 / devil.HPMax) <= model_.TalkTarget.surrender_border;
			if( is_cond_hp == false ) {
				return(false);
			}

			// AUTOモード鬼優先の時は除外
			if( AutoMode.GetTalkAutoType( devil ) == AutoMode.TalkAutoType.Ignore ) return( false );
			return(true);
		}

		/// <summary>
		/// 強制話し掛けが可能かどうかの判定
		/// </summary>
		/// <returns></returns>
		private bool IsTalkForce()
		{
			// Unlike IsSurrender there is no HP condition. Instead the talk must come on turn 1,
			// with ActionNum 0 and talkNum 0, and the target's start type must be 2.
			if( IsTalkOnceDenied ) {
				return(false);
			}

			// 初回ターン、初回行動しか発生しない
			if( gameManager_.Turn != 1 || model_.ActionNum != 0 || talkNum != 0 ) return( false );

			// 会話がnull -> 会話できない
			if( this.model_.TalkTarget == null || model_.TalkTarget.talk_start_type != 2 ) return(false);

			// Without a resolvable target devil there is nothing to talk to, so the forced talk is
			// refused.
			ModelDevil devil = GetTalkTargetDevil();
			if (devil == null) {
				return(false);
			}

			// AUTOモード鬼優先の時は除外
			if( AutoMode.GetTalkAutoType( devil ) == AutoMode.TalkAutoType.Ignore ) return( false );
			
			return(true);
		}

		/// <summary>
		/// Clears the talk tutorial tag whether or not the drama was skipped.
		/// </summary>
		void OnTalkTutorialEndA(bool is_skip) {
			view3D_.ClearTalkTutorialATag();
		}
		/// <summary>
		/// Only the tag "tutorial_tgt_node_0" does anything: it acts as if the talk button had been
		/// pressed. Other tags are ignored.
		/// </summary>
		void OnTalkTutorialTapA(string tag) {
			switch (tag){
			case "tutorial_tgt_node_0":
				onClickTalk();
				break;
			}
		}

		/// <summary>
		/// Maps tutorial tap tags to the attack and skill buttons, so the drama can press them for
		/// the player. Unknown tags are ignored.
		/// </summary>
		void OnTutorialTap(string tag) {
			switch (tag){
			case "tutorial_tgt_node_1":
				onClickButtonAttack();
				break;
			case "tutorial_tgt_node_2":
				onTutorialClickButtonSkill();
				break;
			}
		}
        //====================================
        // BattleMode_PlayerCommand
        private void PlayerCommand_Init()
        {
            // A cancelled target selection sets isTargetSelectBack_ before returning here.
            // Skipping once keeps the same unit from re-running this init, which would bump
            // ActionNum, replay dramas and redo the talk checks.
            if( isTargetSelectBack_ )
            {
                isTargetSelectBack_ = false;
                return;
            }

            // While this is true, IsPlayerCommandMode reports false. PlayerCommand_Proc clears it
            // once it starts handling input.
            isCmdDuringAct_ = true;
            isCmdInitAuto_  = false;
            
            // During a chain skill the command is already fixed, so init stops here and
            // PlayerCommand_Proc goes straight to target selection.
            bool chainTrigger = action_.IsChainSkill();
            if( chainTrigger == true )
            {
                return;
            }
            bool tutorial = false;

            ModelDevil cur = action_.Unit;
            
            // Sets a camera callback that only resets player-side positions and does not focus one
            // unit, unlike the one in PlayerBeforeAction_Proc.
            model_.PlayerGroup.displayUsedSummonerSkill( viewUi_.SummonerSkillCast );
            view3D_.OnCameraChange = delegate{
                view3D_.resetUnitPositions( ModelGroup.GroupType.Player, model_.EnemyGroup.findBossOrGateKeeper( ) != null );
            };
            // An SP skill only rotates the status display to its unit. It skips the tutorials,
            // talk checks, ActionNum increment and command menu.
            if( action_.IsSpSkill )
            {
                if( cur != null )
                {
                    viewUi_.rotateStatus( cur.Order, false );
                }
                return;
            }
            else
            {
                view3D_.SetUseCalcCameraParam( true );
            
                // When in-game tutorial entry 403 exists and this is the first action of turn 1,
                // chat is disabled and a blurred drama is opened. Its taps are routed by
                // OnTalkTutorialTapA and its end by OnTalkTutorialEndA.
                Peltevex.Http.Tutorial.SCInGameTutorial drama_talk  = model_.FindIngameTutorialData( 403 );
                if (drama_talk != null && gameManager_.Turn == 1 && model_.ActionNum == 0) {
                    Peltevex.Game.Chat.Control.DisableControl();
                    view3D_.SetTalkTutorialATag();

                    Peltevex.Game.Drama.ViewOnDrama o_drama  = DramaCreateWithBlur( drama_talk.prfx + "001", OnTalkTutorialEndA, OnTalkTutorialTapA, null, false );
                    o_drama.IsEnableChat = false;
                    IsTutorialTalk = true;
                }
                // In a tutorial player turn the enemy and camera display is reset the same way as
                // in PlayerBeforeAction_Proc. The tutorial flag then suppresses the surrender and
                // forced-talk checks below.
                if( TutorialPlayerTurn(false) == true )
                {
                    view3D_.ShowEnemy(true, true, true);
                    view3D_.ClearEnemyPositions();
                    view3D_.cameraSetWaitCamera( action_.Unit, gameManager_.Wave.IsBossWave );
                    view3D_.showOneUnit( action_.Unit, true, true, false );
                    tutorial = true;
                }

                // A pending Change command must survive. Returning here keeps it from being reset
                // and skips the rest of init.
                if( action_.command_.IsChange )
                {
				    return;
                }

                // Clears any command left over, so the menu starts empty for this unit.
                action_.command_.reset();

                if( !tutorial )
                {
                    // Surrender is checked before forced talk. talkType records which one fired (3
                    // or 2, matching the start types). Returning before ActionNum is incremented
                    // means a diverted talk is not counted as an action here.
                    if( IsSurrender( ) ) {
                        talkType = 3;
		                mode_.set(State.Talk);
                        return;
                    }
                    else if( IsTalkForce( ) ) {
                        talkType = 2;
		                mode_.set( State.Talk );
                        return;
                    }
                }
            }

            bool isRefreshImageOff = false;
            // IsNextNoActChange holds the Uniq of the unit that last used an item (written in
            // PlayerAction_Proc). If that same unit is acting now, the condition and bad-status
            // refresh is skipped. The value is cleared whenever it is nonzero, so it affects only
            // this one init.
            if( (long)gameManager_.PlayerData.IsNextNoActChange > 0L )
            {
                if( action_.Unit != null && (long)gameManager_.PlayerData.IsNextNoActChange == action_.Unit.Uniq )
                {
                    isRefreshImageOff = true;
                }
                
                gameManager_.PlayerData.IsNextNoActChange = 0L;
            }
            
            ShowTalkIcon();
            
            // ActionNum is incremented here, so the first unit of a turn sees 1. For example,
            // tutorial wave 1, turn 1 with ActionNum 1 opens drama 003, and the next unit with
            // ActionNum 2 opens 004.
            model_.ActionNum++;
            mLastMovedDevil = cur;
            if(!isRefreshImageOff)
            {
            	view3D_.updateConditions(cur);
    		    viewUi_.addBattleInfo( new ModelDevil.BadStatusStringEnumerator( cur ) );
    		}
            // On tutorial wave 2, first action of turn 1, the acting unit is given MP equal to its
            // MPMax. The player info is then refreshed so the new value shows.
            if( model_.BattleType == BATTLE_TYPE.TUTORIAL && model_.Wave == 2 && model_.ActionNum == 1 && gameManager_.Wave.Turn == 1 )
            {
                ModelDevil devil = action_.Unit;
                devil.incMP( devil.MPMax );
                viewUi_.RefreshPlayerInfo( devil.Group, false, false, true );
            }
    		
            // Helper units get no command menu. Their command is picked by SelectHelperCommand
            // further down.
            if( cur.IsHelper == false )
            {
                viewUi_.ShowPlayer();
    
                viewUi_.SetCommand( cur, model_.BattleType );
            }
            else
            {
                viewUi_.HidePlayer( false );
            }
            viewUi_.RefreshPlayerInfo( model_.PlayerGroup, true, false, true);
            viewUi_.RefreshPressturnActive( model_.PlayerGroup.PressTurn );

            int order = cur.Order;
            viewUi_.rotateStatus( order, false );
            viewUi_.SetActivePlayer( order );
            view3D_.SetEnemyAttrBlink( cur );

            // A bound unit cannot choose: its command becomes NotEnough with the bind message as
            // its name. Both bind and charm clear isCanTalk_, so the auto-talk in
            // PlayerCommand_Proc is skipped.
            if( ModelDevil.hasBadStatus_Bind( cur ) )
            {
                action_.command_.Type = CommandType.NotEnough;
                string message = TALVORA.Text.Manager.GetText("battle_condition_binded",new object[]{cur.Name});
                action_.command_.Name = message;
                gameManager_.Sound.PlaySE( Peltevex.Sound.SE_BTL_SKL_CMN.PARTS_BIND );
                isCanTalk_ = false;
            }
            else if( ModelDevil.hasBadStatus_Charm( cur ) )
            {
                // A charmed unit gets a process that runs CharmAction. PlayerCommand_Proc waits on
                // that process before reading the command.
                view3D_.SetUseCalcCameraParam( false );
                Peltevex.Common.Flow.Sequence seq = program_.sequence();
                seq.Add( CharmAction( cur ) );
                process_ = program_.build( seq );
                isCanTalk_ = false;
            }
            else if( cur.IsHelper )
            {
                SelectHelperCommand( false );
            }

            // The wave and ActionNum conditions exclude each other, so at most one tutorial drama
            // opens per command init, and only on turn 1.
            if( model_.BattleType == BATTLE_TYPE.TUTORIAL )
            {
                viewUi_.TutorialSet();
                if( model_.Wave == 1 && model_.ActionNum == 1 && gameManager_.Wave.Turn == 1 )
                {
                    DramaCreateWithBlur( Peltevex.Common.Static.TutorialPrefix + "003", null, OnTutorialTap, null, false );
                }
                if( model_.Wave == 1 && model_.ActionNum == 2 && gameManager_.Wave.Turn == 1 )
                {
                    DramaCreateWithBlur( Peltevex.Common.Static.TutorialPrefix + "004", null, null, null, false );
                }
                if( model_.Wave == 2 && model_.ActionNum == 1 && gameManager_.Wave.Turn == 1 )
                {
                    DramaCreateWithBlur( Peltevex.Common.Static.TutorialPrefix + "005", null, OnTutorialTap, null, false );
                }
                if( model_.Wave == 2 && model_.ActionNum == 2 && gameManager_.Wave.Turn == 1 )
                {
                    DramaCreateWithBlur( Peltevex.Common.Static.TutorialPrefix + "007", null, null, null, false );
                }
                if( model_.Wave == 3 && model_.ActionNum == 1 && gameManager_.Wave.Turn == 1 )
                {
                    DramaCreateWithBlur( Peltevex.Common.Static.TutorialPrefix + "008", null, null, null, false );
                }
            }

            // Records that auto was on at init. PlayerCommand_Proc then treats this command as
            // automatic even if auto is switched off before it runs.
            if( AutoMode.Enable == true )
            {
                isCmdInitAuto_ = true;
            }
        }
        
        private void PlayerCommand_Proc()
        {
            // A chain skill bypasses the process wait and the menu and goes directly to target
            // selection under the current auto setting.
            bool chainTrigger = action_.IsChainSkill();
            if( chainTrigger == true )
            {
                isCmdDuringAct_ = false;
                UpdateTarget( true, false );	// 次コマンド直ぐに起動の為、取りあえず先に選択したキャラをとる。
                PlayerTargetSelectMode(AutoMode.Enable);
                return;
            }

            // Waits for a process built during init, such as the charm sequence, before handling
            // the command.
            if( process_.valid() && process_.run() )
            {
                return;
            }
            process_.clear();

            isCmdDuringAct_ = false;
            // isCmdInitAuto_ is read once and then cleared, so it affects only the first Proc
            // after init.
            bool isAuto = AutoMode.Enable || isCmdInitAuto_;
            UpdateTarget( true, !isAuto );
            showEnemyDetail();
            isCmdInitAuto_ = false;
            if( isAuto )
            {
                if(!(action_.IsSpSkill))
                {
					ModelDevil order_ = action_.Unit;
					if( order_ != null && !order_.IsHelper && !(action_.command_.IsChange) )
                    {
						bool isTalk = false;
						// Auto talk needs all of these: no earlier denial, not autoplay with a
						// full devil stock, isCanTalk_ still true, and an auto talk type other
						// than Ignore. When talk starts, the AI command choice below is skipped.
						// Otherwise the AI chooses only if the unit can act.
						if( !IsTalkOnceDenied && !(Peltevex.Game.AutoPlay.Model.isAutoPlay && model_.IsDevilFull) && isCanTalk_ == true && AutoMode.GetTalkAutoType( GetTalkTargetDevil() ) != AutoMode.TalkAutoType.Ignore )
						{
							isTalk = true;
							GotoTalk();
						}
                        if( !isTalk && order_.IsActable() )
                        {
                            AutoMode.SelectAIAuto(model_, action_);
                        }
                    }
                }
            }
			// After the battle-mode hook, a command that is still None returns. Proc then runs
			// again on a later frame until a command appears.
			battleMode_.OnPlayerCommand_Proc1();
            if(  action_.command_.IsNone ) return;
            // A manual choice refreshes the group's AI auto state. Auto choices leave it as it is.
            if( !(isAuto) )
            {
                model_.PlayerGroup.AIAutoRefresh();
            }
            // Change goes back to the group via ReturnGroup. ItemUse and every other type go
            // through PlayerTargetSelectMode.
            switch( action_.command_.Type )
            {
            case CommandType.None: 
                break;
            case CommandType.Change:
                mode_.set(State.ReturnGroup);
                break;
            case CommandType.ItemUse:
			default:
                PlayerTargetSelectMode( isAuto );
                break;
            }
        }
        
        /// <summary>
        /// Clears both command flags, turns off the calculated camera, stops the camera manager and
        /// clears the target highlight.
        /// </summary>
        private void PlayerCommand_Term()
        {
            isCmdDuringAct_ = false;
            isCmdInitAuto_ = false;
            
            view3D_.SetUseCalcCameraParam( false );
            view3D_.viewCameara.Manager.stop();
            viewUi_.UpdateTargetView(-1);
            // The talk icon stays when moving on to PlayerAction. There PlayerAction_Init hides it
            // unless the command is a pass.
            if( mode_.isState( State.PlayerAction ) == false )
            {
                HideTalkIcon();
            }
        }
        
        private bool IsPlayerCommandMode()
        {
            // True only after PlayerCommand_Proc has cleared isCmdDuringAct_, meaning the menu is
            // actually waiting for input.
            return( mode_.isState( State.PlayerCommand ) && isCmdDuringAct_ == false );
        }
        
        //====================================
        // BattleMode_PlayerAction
        private void PlayerAction_Init()
        {
            // Clearing the back flag makes the next PlayerCommand_Init run fully. Talk is disabled
            // for the rest of this action.
            isTargetSelectBack_ = false;

            isCanTalk_ = false;
            bool chainTrigger = action_.IsChainSkill();
            // The SP skill state is read before calcAction and createAction run. The press turn
            // branch below then uses the value from the start of the action.
            ObscuredBool isSpecialSkill = IsSpSkillExist;

            UpdateLivingList( );
            // Sets the bonus turn flag when a half press turn is present, before calcAction runs
            // on action_.
            action_.isBonusTurn_ = model_.PlayerGroup.PressTurn.hasHalf();
            ActionEffect.calcAction( action_ );
            if( !(action_.command_.IsPass) )
            {
			      HideTalkIcon();
            }

            // The action's 3D sequence is built after calcAction. PlayerAction_Proc then runs it
            // until it finishes.
            process_ = view3D_.createAction( action_, viewUi_, model_.EnemyGroup.Summoner, program_ );
            if( !action_.command_.IsPass )
            {
                viewUi_.HidePlayer( false );
            }
            // SP skills call PressturnSkill twice, with true then false. Other actions consume a
            // turn through consumeTurn, except during a chain or for a pass skill, where nothing
            // is consumed here.
            if( ( bool )isSpecialSkill )
            {
                ActionEffect.PressturnSkill( action_, true );
                ActionEffect.PressturnSkill( action_, false );
            }
            else if(!chainTrigger && !SkillActive.IsPassSkill( action_.command_.Skill) )
            {
                ActionEffect.consumeTurn( action_ );
            }
            viewUi_.RefreshPlayerInfo( model_.PlayerGroup, false, true, true );
            
            // SP skill devils are made active and their status view is moved up. Any action that
            // is not an SP skill only sets the active unit.
            if( action_.IsSPSkillDevil )
            {
                viewUi_.SetActiveUnit( action_.Unit );
                viewUi_.ViewStatus.MoveUp();
            }
            if( !( bool )isSpecialSkill )
            {
                viewUi_.SetActiveUnit( action_.Unit );
            }
        }
        
        private void PlayerAction_Proc()
        {
            // Moves on only when the action process has finished and the 3D turn animation has
            // ended. Until then it returns each frame.
            if( !process_.run() )
            {
                if( !(view3D_.IsTurnAnimEnd()) ) return;
                process_.clear();
                // Adds one to the player action count kept by the Cheat DataManager.
                BattleCommon.Singleton<Peltevex.Scenes.Battle.Cheat.DataManager>.Instance.IncValue( Peltevex.Scenes.Battle.Cheat.DataManager.Type.PlayerActCnt, true );
                if( action_.IsCommandItem )
                {
                    // After an item use, the unit's Uniq (or 0 when there is no unit) is stored.
                    // The next PlayerCommand_Init for that unit then skips its condition refresh.
                    gameManager_.PlayerData.IsNextNoActChange = (CodeStage.AntiCheat.ObscuredTypes.ObscuredLong)( (action_.Unit != null) ? action_.Unit.Uniq : 0 );
                }

                // Moves on in this order. A boss follow death ends the wave. All enemies dead ends
                // the wave unless the battle mode hook returns true. All players dead ends the
                // wave. Otherwise the target is adjusted and skill flow continues.
                if( action_.IsBossFollowDie() )
                {
                    this.mode_.init( State.WaveEnd );
                }
                else
                {
                    if( model_.EnemyGroup.isAllDead() )
                    {
                        if( !battleMode_.OnPlayrAction_ProcEnemyAllDead( ) )
                        {
                            this.mode_.init( State.WaveEnd );
                        }
                    }
                    else
                    {
                        if( model_.PlayerGroup.isAllDead() )
                        {
                            this.mode_.init( State.WaveEnd );
                        }
                        else
                        {
                            adjustTarget( );
                            // With an SP skill active, any further skill returns to PlayerSelect.
                            // Otherwise the SP skills are inserted, SP conditions are removed, and
                            // the state becomes SpecialSkillEnd.
                            if( ( bool )IsSpSkillExist )
                            {
                                if( action_.NextSkill( ) )
                                {
                                    this.mode_.init( State.PlayerSelect );
                                }
                                else
                                {
                                    this.conditionalManager_.InsertSkill( model_, spSkill_.Head, spDevilSkill_.List );
                                    this.conditionalManager_.AllRemoveSpCond();
                                    this.mode_.init( State.SpecialSkillEnd );
                                }
                            }
                            else
                            {
                                if( !(action_.NextSkill( )) )
                                {
                                    // When no skill follows, both branches gather devil and
                                    // summoner conditional skills and go to PlayerSummonerSkill.
                                    // The only difference is that an empty press turn first lets
                                    // the battle mode hook take over by returning true.
                                    if( model_.PlayerGroup.PressTurn.isEmpty() )
                                    {
                                        if( !battleMode_.OnPlayerAction_PressturnEmpty( ) )
                                        {
                                            this.conditionalManager_.GetSkill( this.model_, this.spDevilSkill_.List );
                                            this.conditionalManager_.GetSkill( this.model_, this.spSummonerSkill_.List );
                                            this.conditionalManager_.AllRemoveSpCond();
                                            this.mode_.init( State.PlayerSummonerSkill );
                                        }
                                    }
                                    else
                                    {
                                        this.conditionalManager_.GetSkill( model_, spDevilSkill_.List );
                                        this.conditionalManager_.GetSkill( model_, spSummonerSkill_.List );
                                        this.conditionalManager_.AllRemoveSpCond();
                                        this.mode_.init( State.PlayerSummonerSkill );
                                    }
                                }
                                else
                                {
                                    this.mode_.init( State.PlayerSelect );
                                }
                            }
                        }
                    }
                }
            }
        }
        
        
        private void PlayerAction_Term()
        {
            // The living list and player info are refreshed after the action, before the active
            // markers are cleared.
            UpdateLivingList( );
            viewUi_.RefreshPlayerInfo( model_.PlayerGroup, false, false, true );
            viewUi_.SetDeactivePlayer(  );
            if( !action_.command_.IsPass )
            {
                viewUi_.ClearPlayAction();
            }
            viewUi_.ActiveClear( );
            // Outside WaveEnd the camera callback is set to reset player positions again. On
            // WaveEnd, MissionManager's AttributeFinish is called instead.
            if( !mode_.isState( State.WaveEnd ) )
            {
                view3D_.OnCameraChange = delegate {
                    view3D_.resetUnitPositions( ModelGroup.GroupType.Player, model_.EnemyGroup.findBossOrGateKeeper( ) != null );
                };
            }
            else
            {
                BattleCommon.Singleton<MissionManager>.Instance.AttributeFinish();
            }

            // アシストピックの判定。
            // チェインスキルの１と２は判定を飛ばしたい
            if( action_.command_.IsSkill && !action_.IsNextChainSkill( ) ) {
				// isForceAssist_ becomes true if any skill in the list reports GetOtherBool(4). It
				// is only ever set here, never cleared.
				List<Peltevex.Http.DevilSkill.SCObsBD> skill_list = action_.command_.SkillList;
				if (skill_list != null) {
					foreach (Peltevex.Http.DevilSkill.SCObsBD skill in skill_list) {
						if (skill != null && skill.active != null && skill.active.GetOtherBool(4))
						isForceAssist_ = true;
					}
				}
            }

            // Keeps the talk icon only if the state is already back in an input-ready
            // PlayerCommand.
            if( IsPlayerCommandMode() == false ) {
                HideTalkIcon();
            }
        }
        
        /// <summary>
        /// Picks how the target is chosen from the command type and the skill's target value, then
        /// goes either straight to PlayerAction or to a target selection state. isSelect is true
        /// for auto or helper units outside chains and SP skills. It stops skill target 3 from
        /// prompting, and it skips choosing the enemy at TargetEnemyIndex, so action_ keeps
        /// whatever target it already holds.
        /// </summary>
        private void PlayerTargetSelectMode( bool isAuto )
        {
            targetSelectMode = TargetSelectMode.None;
            bool isSelect  = false; // オートの時、ユーザーの入力無しで決まったターゲットで進めてしまう場合のフラグ。
            bool ssDevil   = action_.IsSpSkill;
            ModelDevil cur = action_.Unit;
            if( isAuto )
            {
                // オートの時も人間系は選択してもらう分岐を使い、その中で自動の時は強制的に対象を設定する。 
				if( !action_.IsChainSkill( ) && !ssDevil )
				{
					isSelect = true;
				}
            }
            
			if( cur.IsHelper )
			{
				if( !action_.IsChainSkill() && !ssDevil )
				{
					isSelect = true;
				}
			}
			
            // skill is read for every command type. It is dereferenced only in the Skill and
            // ItemUse cases.
            Peltevex.Http.DevilSkill.SCObsBD skill = action_.command_.Skill;
            switch(action_.command_.Type)
            {
            case CommandType.Attack:
            case CommandType.Pass:
            default:
                break;
                
            case CommandType.Skill:
                // For skills, only target value 3 opens party selection, and only without
                // isSelect. Every other value chooses its target without a prompt.
                switch( skill.active.target )
                {
	                case 0  : /* 敵特定 */       break;
	                case 1  : /* 敵単体 */       break;
	                case 2  : /* 敵範囲 */       break;
	                case 3  : /* 味方特定 */     if( !isSelect ){ targetSelectMode = TargetSelectMode.PlayerSelect; }break;
	                case 4  : /* 味方単体 */     break;
	                case 5  : /* 味方全員 */     break;
	                default : break;
                }
                break;
            case CommandType.ItemUse:
                // Items prompt even under auto: target 0 opens enemy selection and target 3 opens
                // party selection, whatever isSelect is.
                switch( skill.active.target )
                {
	                case 0  : /* 敵特定 */       targetSelectMode = TargetSelectMode.EnemySelect; break;
	                case 1  : /* 敵単体 */       
	                case 2  : /* 敵範囲 */       break;
	                case 3  : /* 味方特定 */     targetSelectMode = TargetSelectMode.PlayerSelect; break;
	                case 4  : /* 味方単体 */
	                case 5  : /* 味方全員 */     break;
	                default : break;
                }
                break;
            }
            
            switch( targetSelectMode )
            {
            // No prompt: a chain single target or a forced target is kept as set. A charmed unit
            // that is not an SP skill devil gets its charm-driven target. Otherwise, without
            // isSelect, the enemy at TargetEnemyIndex is chosen.
            case TargetSelectMode.None:
                // チェインスキル以降ですでに対象が決められているもの
                // + 敵１体を対象に取るスキルの時にもう設定してしまう
                if( action_.SetChainSkillSingleTarget( skill ) )
                {
                    
                }
                else if( action_.IsForceTarget )
                {
                    
                }
                // ここは操っている対象のチャームがかかってるか判定
                else if( cur != null && !ssDevil && cur.Conditions.hasType( Conditional.Devil.Type.Charm ) )
                {
                    action_.selectTargetCharmed(model_.PlayerGroup, model_.EnemyGroup );
                }
                else if( !isSelect )
                {
                    ModelGroup targetGroup = model_.EnemyGroup;
                    action_.selectTarget( targetGroup.getOrderByIndex( TargetEnemyIndex ), model_.PlayerGroup, targetGroup );
                }
                
                // The action name shows for 10 seconds, or 1 second for a pass.
                float dispTime = 10f;
                if( action_.command_.IsPass )
                {
                    dispTime = 1f;
                }
                viewUi_.PlayAction( ref action_.command_, dispTime );
                mode_.init( State.PlayerAction );
                break;
                
            case TargetSelectMode.PlayerSelect:
                // Charmed units never get the prompt. Their target comes from selectTargetCharmed,
                // and the action starts at once.
                if( cur != null && cur.Conditions.hasType( Conditional.Devil.Type.Charm ) )
                {
                    action_.selectTargetCharmed(model_.PlayerGroup, model_.EnemyGroup );
                    viewUi_.PlayAction( ref action_.command_, DefaultActionDispTime );
                    mode_.init( State.PlayerAction );
                }
                else
                {
                    mode_.set( State.TargetSelectPlayer );
                }
                break;
                
            case TargetSelectMode.EnemySelect:
                if( cur != null && cur.Conditions.hasType( Conditional.Devil.Type.Charm ) )
                {
                    action_.selectTargetCharmed(model_.PlayerGroup, model_.EnemyGroup );
                    viewUi_.PlayAction( ref action_.command_, DefaultActionDispTime );
                    mode_.init( State.PlayerAction );
                }
                else
                {
                    mode_.set( State.TargetSelectEnemy );
                }
                break;
            }
        }
        
        private void TargetSelectEnemy_Init()
        {
            // Starts with no enemy chosen and no highlight, and shows the enemy-target prompt.
            TargetEnemyIndex = -1;
            viewUi_.UpdateTargetView(-1);
            viewUi_.PlayAction( TALVORA.Text.Manager.GetText("battle_target_enemy"), 0, DefaultActionDispTime );
        }
        
        private void TargetSelectEnemy_Proc()
        {
            // The index is reset every frame, so only a touch on this frame can select.
            TargetEnemyIndex = -1;
            
            // flags_[FlagTargetTouched] marks a touch. Index -1 means no enemy was hit, or the touched enemy has
            // no unit.
            if( flags_[ FlagTargetTouched ] == true )
            {
                // Turns the touch position into an enemy index by a ray test from the screen.
                TargetEnemyIndex = view3D_.testRayEnemiesFromScreen( touchPosition_ );

                if( 0 <= TargetEnemyIndex )
                {
                    // 攻撃可能エネミー。
                    Peltevex.Sys.Sound.SE.Player.Play( Peltevex.Sound.SE_SYS_CMN.SYS_SELECT_NRM );

                    // The index hit a unit, so it becomes the target and the action starts. The
                    // display time rule matches the one in PlayerTargetSelectMode.
                    ModelDevil devil = model_.EnemyGroup.getUnitByIndex( TargetEnemyIndex );
                    if( null != devil )
                    {
                        viewUi_.ClearPlayAction();
                        action_.selectTarget( model_.EnemyGroup.getOrderByIndex( TargetEnemyIndex ), model_.PlayerGroup, model_.EnemyGroup );
				        {
				            float dispTime = DefaultActionDispTime;
				            if( action_.command_.IsPass )
				            {
				                dispTime = 1f;
				            }
					        viewUi_.PlayAction(ref action_.command_, dispTime);
				        }
                        mode_.set( State.PlayerAction );
						return;
                    }
                }

                // A touch that selects nothing returns to the command menu, except during an SP
                // skill, where selection just keeps waiting. isTargetSelectBack_ makes the
                // re-entered PlayerCommand_Init skip its work.
                if( !( bool )IsSpSkillExist )
                {
                    viewUi_.ClearPlayAction();
                    isTargetSelectBack_ = true;
                    action_.command_.reset();
                    ShowTalkIcon();
                    viewUi_.SetActivePlayer( action_.Unit.Order );
                    mode_.set( State.PlayerCommand );  // メニューに戻る
                }
            }
        }
        
        private void TargetSelectEnemy_Term()
        {
        }
        
        private void TargetSelectPlayer_Init()
        {
            // A skill whose heal has ressurect above 0 lists dead party members as targets. All
            // other skills list living members.
            viewUi_.RemovePlayerAndCommand(  );
            Peltevex.Http.DevilSkill.SCObsBD skill = action_.command_.Skill;
            if( skill.active.heal != null && 0 < (sbyte)skill.active.heal.ressurect )
            {
                viewUi_.ViewStatus.EnableDeads( this.model_.PlayerGroup );
                viewUi_.ViewStatus.TargetActiveDeads( this.model_.PlayerGroup );
            }
            else
            {
                viewUi_.ViewStatus.EnableAlives( this.model_.PlayerGroup );
                viewUi_.ViewStatus.TargetActiveAlives( this.model_.PlayerGroup );
            }
            
            viewUi_.PlayAction( TALVORA.Text.Manager.GetText("battle_target_party"), 0, DefaultActionDispTime );
            target_ = null;
            // Clears the chosen target and the touch flag, so a touch from an earlier state cannot
            // confirm this selection.
            flags_[ FlagTargetTouched ] = false;
        }
        
        private void TargetSelectPlayer_Proc()
        {
            // flags_[FlagTargetTouched] is cleared in Init, so this waits until a fresh confirm event is received.
            if( flags_[ FlagTargetTouched ] == false )
            {
                // 決定ボタン押下のイベントまで留置。
                return;
            }
            Peltevex.Http.DevilSkill.SCObsBD skill = action_.command_.Skill;
            // When heal data exists with ressurect not negative, the status view goes back to
            // showing living members before the outcome is handled.
            if( skill.active.heal != null && 0 <= (sbyte)skill.active.heal.ressurect )
            {
                viewUi_.ViewStatus.EnableAlives( model_.PlayerGroup );
            }
            // A confirm with a chosen member starts the action on that member. A confirm without
            // one goes back to the menu, unless an SP skill is active.
            if( null != target_ )
            {
                viewUi_.ClearPlayAction();
                action_.selectTarget( model_.PlayerGroup.getOrderByIndex( target_.Index ), model_.PlayerGroup, model_.EnemyGroup );
		        {
					float dispTime = DefaultActionDispTime;
					if( action_.command_.IsPass )
					{
						dispTime = 1f;
					}
		            viewUi_.PlayAction( ref action_.command_, dispTime );
		        }
                mode_.set( State.PlayerAction );
            }
            else
            {
                if( !( bool )IsSpSkillExist )
                {
                    viewUi_.ClearPlayAction();
                    isTargetSelectBack_ = true;
                    action_.command_.reset();
                    ShowTalkIcon();
                    viewUi_.SetActivePlayer( action_.Unit.Order );
                    mode_.set( State.PlayerCommand ); // メニューに戻る
                }
            }
        }
        
        private void TargetSelectPlayer_Term(  )
        {
            // Restores the command UI and drops the chosen member on leaving party selection.
            viewUi_.InitCommand(  );
            target_ = null;
        }

        private void PlayerBuffDebuffUpdate()
        {
            // Builds reset messages for player buffs on their last turn, then lets the group
            // update and count down its buffs, and shows the result.
            GameManager gameManager = BattleCommon.Singleton<GameManager>.Instance;
            bool           isPlayerTurn = gameManager.IsPlayerTurn;
            ModelDevil.Buff buff  = model_.PlayerGroup.getBuffInfo();
            List<string> list = new List<string>();
            // True when isPlayerTurn and isChantPlayer differ. For example, on the player's turn a
            // buff cast by the enemy side counts, and on the enemy's turn a buff cast by the
            // player counts.
            System.Func<bool, bool> func = (bool isChantPlayer) => isPlayerTurn && isChantPlayer == false || isPlayerTurn == false && isChantPlayer;

            // A buff with a turn count of 1 and a nonzero value (positive or negative) adds a
            // reset message.
            if( (sbyte)buff.atkTurn_ == 1 && func(buff.isAtkChantPlayer_) )
            {
                if( 0 < (sbyte)buff.atk_ || (sbyte)buff.atk_ < 0 )
                {
                    list.Add( Const.Text.BuffAtkReset( Const.Text.Name(true) ) );
                }
            }
            if( (sbyte)buff.vitTurn_ == 1 && func(buff.isVitChantPlayer_) )
            {
                if( 0 < (sbyte)buff.vit_ || (sbyte)buff.vit_ < 0 )
                {
                    list.Add( Const.Text.BuffVitReset( Const.Text.Name(true) ) );
                }
            }
            if( (sbyte)buff.agiTurn_ == 1 && func(buff.isAgiChantPlayer_) )
            {
                if( 0 < (sbyte)buff.agi_ || (sbyte)buff.agi_ < 0 )
                {
                    list.Add( Const.Text.BuffAgiReset( Const.Text.Name(true) ) );
                }
            }
            // Messages are sent only when at least one exists. They are built from the buff state
            // before checkBuffStatus and decBuffTurn run.
            if( 0 < list.Count )
            {
                EventManager.SafeTrigger( new UI.EventBattleInfo { enumerator = list.GetEnumerator() } );
            }
            model_.PlayerGroup.checkBuffStatus( );
            model_.PlayerGroup.decBuffTurn();
            // The buff info is read again after the countdown, so the UI shows the new values.
            buff = model_.PlayerGroup.getBuffInfo();
            viewUi_.SetPlayerBuff( buff );
        }
        
        //==================================
        // startSpecialCut
        private bool IsStartSpecialCut()
        {
            // The special opening cut plays for a rare devil or for PVP. Otherwise it does not.
            if( IsExistRareDevil() )
            {
                return true;
            }
            if( this.model_.IsPVP )
            {
                return true;
            }
            return false;
        }
        
        //==================================
        // LoadInit
        private void LoadInit_Init()
        {
            // The group is initialised before the UI reads the model. Player info is set up as a
            // concurrent process that LoadInit_Proc runs.
            model_.PlayerGroup.Init();
            viewUi_.Initialize( model_ );    
            Peltevex.Common.Flow.Concurrent collection = program_.concurrent();
            collection.Add( viewUi_.SetPlayerInfo(model_.PlayerGroup) );
            process_ = program_.build( collection );
        }
        
        private void LoadInit_Proc()
        {
            // When the load process has finished, the state moves to BattleStart.
            if( !( process_.run() ) )
            {
                process_.clear();
                mode_.set( State.BattleStart );
            }
        }
        
        private void LoadInit_Term( )
        {
            // Clears the uGUI group "load" when leaving the load state.
            TALVORA.uGUI.Manager.ClearGroup( "load" );
        }
        
        private void onLoadFinished()
        {
            // Sets up and forms the enemy group, then hides every unit before the drama or wave
            // start.
            view3D_.setupGroup( model_.EnemyGroup, viewUi_ );
            view3D_.changeEnemyFormation( true );
            view3D_.hideAllUnits();

            // The drama-skip preference defaults to true when it is unset.
            bool isDramaSkip = Peltevex.Common.Static.getPrefBool( Peltevex.Common.Static.PrefKey.DramaSkip, true );
            // The pre-battle drama plays when one is named and it is unread, or when skipping is
            // turned off. For example, a drama already read with skip on goes straight to
            // WaveStart.
            if( !string.IsNullOrEmpty( model_.DramaBefore ) &&
                (  model_.IsDramaReadBefore == false || isDramaSkip == false  ) )
            {
                flags_[ Flag.DramaBefore ] = true;
                mode_.set( State.DramaConnect );
            }
            else
            {
                mode_.set( State.WaveStart );
            }
        }
        
        //==================================
        // LoadNext
        private void LoadNext_Init( )
        {
            // A boss or gatekeeper makes the wave a Boss wave. The BGM changes only when that type
            // differs from the current wave type.
            ModelDevil boss = model_.EnemyGroup.findBossOrGateKeeper();
            GameData.WaveData.Type waveType = ( boss != null ) ? GameData.WaveData.Type.Boss : GameData.WaveData.Type.Normal;
            if( waveType != gameManager_.Wave.WaveType )
            {
                if( waveType == GameData.WaveData.Type.Normal )
                {
                    // ボスではなくなったら通常BGM.
                    gameManager_.Sound.ChangeBGM( "bgm_btl_normal" );
                }
                else
                {
                    // ボスならボスBGM.
                    gameManager_.Sound.ChangeBGM( "bgm_btl_boss" );
                }
            }
            // Continues into the same group setup and drama check used after the first load.
            onLoadFinished();
        }

        private void LoadNext_Term( )
        {
        }
    }
}
