/*
 * Shows the PvP result page: area names, reward items, tier icon, ranking points, daily win
 * counter and an optional point-bonus balloon. Create builds everything in its before-battle state
 * from the SCPvp data. Each time the page is activated, Play runs as a coroutine: it animates
 * points toward their after values, then plays the win-count effect, the tier-up dialog and the
 * daily bonus reward dialog in that order, waiting on each. onEnableNextButton disables the next
 * button while Play runs and re-enables it at the end. Point thresholds come from Context.pvpTier.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using TALVORA.Text;
using TALVORA.uGUI;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Common.Animation;
using Peltevex.Http;
using Peltevex.Http.Prize;
using Peltevex.Http.Result;
using Peltevex.Http.Battle;
using Peltevex.Sys.UI;
using Peltevex.Sys.Scene;
using Peltevex.Sys.Sound;
using Peltevex.Scenes.Dialog;
using Peltevex.Scenes.Result;
using Peltevex.Scenes.Battle;
using Peltevex.Game;
using Peltevex.Game.Prize;
using Peltevex.Game.Pvp;
using Peltevex.Sound;

namespace Peltevex.Scenes.Result.Page
{
    public class PagePvpView : PageViewBase
    {
        /// <summary>
        /// Seconds the ranking point count-up takes to go from the before value to the after value.
        /// </summary>
        const float countUpTime = 1f ;

        /// <summary>
        /// Called with false when Play starts and with true when it finishes, so the owner can
        /// block moving on until every animation and dialog is closed.
        /// </summary>
        public System.Action<bool> onEnableNextButton ;

        [SerializeField]
        private Animator anim ;
        [SerializeField]
        private Text areaName ;
        [SerializeField]
        private Text areaNameSub ;
        [SerializeField]
        private Text txtGet ;
        [SerializeField]
        private Transform trsRewardRoot ;
        [SerializeField]
        private Transform trsRewardContainsRoot ;
        [SerializeField]
        private Transform trsTierRoot ;
        [SerializeField]
        private Text txtRankPointPlus ;
        [SerializeField]
        private Text txtRankPointNext ;
        [SerializeField]
        private Transform trsWinCountRoot ;
        /// <summary>
        /// Effect anchors indexed by the daily win count minus one. winCountEffectType must have at
        /// least as many entries, because Play reads both arrays with the same index.
        /// </summary>
        [SerializeField]
        private Transform[] trsWinCountEffect ;
        [SerializeField]
        private WinCountEffectType[] winCountEffectType ;

        [SerializeField]
        private Transform trsBonusRoot ;

        private IconTierView    iconTierView ;
        private int           tier_before ;
        private int           tier_after ;
        private int           ranking_point_before ;
        private int           ranking_point_after ;

        /// <summary>
        /// The count-up callback in Play writes currentPoint and addPoint, and Refresh reads them.
        /// currentRank_ is the tier the icon currently shows, so Refresh rebuilds the icon only
        /// when the point total crosses into another tier.
        /// </summary>
        private int           currentPoint ;
        private int           addPoint ;
        private int           currentRank_ ;
        
        private WinCountView   winCountView ;
        private int           daily_bonus_before ;
        private int           daily_bonus_after ;

        private SCPvp pvp_ ;
        private Peltevex.Scenes.Battle.Model battleModel_ ;

        private List< IAnim > animList = new List< IAnim >() ;

        private BonusBalloonView    bonusBalloonView_ ;

        public enum WinCountEffectType
        {
            EffectS ,
            EffectL ,
        }

        public static PagePvpView Create( Peltevex.Scenes.Battle.Model battleModel , Peltevex.Http.Result.SCReward reward , Peltevex.Http.Battle.SCPvp pvp , Transform parent , string group )
        {
            var view = Peltevex.Sys.UI.Manager.Create< PagePvpView >( "Prefabs/Result/result_pvp_ui" , parent , group ) ;
            view.Setup( battleModel , reward , pvp ) ;

            return view ;
        }
        
        public override void Entry()
        {
            // This triggers the Animator field; inside the loop below, anim is the loop variable
            // and refers to each IAnim instead.
            anim.SetTrigger( "entry" ) ;
            
            foreach ( var anim in animList ) {
                anim.Entry() ;
            }
            
            if ( iconTierView != null ) {
                iconTierView.Entry();
            }
            if ( winCountView != null ) {
                winCountView.Entry();
            }

            if ( bonusBalloonView_ != null ) {
                bonusBalloonView_.Entry() ;
            }
        }
        
        public override void Out()
        {
            foreach ( var anim in animList ) {
                anim.Out() ;
            }
            
            if ( iconTierView != null ) {
                iconTierView.Out();
            }
            if ( winCountView != null ) {
                winCountView.Out();
            }
        }
        
        public override void SetActive( bool active )
        {
            // The base call shows pageRoot and calls Entry; Play then starts again on every
            // activation. A page without pageRoot does neither.
            base.SetActive( active ) ;
            
            if ( active ) {
                if ( pageRoot != null ) {
                    StartCoroutine( Play() ) ;
                }
            }
        }
        
        void Setup( Peltevex.Scenes.Battle.Model battleModel , Peltevex.Http.Result.SCReward reward , Peltevex.Http.Battle.SCPvp pvp )
        {
            pvp_ = pvp ;
            battleModel_ = battleModel ;
            
            areaName.text = battleModel.AreaName ;
            areaNameSub.text = battleModel.AreaNameSub ;

            string labelText = string.Empty ;
            // For battle type 8 the label switches to the no-item text and the reward root stays
            // visible with no rows. For other types one row is made per item, or the root is
            // hidden when there are no items.
            if( battleModel.ResponseData.BattleType != 8 ){
                labelText = TALVORA.Text.Manager.GetText( "battle_result_title_item" ) ;
            } else {
                labelText = TALVORA.Text.Manager.GetText( "battle_result_title_item_nothing" ) ;
            }
            txtGet.text = labelText;
            
            if( battleModel.ResponseData.BattleType != 8 ){
                if ( reward.item.Length > 0 ) {
                    if ( trsRewardRoot != null ) {
                        trsRewardRoot.gameObject.SetActive( true ) ;
                    }
                    
                    foreach ( var item in reward.item ) {
                        var rowItem = PvpPrizeItemView.Create( item , trsRewardContainsRoot , "result" ) ;
                        animList.Add( rowItem ) ;
                    }
                } else {
                    if ( trsRewardRoot != null ) {
                        trsRewardRoot.gameObject.SetActive( false ) ;
                    }
                }
            } else {
                if ( trsRewardRoot != null ) {
                    trsRewardRoot.gameObject.SetActive( true ) ;
                }
            }
            
            // The before and after values are kept in fields because Play reads them later, after
            // Setup has returned.
            tier_before = pvp.tier_before ;
            tier_after = pvp.tier_after ;
            ranking_point_before = pvp.ranking_point_before ;
            ranking_point_after = pvp.ranking_point_after ;
            
            currentRank_ = tier_before;
            // The tier icon and the win counter start at the before values, and Play moves them to
            // the after values. Because of the null checks, a second Setup keeps the existing
            // views.
            if ( iconTierView == null ) {
                iconTierView = IconTierView.Create( tier_before, ranking_point_before ,trsTierRoot , true);
            }
            
            daily_bonus_before = pvp.daily_bonus_before ;
            daily_bonus_after = pvp.daily_bonus_after ;

            if ( winCountView == null ) {
                winCountView = WinCountView.Create(daily_bonus_before, trsWinCountRoot, true);
            }

            // The bonus balloon exists only when point_bonus_rate is positive; Entry checks it for
            // null before use.
            if( pvp.point_bonus_rate > 0 ){
                string[] bonusDescriptions = {
                    "",
                    "",
                    TALVORA.Text.Manager.GetText( "pvp_wins_title" ),
                } ;
                bonusBalloonView_ = BonusBalloonView.Create( pvp.point_bonus_rate , bonusDescriptions , true , trsBonusRoot ) ;
            }
        }

        /// <summary>
        /// Redraws the point labels for currentPoint during the count-up. When GetNextPoint returns
        /// -1, the remaining-points label is hidden.
        /// </summary>
        void Refresh()
        {
            int nextPoint = GetNextPoint( currentPoint );
            if( 0 <= nextPoint ){
                txtRankPointNext.gameObject.SetActive( true );
                txtRankPointNext.text = TALVORA.Text.Manager.GetText( "battle_result_pvp_tier_remain" , nextPoint.ToString() );
            } else {
                txtRankPointNext.gameObject.SetActive( false );
            }

            int currentTierRank = GetCurrentTierRank( currentPoint );
            if( currentTierRank != currentRank_ ){
                iconTierView.Refresh( currentTierRank , currentPoint );
                currentRank_ = currentTierRank;
            } else {
                iconTierView.RefreshPoint( currentPoint );
            }

            txtRankPointPlus.text = TALVORA.Text.Manager.GetText( "battle_result_pvp_tier_plus" , addPoint );
        }

        /// <summary>
        /// Scans tiers from index 1 and returns the points still missing to the first need_point
        /// above currentPoint, or -1 when none is above. With need_points 0, 100 and 300 and 150
        /// points, it returns 150.
        /// </summary>
        int GetNextPoint( int currentPoint )
        {
            for( int i=1 ; i<Context.pvpTier.Length ; ++i )
            {
                if( currentPoint < Context.pvpTier[i].need_point ){
                    return Context.pvpTier[i].need_point - currentPoint;
                }
            }
            return -1 ;
        }

        /// <summary>
        /// Returns the id of the tier just before the first one whose need_point is above
        /// currentPoint, or the last tier's id when none is. With need_points 0, 100 and 300 and
        /// 150 points, that is the id at index 1. Needs at least one tier entry.
        /// </summary>
        int GetCurrentTierRank( int currentPoint )
        {
            for( int i=1 ; i<Context.pvpTier.Length ; ++i )
            {
                if( currentPoint < Context.pvpTier[i].need_point ){
                    return Context.pvpTier[i-1].id ;
                }
            }
            return Context.pvpTier[Context.pvpTier.Length-1].id ;
        }

        /// <summary>
        /// Steps run one after another. Each waits in a loop until its animation or dialog sets
        /// isDone, and isDone is reset before each wait.
        /// </summary>
        public IEnumerator Play()
        {
            if( onEnableNextButton != null) {
                onEnableNextButton(false);
            }

            bool isDone = false ;
            
            // Battle type 8 skips the count-up: the gain shows +0 and the remaining points are
            // computed from the after value.
            if ( battleModel_.ResponseData.BattleType == 8 ) {
                txtRankPointPlus.text = "+0";
                
                var nextPoint = GetNextPoint( ranking_point_after ) ;
                if ( 0 <= nextPoint ) {
                    txtRankPointNext.gameObject.SetActive( true );
                    txtRankPointNext.text = TALVORA.Text.Manager.GetText( "battle_result_pvp_tier_remain" , nextPoint.ToString() );
                } else {
                    txtRankPointNext.gameObject.SetActive( false );
                }
            } else {
                // Nothing animates when the points did not change.
                if ( ranking_point_before != ranking_point_after ) {
                    yield return new WaitForSeconds( 0.3f ) ;

                    var countUp = gameObject.AddComponent< CountUp >() ;
                    // Each tick sets currentPoint to the counted value and addPoint to what is
                    // still to come; with 120 before and 150 after, a tick at 130 shows 20. Every
                    // tick plays the rank-up sound when the tier rose, and the count-up sound
                    // otherwise. The second callback ends the wait.
                    countUp.Setup( ranking_point_before , ranking_point_after , countUpTime , ( int value ) => {
                        currentPoint = value ;
                        addPoint = ranking_point_after - value ;
                        Refresh() ;

                        Peltevex.Sys.Sound.SE.Player.Play( tier_before < tier_after ? Peltevex.Sound.SE_SYS_CMN.DUEL_TIER_RANKUP_ANM01 : Peltevex.Sound.SE_SYS_CMN.DUEL_RESULT_CNT_UP ) ;
                    } , ( int value ) => {
                        isDone = true ;
                    } );
                    
                    while ( !isDone ) {
                        yield return null ;
                    }
                    // Once counting ends, sets the icon directly to the final tier and points
                    // rather than relying on the last tick.
                    iconTierView.Refresh( tier_after , ranking_point_after ) ;
                }
            }

            // The win-count effect plays only when the count rose and the new count has an effect
            // anchor, that is, when it lies between 1 and trsWinCountEffect.Length.
            if ( daily_bonus_before < daily_bonus_after ) {
                if ( daily_bonus_after <= trsWinCountEffect.Length ) {
                    if ( daily_bonus_after >= 1 ) {
                        yield return new WaitForSeconds( 0.2f ) ;
                        
                        int effectIndex = daily_bonus_after - 1 ;
                        WinCountEffectType effectType = winCountEffectType[effectIndex] ;
                        Transform effectTransform = trsWinCountEffect[effectIndex] ;
                        
                        isDone = false ;
                        
                        // The effect calls back from its animation event. That callback plays the
                        // bonus sound and ends the wait, after which the counter shows the new
                        // count.
                        PvpDailyCountEffectView.Create( (effectType == WinCountEffectType.EffectS) ? true : false , () => {

                            Peltevex.Sys.Sound.SE.Player.Play( Peltevex.Sound.SE_SYS_CMN.DUEL_RESULT_BONUS_CNT ) ;
                            isDone = true ;
                        } , effectTransform ) ;
                        
                        
                        while ( !isDone ) {
                            yield return null ;
                        }
                        winCountView.Refresh( daily_bonus_after ) ;
                    }
                }
            }
            
            // When the tier rose, a tier-up dialog follows and Play waits until its OK is pressed.
            if ( tier_before < tier_after ) {
                yield return new WaitForSeconds( 0.3f ) ;
                
                isDone = false ;
                var view = TierUpDialogView.Create( tier_after , "result" ) ;
                view.onOk = () => {
                    isDone = true ;
                } ;
                while ( !isDone ) {
                    yield return null ;
                }
            }
            
            // The daily bonus dialog is shown only when the server sent a reward for it.
            if ( pvp_.daily_bonus_reward != null ) {
                yield return new WaitForSeconds( 0.2f ) ;
                yield return PlayFirstRewardDialog( pvp_.daily_bonus_reward , pvp_.daily_bonus_after ) ;
            }

            yield return new WaitForSeconds( 0.2f ) ;

            if( onEnableNextButton != null) {
                onEnableNextButton(true);
            }
        }
        
        /// <summary>
        /// Opens the reward dialog and waits for its close callback. The PvpDailyBonus3 style is
        /// used when the count after the battle is exactly 3, and PvpDailyBonus7 for any other
        /// count. Long-pressing a prize opens the ItemSimple scene for it.
        /// </summary>
        public IEnumerator PlayFirstRewardDialog( SCPrizeEx daily_bonus_reward , int daily_bonus_after )
        {
            bool isDone = false ;

			var daily_bonus_dialog = Peltevex.Game.RewardDialog.View.Create( daily_bonus_reward , ( n ) => {
                isDone = true ;
            } , daily_bonus_after == 3 ? Peltevex.Game.RewardDialog.View.Type.PvpDailyBonus3 : Peltevex.Game.RewardDialog.View.Type.PvpDailyBonus7 , "result" ) ;

            daily_bonus_dialog.onLongPressItem = ( prize ) => {
                if ( prize != null ) {
                    Peltevex.Sys.Scene.Manager.Add( "ItemSimple" , new ItemSimple.Argument( prize , false ) , null );
                }
            };
			
			while ( !isDone ) {
                yield return null ;
			}
        }
    }
}
