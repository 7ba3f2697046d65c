/*
 * Builds the park party screen from its prefab and fills it once. Create instantiates the view,
 * and Setup places the leader, the five creature slots, the attack order, the speed display, the
 * entry button and the area texts. Each child callback only forwards to a public action, so the
 * owner wires behaviour by assigning those actions after Create returns. The quest passed in is
 * kept for the entry button, and the slot arrays are sized to five.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TALVORA.uGUI;
using TALVORA.Common;
using Peltevex.Game;
using Peltevex.Game.Edit;
using Peltevex.Game.DevilList;
using Peltevex.Http.Devil;
using Peltevex.Http.Quest;
using Peltevex.Http.Summoner;
using Peltevex.Utility.MVC;
using Peltevex.Http.Party;
using System.Collections.Generic;
using Peltevex.Game.SummonerList;
using Peltevex.Game.Party;

namespace Peltevex.Scenes.BattleParkParty
{
	/// <summary>
	/// Party screen view. Sets up five creature slots, the attack order and the entry button, and
	/// forwards input through its public callbacks, which are skipped when null.
	/// </summary>
	public class View:Utility.MVC.View
	{
		public static View Create(SCSummoner summoner, SCDevil[] devils, string area_name, SCQuestPark quest, string area_gimmick)
		{
			// The view is registered in the "battle_park_party" group, which the park party scene
			// clears when it is destroyed.
			View view = Peltevex.Sys.UI.Manager.Create<View>("Prefabs/BattleParkParty/park_quest_party_ui", null, "battle_park_party");
			view.Setup(summoner, devils, area_name, quest, area_gimmick);

			return view;
		}
			
		private void Setup(SCSummoner summoner, SCDevil[] devils, string area_name, SCQuestPark quest, string area_gimmick)
		{
			// Kept so OnClickBattle can hand the quest to onBattle later.
			this.quest = quest;
			bs_view.Setup(devils);

			// The leader item passes its own summoner to the tap and long-press callbacks.
			ItemSummonerView item_summoner = ItemSummonerView.Create (summoner, trs_smn);
			item_summoner.onClick = (SCSummoner _summoner)=> {
				if (onClickSummoner != null) {
					onClickSummoner.Invoke (_summoner);
				}
			};
			item_summoner.onLongPress = (SCSummoner _summoner)=> {
				if (onLongPressSummoner != null) {
					onLongPressSummoner.Invoke (_summoner);
				}
			};
			// Both receive the same array: SetDevil shows it slot by slot, and SetOrder shows only
			// its non-null entries in battle order.
			SetDevil(devils);
			SetOrder (devils);

			btn_all_eff.onClick.AddListener (()=>{
				if(onInfo != null) {
					onInfo(summoner);
				}
			});

			// Tap and long press both enter the battle, and the label shows the quest's AP cost.
			Common.UI.ButtonResource.Create (TALVORA.Text.Manager.GetText ("park_quest_entry"),
			                      TALVORA.Text.Manager.GetText ("quest_ap", quest.ap),
			                      Common.UI.ButtonResource.TextColor.AP,
			                      ()=>{ OnClickBattle();},
			                      ()=>{ OnClickBattle();},
			                      trs_btn, null, Common.UI.ButtonResource.Size.Large, Common.SE.Cue.DecideNormal);
			txt_area_name.text = area_name;
			txt_area_num.text = quest.name;
			txt_area_desc.Text = area_gimmick;
			anim.SetTrigger ("entry");
		}

		/// <summary>
		/// 編成してある悪魔を設定
		/// </summary>
		/// <param name="devils">Devils.</param>
		private void SetDevil(SCDevil[] devils) {
			// Each slot remembers its own pos. Slots beyond devils.Length are shown empty.
			for(int i=0; i < view_devil_array.Length; i++)
			{
				view_devil_array[i] = DevilView.Create(trs_dvl[i]);
				int pos = i;
				view_devil_array[i].onClick = (int _pos, SCDevil _devil) => {
					if(onClickDevil != null)
					{
						onClickDevil.Invoke(_pos, _devil);
					}
				};
				view_devil_array[i].onLongPress = (SCDevil _devil) => {
					if (onLongPressDevil != null) {
						// The long-press callback gets the full slot array, including nulls, as it
						// was at setup time.
						onLongPressDevil.Invoke (_devil, devils);
					}
				};
				// For example, a three-element array fills slots 0 to 2 and shows slots 3 and 4 as
				// empty.
				if(i < devils.Length)
				{
					SCDevil devil = devils[i];
					view_devil_array[i].Setup(devil, pos, false);
				}
				else
				{
					view_devil_array[i].Setup(null, pos, false);
				}
			}
		}

		/// <summary>
		/// 攻撃順番を設定
		/// </summary>
		private void SetOrder(SCDevil[] devils) {
			// The order shows only placed creatures, sorted by Battle.Common.SortOrder and
			// numbered from 1.
			List<SCDevil> list = new List<SCDevil> ();
			for(int i=0; i < devils.Length; i++) {
				if (devils [i] == null) continue;
				list.Add (devils [i]);
			}
			list = Peltevex.Game.Battle.Common.SortOrder(list);
			for(int i=0; i < view_order_array.Length; i++) {
				// All five order entries are recreated and kept active even when fewer creatures
				// are placed.
				view_order_array[i] = OrderView.Create (1 + i, null, trs_dvl_order [i]);
				if (i < list.Count) {
					SCDevil devil = list[i];
					if (devil != null) {
						// Display numbers start at 1, so the first creature in the sorted list is
						// shown as order 1.
						int order = i + 1;
						view_order_array [i].gameObject.SetActive (true);
						view_order_array[i].Setup(order, devil);
					}else{
						if (view_order_array [i] != null) {
							view_order_array [i].gameObject.SetActive (true);
						}
					}
				}else{
					if (view_order_array [i] != null) {
						view_order_array [i].gameObject.SetActive (true);
					}
				}
			}
		}

		#region events
		private void OnClickBattle()
		{
			if(onBattle != null)
			{
				// The park quest is passed as its base type SCQuestBase.
				onBattle.Invoke(quest);
			}
		}

		#endregion

		public System.Action<SCQuestBase> onBattle;
		public System.Action<int, SCDevil> onClickDevil;
		public System.Action<SCSummoner> onInfo;
		public System.Action<SCDevil, SCDevil[]> onLongPressDevil;
		public System.Action<SCSummoner> onClickSummoner;
		public System.Action<SCSummoner> onLongPressSummoner;

		#region Inspector components
		[SerializeField]
		private Animator anim;
		[SerializeField]
		private Transform trs_smn;
		/// <summary>
		/// Needs an entry for each of the five devil views, since SetDevil indexes it by slot.
		/// </summary>
		[SerializeField]
		private Transform[] trs_dvl;
		[SerializeField]
		private BattleSpeedView bs_view;
		/// <summary>
		/// Likewise needs five entries, one for each order view.
		/// </summary>
		[SerializeField]
		private Transform[] trs_dvl_order;
		[SerializeField]
		private Button btn_all_eff;
		[SerializeField]
		private Transform trs_btn;
		[SerializeField]
		private Text txt_area_name;
		[SerializeField]
		private Text txt_area_num;
		[SerializeField]
		private TextHyphenation txt_area_desc;
		#endregion

		private SCQuestPark quest;
		/// <summary>
		/// These sizes set the slot count: SetDevil and SetOrder loop over them, not over the
		/// devils array.
		/// </summary>
		protected DevilView[] view_devil_array = new DevilView[5];
		protected OrderView[] view_order_array = new OrderView[5];
	}
}
