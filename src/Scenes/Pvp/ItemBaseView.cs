/*
 * Shared base for the PvP list rows that fills the parts every row has: the player's bust icon and
 * name, the devil slots, an event bonus balloon, resource counters and an elapsed-time label.
 * Subclasses build a parameter object from their server record and call these helpers from their
 * own Setup. The Pvp devils overload is virtual so a row can draw its slots its own way. Icons are
 * found in master data by id and loaded through ImageLoader.
 */
using UnityEngine;
using System;
using TALVORA.uGUI;
using CommonStatic = Peltevex.Common.Static;

using SCDevil = Peltevex.Http.Devil.SCDevil;
using Peltevex;
using Peltevex.Http.Devil;
using Peltevex.Common;


namespace Peltevex.Scenes.Pvp
{
	public class ItemBaseView : MonoBehaviour {
	
		public const int iconIdBattleBtn = 1;
		
		[SerializeField]
		protected DevilUI[] devils;
		[SerializeField]
		protected UnityEngine.UI.RawImage smnIcon;
		
		[SerializeField]
		protected Animator anim;
		
		[SerializeField]
		protected UnityEngine.UI.Text summonerName;
		[SerializeField]
		protected Transform trsSummonerRoot;
		[SerializeField]
		protected Transform trsEventBonusRoot;
		
		protected void SetupPlayer(SetupPlayerParam param){
			// A null param, or an id with no master summoner, leaves the icon and the name
			// untouched.
			if(null == param){
				return;
			}
			var summoner = Peltevex.Common.Context.FindSummoner(param.summoner_id);
			if(null != summoner)
			{
				Peltevex.Common.UI.ImageLoader.Request(smnIcon, Peltevex.Common.Static.GetImageFilePath(Peltevex.Common.Static.Icon.SummonerBustup, summoner.img));
				summonerName.text = param.user_name;
			}
			
		}
		
		protected virtual void SetupDevils(SetupPvpDevilsParam param)
		{
			// Slot i shows the i-th devil. A devil with no master data hides its slot, and the
			// second loop hides every slot past the end of the list.
			var length = param.devils.Length;
			for(var i =0;i<length;++i)
			{
				var devil = param.devils[i];
				var bdDevil = Peltevex.Common.Context.FindDevil(devil.id);
				if (bdDevil == null)
				{
					devils[i].trsRoot.gameObject.SetActive(false);
					continue;
				}
				else
				{
					devils[i].trsRoot.gameObject.SetActive(true);
					devils[i].txtLevelValue.text = devil.lv.ToString();
					// The level color depends on level and rarity, and the label copies it so both
					// match.
					devils[i].txtLevelValue.color = Peltevex.Game.Devil.Model.GetLevelColor(devil.lv, devil.rarity);
					devils[i].txtLevelLabel.color = devils[i].txtLevelValue.color;
				}
				
				var iconPath = CommonStatic.GetImageFilePath(CommonStatic.Icon.DevilSmall, bdDevil.img);
				
				Peltevex.Common.UI.ImageLoader.Request(devils[i].iconImg, iconPath);
				
			}
			for(var i=length;i<devils.Length;i++)
			{
				devils[i].trsRoot.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Same as the Pvp overload, but not virtual and without the user id, for rows that need
		/// neither.
		/// </summary>
		protected void SetupDevils(SetupDevilsParam param)
		{
			var length = param.devils.Length;
			for(var i =0;i<length;++i)
			{
				var devil = param.devils[i];
				var bdDevil = Peltevex.Common.Context.FindDevil(devil.id);
				if (bdDevil == null)
				{
					devils[i].trsRoot.gameObject.SetActive(false);
					continue;
				}
				else
				{
					devils[i].trsRoot.gameObject.SetActive(true);
					devils[i].txtLevelValue.text = devil.lv.ToString();
					devils[i].txtLevelValue.color = Peltevex.Game.Devil.Model.GetLevelColor(devil.lv, devil.rarity);
					devils[i].txtLevelLabel.color = devils[i].txtLevelValue.color;
				}
				
				var iconPath = CommonStatic.GetImageFilePath(CommonStatic.Icon.DevilSmall, bdDevil.img);
				
				Peltevex.Common.UI.ImageLoader.Request(devils[i].iconImg, iconPath);
				
			}
			for(var i=length;i<devils.Length;i++)
			{
				devils[i].trsRoot.gameObject.SetActive(false);
			}
		}

		protected void SetupDevilsEnable(bool enable)
		{
			var length = devils.Length;
			for(var j = 0;j<length;++j)
			{
				var devilView = this.devils[j];
				devilView.trsRoot.gameObject.SetActive(enable);
			}
		}
		
		protected void SetupEventBonus(int value)
		{
			// Without a root, or with a value of 0, no balloon is made.
			if(null == this.trsEventBonusRoot){
				return;
			}
			if(0 == value){
				return;
			}

			Peltevex.Game.EventBonusBalloon.MultiplyView.Create(value, trsEventBonusRoot);
		}
		
		protected static void SetupResourceItem(TALVORA.uGUI.TextWithRawImage text, string iconName, int num)
		{
			// A null icon name returns without touching the counter. string.Empty passes this
			// check, and a count of 0 or less hides the counter.
			if(null == iconName)
			{
				return;
			}
			if(null != text)
			{
				bool isActive = (0 < num);
				text.gameObject.SetActive(isActive);
				if(isActive){
					TALVORA.uGUI.TextManager.SetText(text, "game_icon_num", iconName, num.ToString());
				}
			}
		}
        
		/// <summary>
		/// Times are in milliseconds (SECOND is 1000). A zero time counts as now and a future time
		/// is clamped to 0, both giving 0 minutes. Division truncates: 5,400,000 ms (90 minutes) is
		/// under a day and gives 1 hour, and 25 hours gives 1 day.
		/// </summary>
		protected static string GetStringElapsedTime(long timeAgo)
		{
			var timeNow = TALVORA.Common.Time.Manager.clientTime;
			if (timeAgo == 0L) {
				timeAgo = timeNow;
			}
			var elapsedTime = timeNow - timeAgo;
			elapsedTime = 0 <= elapsedTime ? elapsedTime : 0;
			
			var SECOND = 1000L;
			var MINUTE = 60 * SECOND;
			var HOUR = 60 * MINUTE;
			var DAY = 24 * HOUR;
			
			if (elapsedTime < HOUR) {
				var elapsedMin = (int)(elapsedTime / MINUTE);
				return TALVORA.Text.Manager.GetText("pvp_log_ago_min", elapsedMin);
			}
			else if (elapsedTime < DAY) {
				var elapsedHour = (int)(elapsedTime / HOUR);
				return TALVORA.Text.Manager.GetText("pvp_log_ago_hour", elapsedHour);
			}
			else {
				var  elapsedDay = (int)(elapsedTime / DAY);
				return TALVORA.Text.Manager.GetText("pvp_log_ago_day", elapsedDay);
			}
		}
		
		protected class SetupPlayerParam
		{
			public string user_name;
			public int user_level;
			public int summoner_id;
			
			public SetupPlayerParam(string user_name_, int user_level_, int summoner_id_)
			{
				user_name = user_name_;
				user_level = user_level_;
				summoner_id = summoner_id_;
			}
		}
		
		/// <summary>
		/// Carries the user id besides the devils so ItemRankingView's override can report which
		/// user a tapped devil belongs to.
		/// </summary>
		protected class SetupPvpDevilsParam
		{
			public int user_id;
			public SCDevil[] devils;
			
			public SetupPvpDevilsParam(int user_id, SCDevil[] devils)
			{
				this.user_id = user_id;
				this.devils = devils;
			}
		}

		protected class SetupDevilsParam
		{
			public SCDevil[] devils;
			
			public SetupDevilsParam(SCDevil[] devils)
			{
				this.devils = devils;
			}
		}
		
		/// <summary>
		/// Serializable so the slot array can be filled in the Inspector.
		/// </summary>
		[System.Serializable]
		public class DevilUI
		{
			public Transform trsRoot;
			public UnityEngine.UI.RawImage iconImg;
			public UnityEngine.UI.Text txtLevelLabel;
			public UnityEngine.UI.Text txtLevelValue;
		}
	}
}
