/*
 * Runs the home screen and the queue of popups shown when it opens. The first OnStart builds the
 * view, the player info views and the helper controls. It then queues one coroutine step per
 * pending item in the model: notice, login bonus, PvP results, offers, daily prizes and effects,
 * AR reward, tutorial and download prompt. StartControl runs these steps one at a time, turning
 * home input off for each, and calls itself again when a step finishes; once the queue is empty it
 * wires the buttons and enables the menu, chat and side controls. Separately, a state machine
 * driven from Update scrolls the banner every ten seconds and shows pending reward messages.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Peltevex
{
	namespace Scenes
	{
		namespace Home
		{
			/// <summary>
			/// OnStart reads model_ at every step, so scene_ and model_ must be set before it runs.
			/// Awake must have run before OnStart, because OnStart calls mode_.set.
			/// </summary>
			public class Control : MonoBehaviour
			{
                // -------------------------------------------------
//		enum	定義

                enum State
                {
                    None,

                    Init,
                    /// <summary>
                    /// Wait counts unscaled time toward scroll_time and shows pending reward
                    /// messages; Change forces one banner scroll and goes straight back to Wait.
                    /// </summary>
                    Wait,
                    Change,

                    Term
                }
				
//		define	定義

                const int CONVERT_MIN = 60;
                /// <summary>
                /// Together with CONVERT_MIN (minutes per hour), these turn clock fields into
                /// milliseconds, for example 1 h = 60 * 60 * 1000 = 3,600,000 ms, to match the
                /// millisecond clientTime they are compared with.
                /// </summary>
                const int CONVERT_SEC = 60;
                const int CONVERT_MS = 1000;
                
                // -------------------------------------------------
//		protected	メンバ変数
	
                Scene scene_;
                Model model_;
                /// <summary>
                /// view_ also marks the first start: OnStart builds everything only while view_ is
                /// null, and later calls take the else branch.
                /// </summary>
                View view_;

                /// <summary>
                /// The initial true is overwritten by CheckGdOpen in the first OnStart, before the
                /// value is passed to View.Create.
                /// </summary>
                bool is_gd_open = true;

                TALVORA.Common.Mode mode_ = null;
                /// <summary>
                /// Seconds, counted in unscaled time, since the last forced scroll or manual banner
                /// change; Wait_Proc compares it with scroll_time.
                /// </summary>
                float banner_timer = 0.0f;

                const int scroll_time = 10;

                /// <summary>
                /// Cursor into model_.daily_prizes for the dialog on screen. Only NextDailyPrize
                /// advances it, and nothing here sets it back.
                /// </summary>
                int idx_daily_prize = 0;
                int idx_daily_effect = 0;

                Game.MainMenu.Control mainMenu = null;

                /// <summary>
                /// Handle of the running HomeSequenceStart wrapper. It is non-null only while a
                /// step runs, so OnDestroy can stop it.
                /// </summary>
                IEnumerator coroutineHomeSequenceStartFunc = null;

                /// <summary>
                /// Queue of step enumerators built in the first OnStart. The front entry is the
                /// next step, and StartControl removes it when launching it.
                /// </summary>
                List<IEnumerator> coroutineHomeSequence = new List<IEnumerator>();

                Game.ChallengeTask.Control challengeTask = null;

                Game.Offer.Control offer_ctrl = null;

                /// <summary>
                /// These two views are the daily dialogs on screen. The Next* methods close them
                /// and set them to null before the next one opens.
                /// </summary>
                Game.RewardDialog.View daily_prize_view = null;
                Game.RewardDialog.ContinueView daily_continue_view = null;

                Game.Home.ShortCutControl shortCutControl = null;

//		public	メソッド

                public void OnInit()
                {
                }
                
                
                public void OnStart()
                {
                    if( mainMenu == null )
                    {
                        mainMenu = Game.MainMenu.Control.OpenWithoutOpenButton
                        (
                            Game.MainMenu.Scene.Home,
                            model_.menus
                        );
                        // Stop keeps the menu inactive while the popup steps run. StartControl
                        // calls Start only after the queue has emptied.
                        Game.MainMenu.Control.Stop();
                    }

                    if( view_ == null )
                    {
                        // The chat is created once here, switched by StartControl/StopControl
                        // through EnableControl and DisableControl, and closed in
                        // OnOverrideDestroy.
                        Game.Chat.Control.Create( Game.Chat.Scene.Normal );
                        
                        GameObject obj = GameObject.FindGameObjectWithTag( "scene_root" );
                        // The array holds one image path per party slot. A slot whose devil
                        // FindDevil cannot resolve stays null, so indices still line up with
                        // model_.party when ModelView.Setup reads them.
                        string[] model_path = new string[ model_.party.Length ];
                        for( int i = 0; i < model_.party.Length; i++ )
                        {
                            int idx = i;
                            Http.Devil.SCBD emb = Common.Context.FindDevil( model_.party[ idx ] );
    	                    if( emb == null ) continue;
                            model_path[ idx ] = emb.img;
                        }

                        if( obj != null )
                        {
                            // Reparenting the tagged scene root puts the model display under this
                            // object, so Unity destroys it together with this object.
                            obj.transform.SetParent( transform );
                            ModelView model = obj.GetComponentInChildren< ModelView >();
                            model.Setup( model_path );
                        }

                        is_gd_open = CheckGdOpen();

                        view_ = View.Create( model_.party, model_.friendRequestCount, model_.presentNum, model_.missionCount, 
                                            is_gd_open, model_.banners, model_.shortCut, Common.InAppPurchase.Control.ofr_gch, 
                                            model_.notifications, model_.is_ofr, model_.is_new_ofr );
                        Http.User.SCUser user = Game.PlayerInfo.Model.User;
                        Game.PlayerInfo.SymbolView.Create(user.smn_id, user.rnk, user.nlv_exp, user.clv_exp, user.exp, user.lv, view_.transform, false);
                        Game.PlayerInfo.ResourceView.Create(Game.PlayerInfo.ResourceView.TrsType.Normal, view_.transform, TALVORA.uGUI.Layer.Overlay);
                        // Entering Wait starts the banner timer loop that Update drives through
                        // mode_.proc.
                        mode_.set( State.Wait );

                        // Both helper controls are created only on the first start. StartControl
                        // enables them and StopControl disables them.
                        challengeTask = new Game.ChallengeTask.Control(model_.challengeTask, model_.challenge_task_reward_num, view_.GetTrsChallengeTaskRoot() );

                        shortCutControl = new Game.Home.ShortCutControl( model_.shortCut, new Game.Home.ShortCutControl.Param( view_.TrsMissionOrder, view_.TrsMissionDaily, view_.TrsEventMission ) );

                        // Calling these iterator methods only builds enumerators; none of their
                        // bodies run until HomeSequenceStart starts them, so they read model_ and
                        // scene_ at that later time. Steps play in the order they are added here,
                        // so a login notice always comes before the login bonus and the download
                        // prompt comes last.
                        if (model_.isAfterLogin) {
                            coroutineHomeSequence.Add(AddSceneNotice());
                        }

                        // The login bonus step is queued when any one of its three parts is
                        // present.
                        if( model_.login_bonus != null &&
                            ( model_.login_bonus.evts != null || model_.login_bonus.limited != null || model_.login_bonus.regular != null ) )
                        {
                            coroutineHomeSequence.Add( AddSceneLoginBonus() );
                        }

                        if( model_.pvp_tier != null )
                        {
                            coroutineHomeSequence.Add( CreatePvpTierView() );
                        }

                        if( model_.pvp_rank != null )
                        {
                            coroutineHomeSequence.Add( CreatePvpTierRankView() );
                        }

                        if( model_.reccomend_item != null )
                        {
                            coroutineHomeSequence.Add( AddSceneReccomendItem() );
                        }

                        if( model_.growup_offer_id != 0 )
                        {
                            coroutineHomeSequence.Add( AddSceneGrowupOffer() );
                        }

                        if( model_.offer != null && model_.offer.pcks != null )
                        {
                            coroutineHomeSequence.Add( CreateOffer() );
                        }

                        if( model_.daily_prizes != null )
                        {
                            coroutineHomeSequence.Add( SetDailyPrize() );
                        }

                        if( model_.daily_eff != null )
                        {
                            coroutineHomeSequence.Add( SetDailyEffect() );
                        }

                        if( model_.ar_prize != null )
                        {
                            coroutineHomeSequence.Add( ShowARReward() );
                        }

                        if( model_.igt != null )
                        {
                            coroutineHomeSequence.Add( SetInGameTutorial() );
                        }
                        if( model_.isDownload )
                        {
                            coroutineHomeSequence.Add( DownloadAll() );
                        }
                    }
                    else
                    {
                        // 取得済みだった場合はお知らせを削除
                        if( model_.is_got_growup_offer )
                        {
                            // This runs on every OnStart after the first, when view_ already
                            // exists and no steps are queued.
                            view_.DeleteGrowupNotice( model_.got_id );
                        }
                    }
                }

                /// <summary>
                /// Hands input to the home screen unless steps remain queued. While the queue is
                /// non-empty, each call launches only the front step. When that step ends,
                /// HomeSequenceFinish calls StartControl again. For example, with three queued
                /// steps the method runs four times before it reaches the button wiring below.
                /// </summary>
                public void StartControl()
                {
                    if( coroutineHomeSequence != null &&
                        coroutineHomeSequence.Count > 0 )
                    {
                        // Detail scenes opened from the PvP views set this flag. A StartControl
                        // call that arrives while such a scene is up consumes the flag and
                        // returns, so it neither starts a second step nor re-enables input while
                        // the current step is still waiting.
                        if( scene_.HomeSceneSequenceContinue )
                        {
                            scene_.HomeSceneSequenceContinue = false;
                        }
                        else
                        {
                            HomeSequence();
                            // Removing the front entry here does not lose the step. StartCoroutine
                            // runs HomeSequenceStart synchronously up to its first yield, and by
                            // then it has already started coroutineHomeSequence[0].
                            coroutineHomeSequence.RemoveAt( 0 );
                        }

                        // Returning here leaves every button unbound and the menu stopped until
                        // the whole sequence is done.
                        return;
                    }

                    Game.MainMenu.Control.Start();

                    view_.onClickSPShop = () =>
                    {
                        // The new-offer mark is cleared before the special offer scene opens.
                        model_.is_new_ofr = false;
                        scene_.OnAddScene( "SpecialOffer", new SpecialOffer.Argument() );
                    };

                    view_.onClickPresent = () =>
                    {
                        Sys.Scene.Attribute attr = Sys.Scene.Attribute.Backable;
                        scene_.OnNextScene( "Present", attr );
                    };

                    view_.onClickFriend = () =>
                    {
                        if( Common.Context.IsLock( 4 ) )
                        {
                            Common.Context.DispLockMsg();
                        }
                        else
                        {
                            Sys.Scene.Attribute attr = Sys.Scene.Attribute.Backable;
                            scene_.OnNextScene( "Friend", attr );
                        }
                    };

                    view_.onClickItemList = () =>
                    {
                        Sys.Scene.Attribute attr = Sys.Scene.Attribute.Backable;
                        attr.arg = new ItemList.Argument( 0 );
                        scene_.OnNextScene( "ItemList", attr );
                    };

                    view_.onClickBanner = (trns) =>
                    {
                        Game.Transition.Change( trns );
                    };

                    view_.onChangeBanner = () =>
                    {
                        // A manual banner change restarts the ten-second count, so the automatic
                        // scroll never comes right after the player swipes.
                        banner_timer = 0.0f;
                    };

                    if( shortCutControl != null )
                    {
                        shortCutControl.Enable();
                    }

                    view_.onClickGacha = () =>
                    {
                        Sys.Scene.Attribute attr = Sys.Scene.Attribute.Backable;
                        scene_.OnNextScene( "Gacha", attr );
                    };

                    if( challengeTask != null )
                    {
                        challengeTask.Enable();

                        // Opening the quest list hands control away through the scene, and closing
                        // the task panel hands it back through OnStartControl.
                        challengeTask.onClickQuestList = () =>
                        {
                            scene_.OnStopControl();
                        };

                        challengeTask.onClosed = () =>
                        {
                            scene_.OnStartControl();
                        };

                        challengeTask.onAddPresent = () =>
                        {
                            view_.AddPresentBadge(1);
                        };
                    }
                    Game.Chat.Control.EnableControl();
                }

                /// <summary>
                /// Reverses StartControl and runs before each queued step through HomeSequence. The
                /// view callbacks and the side controls are cleared only when view_ exists; the
                /// main menu and chat are disabled in any case.
                /// </summary>
                public void StopControl()
                {
                    Game.MainMenu.Control.Stop();
                    
                    if( view_ != null )
                    {
                        view_.onClickPresent = null;
                        view_.onClickItemList = null;
                        view_.onClickFriend = null;
                        view_.onClickBanner = null;
                        view_.onChangeBanner = null;
                        view_.onClickGacha = null;
                        view_.onClickSPShop = null;

                        if( challengeTask != null )
                        {
                            challengeTask.Disable();
                            challengeTask.onAddPresent = null;
                        }

                        if( shortCutControl != null )
                        {
                            shortCutControl.Disable();
                        }
                    }
                    Game.Chat.Control.DisableControl();
                }
                
                
                public void OnEnd()
                {
                }
				
                /// <summary>
                /// The Facility button's tutorial tag is reset first. Then the screen moves to
                /// Facility with NoReturn and clearStack set, so home is not kept to go back to.
                /// </summary>
                public void OnClickTutorialFacility()
				{
                    if( mainMenu != null ) mainMenu.ResetButtonTag( Game.MainMenu.View.Type.Facility );

					Sys.Scene.Attribute attr = Sys.Scene.Attribute.NoReturn;
                    attr.clearStack = true;
					attr.arg = new Scenes.Facility.Argument( false, true, false );
					scene_.OnNextScene( "Facility", attr );
				}
                

                public void OnOverrideDestroy()
                {
                    // This closes the chat created in the first OnStart.
                    Game.Chat.Control.Close();
                }

                /// <summary>
                /// Called when a daily prize dialog closes. It closes both dialog kinds, advances
                /// the cursor, and either shows the next prize or ends the step by setting
                /// DoneAddScene. For example, with 3 prizes, closing the third moves the index from
                /// 2 to 3, which fails the length check, so SetDailyPrize's wait ends. The is_close
                /// argument is not read.
                /// </summary>
                public void NextDailyPrize( bool is_close = false )
                {
                    if( daily_prize_view != null )
                    {
                        daily_prize_view.Close();
                        daily_prize_view = null;
                    }

                    if( daily_continue_view != null )
                    {
                        daily_continue_view.Close();
                        daily_continue_view = null;
                    }

                    idx_daily_prize++;
                    if( model_.daily_prizes != null &&
                        idx_daily_prize < model_.daily_prizes.Length )
                    {
                        SetDailyGemDialog();
                    }
                    else if( scene_ != null )
                    {
                        // If model_.daily_prizes becomes null, the step also ends here.
                        scene_.DoneAddScene = true;
                    }
                }

                /// <summary>
                /// Works like NextDailyPrize for daily effects. Effects use only the continue view,
                /// so only that view is closed here.
                /// </summary>
                public void NextDailyEffect( bool is_close = false )
                {
                    if( daily_continue_view != null )
                    {
                        daily_continue_view.Close();
                        daily_continue_view = null;
                    }

                    idx_daily_effect++;
                    if( model_.daily_eff != null &&
                        idx_daily_effect < model_.daily_eff.Length )
                    {
                        SetDailyEffectDialog();
                    }
                    else if( scene_ != null )
                    {
                        scene_.DoneAddScene = true;
                    }
                }

                /// <summary>
                /// Refreshes the notification list from the current offer flags and notifications.
                /// Before the first OnStart builds view_, it does nothing.
                /// </summary>
                public void UpdateNotificationList()
                {
                    if( view_ != null )
                    {
                        view_.UpdateNotificationList( model_.is_ofr, model_.is_new_ofr, Common.InAppPurchase.Control.ofr_gch, model_.notifications );
                    }
                }

                /// <summary>
                /// Reports whether any schedule window contains the current client time. Each
                /// window is rebuilt as milliseconds from today's midnight. For example, start
                /// 12:30 gives (12*60*60 + 30*60)*1000 = 45,000,000 ms added to
                /// GetTodayStartTime(). The first matching window returns true.
                /// </summary>
                private bool CheckGdOpen()
                {
                    Http.Dungeon.SCGDSchedule[] schedules = Common.Context.gd_scheduel;
                    long target_start_at = 0;
                    long target_end_at = 0;

                    for( int i = 0; i < schedules.Length; ++i )
                    {
                        target_start_at = (schedules[i].start_hour * CONVERT_MIN * CONVERT_SEC + schedules[i].start_min * CONVERT_SEC) * CONVERT_MS + GetTodayStartTime();
                        target_end_at = (schedules[i].end_hour * CONVERT_MIN * CONVERT_SEC + schedules[i].end_min * CONVERT_SEC) * CONVERT_MS + GetTodayStartTime();

                        // Both comparisons are strict, so a time exactly at a window's start or
                        // end counts as closed.
                        if( target_start_at < TALVORA.Common.Time.Manager.clientTime
		                    && TALVORA.Common.Time.Manager.clientTime < target_end_at )
                        {
                            return true;
                        }
                    }

                    // An empty schedule array, or one with no window containing the current time,
                    // leads here.
                    return false;
                }

                /// <summary>
                /// 当日0時時刻を取得
                /// </summary>
                private long GetTodayStartTime()
                {
                    System.DateTime dt = TALVORA.Common.Time.Manager.GetDateTime();

                    // This is the time elapsed since midnight according to dt, in milliseconds.
                    // For example, 09:15:30 gives (9*3600 + 15*60 + 30)*1000 = 33,330,000, which
                    // is subtracted from clientTime. The milliseconds of dt are not subtracted, so
                    // any sub-second part of clientTime stays in the result.
                    int time_msec = ( dt.Hour * CONVERT_MIN * CONVERT_SEC + dt.Minute * CONVERT_SEC + dt.Second ) * CONVERT_MS;

                    return TALVORA.Common.Time.Manager.clientTime - time_msec;
                }

                void CreateOfferDialog( Http.Offer.SCOffer offer, System.Action finish = null )
                {
                    // The controller is kept in offer_ctrl so that CreateOffer can take over its
                    // finish callback if it already exists.
                    offer_ctrl = new Game.Offer.Control( offer, true );
                    offer_ctrl.finish = finish;
                }

//		protected	メソッド

                void HomeSequence()
                {
                    // Home input goes off before the step starts, so the home buttons and menu
                    // stay inert while a popup is up.
                    StopControl();

                    coroutineHomeSequenceStartFunc = HomeSequenceStart( HomeSequenceFinish );
                    StartCoroutine( coroutineHomeSequenceStartFunc );
                }
                /// <summary>
                /// Runs the front queued step to completion inside this wrapper, then calls finish.
                /// With an empty queue it just calls finish.
                /// </summary>
                private IEnumerator HomeSequenceStart( System.Action finish )
                {
                    if( coroutineHomeSequence != null &&
                        coroutineHomeSequence.Count > 0 )
                    {
                        yield return StartCoroutine( coroutineHomeSequence[ 0 ] );
                    }

                    if( finish != null )
                    {
                        finish();
                    }
                }
                void HomeSequenceFinish()
                {
                    // The handle is cleared before StartControl, because that call may immediately
                    // store a new handle for the next step.
                    coroutineHomeSequenceStartFunc = null;

                    StartControl();
                }
                /// <summary>
                /// Every step follows the same protocol: clear scene_.DoneAddScene, open a scene or
                /// dialog whose completion sets it, then wait. Here the wait polls every 0.1 s
                /// until the login bonus scene reports done.
                /// </summary>
                private IEnumerator AddSceneLoginBonus()
                {
                    scene_.DoneAddScene = false;

                    Scenes.LoginBonus.Argument arg = new Scenes.LoginBonus.Argument( model_.login_bonus, model_.faqName );
                    scene_.OnAddScene( "LoginBonus", arg );

                    while( !scene_.DoneAddScene )
        		    {
        				yield return new WaitForSeconds( 0.1f );
        			}
                }
                private IEnumerator AddSceneNotice()
                {
                    // This is the same wait protocol, for the notice scene, with no argument
                    // passed.
                    scene_.DoneAddScene = false;

                    scene_.OnAddScene( "Notice", null );

                    while (!scene_.DoneAddScene)
                    {
                        yield return new WaitForSeconds(0.1f);
                    }
                }
                
                private IEnumerator AddSceneReccomendItem()
                {
                    scene_.DoneAddScene = false;

                    // is_reccomend is true only while this PackBuy scene is up, and it is reset
                    // once the scene reports done. An event is tracked before the scene opens.
                    scene_.is_reccomend = true;
                    Common.EventTrackerPluginManager.TrackEvent(Common.EventTrackerPluginManager.Event.PurchaseView2, Common.EventTrackerPluginManager.Param.None, string.Empty);

                    scene_.OnAddScene( "Shop.PackBuy", new Shop.PackBuy.Argument( model_.reccomend_item ) );

                    while( !scene_.DoneAddScene )
                    {
                        yield return new WaitForSeconds( 0.1f );
                    }

                    scene_.is_reccomend = false;
                }

                private IEnumerator AddSceneGrowupOffer()
                {
                    scene_.DoneAddScene = false;

                    // The growup offer scene receives the offer id from the model. The step waits,
                    // polling every 0.1 s, until the scene reports done.
                    scene_.OnAddScene( "GrowupOffer", new GrowupOffer.Argument( model_.growup_offer_id ) );

                    while( !scene_.DoneAddScene )
                    {
                        yield return new WaitForSeconds( 0.1f );
                    }
                }

                /// <summary>
                /// The step ends only when the tier view's onClose fires. Tapping a prize, devil or
                /// skill adds a detail scene on top and sets HomeSceneSequenceContinue, so the
                /// return from that scene does not advance the queue.
                /// </summary>
                private IEnumerator CreatePvpTierView()
                {
                    scene_.DoneAddScene = false;

                    PvpTierView tier_view = PvpTierView.CreateTier( model_.pvp_tier );
                    
                    tier_view.onClose = () =>
                    {
                        scene_.DoneAddScene = true;
                    };

                    tier_view.onPrize = ( prize ) =>
                    {
                        if( prize != null )
                        {
                            scene_.HomeSceneSequenceContinue = true;
                            Sys.Scene.Manager.Add( "ItemSimple", new Scenes.ItemSimple.Argument( prize ) );
                        }
                    };

                    tier_view.onClickDevil = ( devil ) =>
                    {
                        if( devil != null )
                        {
                            scene_.HomeSceneSequenceContinue = true;
                            Sys.Scene.Manager.Add( "DevilSimple", new Scenes.DevilSimple.Argument( devil ) );
                        }
                    };

                    tier_view.onClickSkill = ( skill, is_awk ) =>
                    {
                        if( skill != null )
                        {
                            scene_.HomeSceneSequenceContinue = true;
                            Sys.Scene.Manager.Add( "DevilSkillSimple", new Scenes.DevilSkillSimple.Argument( skill, is_awk ) );
                        }
                    };

                    while( !scene_.DoneAddScene )
                    {
                        yield return new WaitForSeconds( 0.1f );
                    }
                }

                /// <summary>
                /// This version uses the same wiring for the rank view built from model_.pvp_rank.
                /// </summary>
                private IEnumerator CreatePvpTierRankView()
                {
                    scene_.DoneAddScene = false;

                    PvpTierView tier_view = PvpTierView.CreateRank( model_.pvp_rank );
                    
                    tier_view.onClose = () =>
                    {
                        scene_.DoneAddScene = true;
                    };

                    tier_view.onPrize = ( prize ) =>
                    {
                        if( prize != null )
                        {
                            scene_.HomeSceneSequenceContinue = true;
                            Sys.Scene.Manager.Add( "ItemSimple", new Scenes.ItemSimple.Argument( prize ) );
                        }
                    };

                    tier_view.onClickDevil = ( devil ) =>
                    {
                        if( devil != null )
                        {
                            scene_.HomeSceneSequenceContinue = true;
                            Sys.Scene.Manager.Add( "DevilSimple", new Scenes.DevilSimple.Argument( devil ) );
                        }
                    };

                    tier_view.onClickSkill = ( skill, is_skl ) =>
                    {
                        if( skill != null )
                        {
                            scene_.HomeSceneSequenceContinue = true;
                            Sys.Scene.Manager.Add( "DevilSkillSimple", new Scenes.DevilSkillSimple.Argument( skill, is_skl ) );
                        }
                    };

                    while( !scene_.DoneAddScene )
                    {
                        yield return new WaitForSeconds( 0.1f );
                    }
                }

                private IEnumerator DownloadAll()
                {
                    // This step polls every frame rather than every 0.1 s. A dialog value of 1
                    // also moves to the Download scene; any other value just ends the step.
                    scene_.DoneAddScene = false;
                    
                    new Common.UI.Dialog.Control( null, TALVORA.Text.Manager.GetText( "home_download_all" ), null, 
                                                    ( _value ) =>
                    {
                        if( _value == 1 )
                        {
                            Sys.Scene.Attribute attr = Sys.Scene.Attribute.Backable;
                            scene_.OnNextScene( "Download", attr );
                        }
                        scene_.DoneAddScene = true;
                    }, Common.UI.Dialog.Size.Auto, Common.UI.Dialog.Button.OkCancel );

                    while( !scene_.DoneAddScene ) yield return null;
                }

                /// <summary>
                /// If an offer controller already exists, the step takes over its finish callback
                /// instead of opening a second dialog. Otherwise it builds one from model_.offer.
                /// In either case the finish callback ends the step.
                /// </summary>
                private IEnumerator CreateOffer()
                {
                    scene_.DoneAddScene = false;

                    if( offer_ctrl != null )
                    {
                        offer_ctrl.finish = () =>
                        {
                            scene_.DoneAddScene = true;
                        };
                    }
                    else
                    {
                        CreateOfferDialog( model_.offer,() =>
                        {
                            scene_.DoneAddScene = true;
                        });
                    }

                    while( !scene_.DoneAddScene ) yield return null;
                }

                private IEnumerator SetDailyPrize( bool is_first = false )
                {
                    scene_.DoneAddScene = false;

                    // If every prize was already shown, the step ends at once. DoneAddScene stays
                    // false, but HomeSequenceStart still calls finish.
                    if( idx_daily_prize >= model_.daily_prizes.Length ) yield break;

                    // This opens the dialog at the current cursor. Each close goes through
                    // NextDailyPrize, which chains the remaining prizes within this one step.
                    SetDailyGemDialog();

                    while( !scene_.DoneAddScene ) yield return null;

                    if( daily_continue_view != null ) daily_continue_view.Close();
                    if( daily_prize_view != null ) daily_prize_view.Close();
                }

                /// <summary>
                /// Callers keep idx_daily_prize within daily_prizes before calling. An entry with
                /// continue_data gets a ContinueView with a buy option. Any other entry gets a
                /// plain reward view showing its prize, name and end time. Both kinds call
                /// NextDailyPrize when closed.
                /// </summary>
                private void SetDailyGemDialog()
                {
                    if( model_.daily_prizes[ idx_daily_prize ].continue_data != null )
                    {
                        Common.EventTrackerPluginManager.TrackEvent(Common.EventTrackerPluginManager.Event.PurchaseView2, Common.EventTrackerPluginManager.Param.None, string.Empty);
                        daily_continue_view = Game.RewardDialog.ContinueView.Create( 
                                                            model_.daily_prizes[ idx_daily_prize ],
                                                            null,
                                                            ( value ) =>
                                                            {
                                                                NextDailyPrize( false );
                                                            },
                                                            "home" );

                        daily_continue_view.onLongPressItem = ( prize ) =>
                        {
                            if( prize != null )
                            {
                                Peltevex.Sys.Scene.Manager.Add( "ItemSimple", new Scenes.ItemSimple.Argument( prize ) );
                            }
                        };

                        daily_continue_view.onBuy = (item) =>
                        {
                            // is_daily_prize is set before PackBuy opens over the daily dialog.
                            // Unlike the recommend step, this code never sets it back.
                            scene_.is_daily_prize = true;
                            scene_.OnAddScene( "Shop.PackBuy", new Scenes.Shop.PackBuy.Argument( item ) );
                        };
                    }
                    else
                    {
                        daily_prize_view = Game.RewardDialog.View.Create(
                                                            model_.daily_prizes[ idx_daily_prize ].prize,
                                                            ( value ) =>
                                                            {
                                                                NextDailyPrize( false );
                                                            },
                                                            Game.RewardDialog.View.Type.DailyGem,
                                                            "quest_list",
                                                            model_.daily_prizes[ idx_daily_prize ].name,
                                                            model_.daily_prizes[ idx_daily_prize ].term_end_ts);

                        daily_prize_view.onLongPressItem = ( prize ) =>
                        {
                            if( prize != null )
                            {
                                Peltevex.Sys.Scene.Manager.Add( "ItemSimple", new Scenes.ItemSimple.Argument( prize ) );
                            }
                        };
                    }
                }

                private IEnumerator SetDailyEffect( bool is_first = false )
                {
                    scene_.DoneAddScene = false;

                    // The cursor check matches SetDailyPrize. If all entries are skipped
                    // synchronously, DoneAddScene is already true when the wait starts.
                    if( idx_daily_effect >= model_.daily_eff.Length ) yield break;

                    SetDailyEffectDialog();

                    while( !scene_.DoneAddScene ) yield return null;
                }

                /// <summary>
                /// Only effects with continue_data get a dialog; the others are skipped by
                /// recursing through NextDailyEffect. For example, with 3 effects where only index
                /// 2 has continue_data, index 0 skips to 1, 1 skips to 2, and 2 is shown. If none
                /// has continue_data, the cursor passes the end and the step ends.
                /// </summary>
                private void SetDailyEffectDialog()
                {
                    if( model_.daily_eff[ idx_daily_effect ].continue_data != null )
                    {
                        Common.EventTrackerPluginManager.TrackEvent(Common.EventTrackerPluginManager.Event.PurchaseView2, Common.EventTrackerPluginManager.Param.None, string.Empty);
                        daily_continue_view = Game.RewardDialog.ContinueView.Create( 
                                                            null,
                                                            model_.daily_eff[ idx_daily_effect ],
                                                            ( value ) =>
                                                            {
                                                                NextDailyEffect( false );
                                                            },
                                                            "home" );

                        daily_continue_view.onLongPressItem = ( prize ) =>
                        {
                            if( prize != null )
                            {
                                Peltevex.Sys.Scene.Manager.Add( "ItemSimple", new Scenes.ItemSimple.Argument( prize ) );
                            }
                        };

                        daily_continue_view.onBuy = ( item ) =>
                        {
                            scene_.is_daily_prize = true;
                            scene_.OnAddScene( "Shop.PackBuy", new Scenes.Shop.PackBuy.Argument( item ) );
                        };
                    }
                    else
                    {
                        NextDailyEffect( false );
                    }
                }

                /// <summary>
                /// When the dialog is shown, this step waits on DoneAddScene, which the close
                /// button sets. Otherwise it ends after one frame.
                /// </summary>
                private IEnumerator ShowARReward()
                {
                    scene_.DoneAddScene = false;

                    Common.UI.Dialog.Button btn0 = new Common.UI.Dialog.Button();
                            btn0.color = Common.UI.ButtonCommon.Color.Blue;
                            btn0.size = Common.UI.ButtonCommon.Size.Medium;
                            btn0.text = TALVORA.Text.Manager.GetText("common_close");
                            btn0.onClick = () =>
                            {
                                scene_.DoneAddScene = true;
                            };

                    string name, img, sub;
                    // Only the prize name goes into the message. When PrizeToString returns false,
                    // no dialog opens.
                    if (Common.Context.PrizeToString(model_.ar_prize, out name, out img, out sub))
                    {
                        Common.UI.Dialog.View.Create(string.Empty, TALVORA.Text.Manager.GetText("ar_talk_get_reward", name), null, Common.UI.Dialog.Size.Auto, TALVORA.uGUI.Layer.Overlay, new Common.UI.Dialog.Button[] { btn0 });

                        while( !scene_.DoneAddScene ) yield return null;
                    }
                    yield return null;
                }

                /// <summary>
                /// Chooses how to play the model's in-game tutorial by id; the ids 115 and 600 get
                /// their own branches. Every branch ends the step by setting DoneAddScene from its
                /// completion callback. In the drama branches, both the success and the failure
                /// callback of InGameTutorialEnd set it.
                /// </summary>
                private IEnumerator SetInGameTutorial()
                {
                    scene_.DoneAddScene = false;
                    switch ( model_.igt.id )
                    {
                        case 115:
                            {
                                // The challenge task is in tutorial mode only while the drama
                                // plays, and the drama's end callback switches it back.
                                challengeTask.SetInGameTutorial( true );

                                Game.Drama.ViewOnDrama.Create( model_.igt, "001", ( is_skip ) =>
                                {
                                    challengeTask.SetInGameTutorial( false );

                                    // model_.igt.id is read here before igt is cleared below.
                                    // Clearing it first would make this read throw.
                                    Game.Tutorial.TutorialDramaConnect.InGameTutorialEnd( model_.igt.id, is_skip, () =>
                                    {
                                        scene_.DoneAddScene = true;
                                    },
                                    ( detail ) =>
                                    {
                                        scene_.DoneAddScene = true;
                                    });

                                    // Clearing igt means a later OnStart or step does not see this
                                    // tutorial again.
                                    model_.igt = null;
                                }, null, null, false, TALVORA.uGUI.Layer.Overlay, false);
                            }
                            break;

                        case 600:
                            {
                                // The guild button is tagged as the tutorial target, and the tag
                                // is removed in the completion callback.
                                mainMenu.SetButtonTag( Game.MainMenu.View.Type.Guild, "tutorial_tgt_node_0" );

                                Game.Tutorial.Utility.Play( model_.igt, model_.igt.id, "001", null, ( section ) =>
                                {
                                    // This branch leaves model_.igt set and passes it on to the
                                    // Guild scene, which continues at section "002".
                                    scene_.DoneAddScene = true;
                                    mainMenu.ResetButtonTag( Game.MainMenu.View.Type.Guild );

                                    Sys.Scene.Attribute attr = Sys.Scene.Attribute.Backable;
                                    attr.arg = new Scenes.Guild.Argument( model_.igt, "002" );
                                    Sys.Scene.Manager.Change( "Guild", attr, null );
                                }, null, false, TALVORA.uGUI.Layer.Overlay, false);
                            }
                            break;
                        default:
                            {
                                Game.Drama.ViewOnDrama.Create( model_.igt, "001", ( is_skip ) =>
                                {
                                    Game.Tutorial.TutorialDramaConnect.InGameTutorialEnd( model_.igt.id, is_skip, () =>
                                    {
                                        scene_.DoneAddScene = true;
                                    },
                                    ( detail ) =>
                                    {
                                        scene_.DoneAddScene = true;
                                    });

                                    model_.igt = null;
                                }, null, null, false, TALVORA.uGUI.Layer.Overlay, false);
                            }
                            break;
                    }

                    while( !scene_.DoneAddScene ) yield return null;
                }

                private void Wait_Init()
                {
                    // Zeroes the count toward scroll_time, so each Wait period starts a fresh
                    // ten-second interval.
                    banner_timer = 0.0f;
                }
                private void Wait_Proc()
                {
                    // Unscaled time keeps the banner scrolling at the same pace even when
                    // Time.timeScale changes.
                    banner_timer += Time.unscaledDeltaTime;
                    if( banner_timer >= scroll_time )
                    {
                        mode_.set( State.Change );
                    }

                    if( Common.Static.HasNewAtomRewardMessage )
                    {
                        // Each flag is cleared before its dialog is created, so a message is shown
                        // once even though this method runs every frame.
                        Common.Static.HasNewAtomRewardMessage = false;
                        new Common.UI.Dialog.Control(null, Common.Static.AtomRewardMessage, null, null, Common.UI.Dialog.Size.Auto, new Common.UI.Dialog.Button[] { Common.UI.Dialog.Button.Close });
                    }

                    if( Common.Static.HasNewPlaybitRewardMessage )
                    {
                        Common.Static.HasNewPlaybitRewardMessage = false;
                        new Common.UI.Dialog.Control(null, Common.Static.PlaybitRewardMessage, null, null, Common.UI.Dialog.Size.Auto, new Common.UI.Dialog.Button[] { Common.UI.Dialog.Button.Close });
                    }
                }
				
				
                private void Change_Init()
                {
                    // Does one forced scroll, then goes straight back to Wait, which restarts the
                    // count.
                    view_.ForceScrollBanner();
                    mode_.set( State.Wait );
                }
                
                
                private void Term_Init()
                {
                    // Term goes back to None, the same state Awake sets.
                    mode_.set( State.None );
                }
				
//		Unityコールバック
                
                void Awake()
                {
                    // The mode is created here so that it exists before OnStart calls set(Wait)
                    // and before the first Update calls proc.
                    mode_ = TALVORA.Common.Mode.create< State >( this );
                    mode_.set( State.None );
                }
                
                void Update()
                {
                    // Each frame, the mode's proc runs the current state's work, such as the
                    // banner count in Wait_Proc.
                    mode_.proc();
                }

                void OnDestroy()
                {
                    // Stops the wrapper of a step still running when the object is destroyed, so
                    // it does not go on to call StartControl.
                    if( coroutineHomeSequenceStartFunc != null ) StopCoroutine( coroutineHomeSequenceStartFunc );
                }
			}
		}
	}
}
