/*
 * Fills one row of the PvP ranking from an SCRank: player, tier icon, a season rank or a champion
 * season, and devil icons that can be tapped. Taps and long presses on the summoner go out through
 * onClickOtherSummoner with the ranked summoner and the user name. Taps and long presses on a
 * devil go out through onClickDevil with the user id. The devil slots are rebuilt as IconSBtnView
 * children instead of being filled in place.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using TALVORA.uGUI;
using CommonStatic = Peltevex.Common.Static;

using SCDevil = Peltevex.Http.Devil.SCDevil;
using SCRank = Peltevex.Http.Pvp.SCRank;
using Peltevex.Game.Devil;
using Peltevex.Http.Devil;
using Peltevex.Game.Pvp;
using Peltevex.Common.UI;
using Peltevex.Http.Summoner;
using Peltevex;
using Peltevex.Http.Pvp;
using Peltevex.Common;
using Peltevex.Utility;

namespace Peltevex.Scenes.Pvp
{
	public class ItemRankingView : ItemBaseView {
		
		[SerializeField]
		private Transform trsIconTier;
		[SerializeField]
		private RankingView rankingView;
		
		[SerializeField]
		private LongPressEvent btnSummoner;
		
		public Action<SCSummoner, string> onClickOtherSummoner;
		public Action<int, SCDevil> onClickDevil;

		private IconTierView iconTierView;
		
		new public static GameObject Instantiate()
		{
			var prefab = Resources.Load("Prefabs/Pvp/pvp_ranking");
			var go = Instantiate(prefab) as GameObject;
			return go;
		}
		
		public void Setup(SCRank rank, RankType rankType)
		{
			base.SetupPlayer(new SetupPlayerParam(rank.user.name, rank.user.lv, rank.user.smn_id));
			base.SetupDevils(new SetupPvpDevilsParam(rank.user.usr_id, rank.devils));
			
			// Destroys the previous tier icon so repeated Setup calls keep a single one.
			if(null != iconTierView){
				DestroyObject(iconTierView.gameObject);
				iconTierView = null;
			}
			iconTierView = IconTierView.Create(rank.tier, rank.ranking_point, this.trsIconTier, true);
			
			// Season shows the current rank number; History passes rank.season to SetupChampion.
			switch(rankType)
			{
			case RankType.Season:
				SetupSeason(rank);
				break;
				
			case RankType.History:
				SetupHistory(rank);
				break;
			}
			
			btnSummoner.onClick.RemoveAllListeners();
			btnSummoner.onClick.AddListener(() => {
				if(null != onClickOtherSummoner){
					onClickOtherSummoner(rank.smn, rank.user.name);
				}
			});
			
			btnSummoner.onLongPress.RemoveAllListeners();
			btnSummoner.onLongPress.AddListener(() => {
				if(null != onClickOtherSummoner){
					onClickOtherSummoner(rank.smn, rank.user.name);
				}
			});
			anim.SetTrigger("entry");
		}

		public void Refresh(SCRank rank, RankType rankType)
		{
			this.Setup(rank, rankType);
		}

		/// <summary>
		/// Overrides the base fill. Each used slot is cleared and gets a new IconSBtnView, and
		/// unused slots are only emptied, not hidden. Tap and long press both report the devil with
		/// the user id captured from param.
		/// </summary>
		protected override void SetupDevils(SetupPvpDevilsParam param)
		{
			var length = param.devils.Length;		
			var index = 0;		
			for(; index<length; ++index)
			{
				ObjectUtil.clearChildren(devils[index].trsRoot);
				
				var devil = param.devils[index];
				var view = IconSBtnView.Create(devil, devils[index].trsRoot);
				view.onClick = (_devil) => {
					if(null != onClickDevil){
						onClickDevil(param.user_id, _devil);
					}
				};
				view.onLongPress = (_devil) => {
					if(null != onClickDevil){
						onClickDevil(param.user_id, _devil);
					}
				};
			}
			for(; index<devils.Length; ++index){
				ObjectUtil.clearChildren(devils[index].trsRoot);
			}
		}
		
		private void SetupSeason(SCRank rank)
		{
			this.rankingView.Setup(rank.num);
		}
		
		private void SetupHistory(SCRank rank)
		{
			this.rankingView.SetupChampion(rank.season);
		}
		
		public enum RankType
		{
			Season,
			History,
		}
	}
}
