/*
 * Builds one row of the summoner grid with up to NUM cards. Create instantiates the row prefab,
 * and Setup creates an ItemSummonerView in each slot transform. Setup stores each card's uniq in
 * summonerUniqList at the same position as the card in items. Selection and tutorial tagging find
 * cards by uniq through that shared position, and card events are passed on with the card
 * attached.
 */
namespace Peltevex.Game.SummonerList {
	using UnityEngine;
	using Peltevex.Sys.UI;
	using Manager = Peltevex.Sys.UI.Manager;
	using Peltevex.Http.Summoner;
	using TALVORA.uGUI;

	/// <summary>
	/// 一列表示用
	/// </summary>
	public class LineView : MonoBehaviour {

		public const int NUM = 2;

		[SerializeField]
		private Transform[] trsSummonerArray = null;

		public System.Action<
			SCSummoner,
			ItemSummonerView> onClick;
		public System.Action<
			SCSummoner,
			ItemSummonerView> onLongPress;

		/// <summary>
		/// インスタンス生成
		/// </summary>
		public static LineView Create(SCSummoner[] summoners, int idx, Transform root) {
			var path = "Prefabs/SummonerList/summoner_list_line";
			var view = Manager.Create<LineView>(path, root, "summoner_list");
			view.Setup(summoners, idx);
			return view;
		}

		private ItemSummonerView[] items;
		private System.Collections.Generic.List<long> summonerUniqList = new System.Collections.Generic.List<long>();
		public void SetVisibleSelected(long summonerUniq, bool isVisible){
			var i = 0;
			// Stops after the shorter of items and summonerUniqList; every card whose uniq matches
			// is updated, so duplicate uniqs all change.
			var minIdx = Mathf.Min(items.Length, summonerUniqList.Count);
			foreach(var uniq in summonerUniqList){
				if(summonerUniq == uniq){
					this.items[i].SetVisibleSelected(isVisible);
				}
				++i;
				if(minIdx <= i) break;
			}
		}

		public void TutorialSet(long summonerUniq, bool isSet){
			var i = 0;
			var minIdx = Mathf.Min(trsSummonerArray.Length, summonerUniqList.Count);
			foreach(var uniq in summonerUniqList){
				if(summonerUniq == uniq){
					// Tags the slot transform rather than the card: the tag named here on a match,
					// "Untagged" to clear it.
					trsSummonerArray[i].tag = isSet ? "tutorial_tgt_node_0" : "Untagged";
				}
				++i;
				if(minIdx <= i) break;
			}
		}

		/// <summary>
		/// セットアップ
		/// </summary>
		public void Setup(SCSummoner[] summoners, int idx) {
			items = new ItemSummonerView[NUM];
			summonerUniqList.Clear();
			for(int i = 0; i < NUM; i++) {
				int setIdx = i + idx;
				//終了判定
				if(setIdx >= summoners.Length) {
					// Slots past the end of the array keep a null entry in items, so the last row
					// of a list can hold fewer cards.
					break;
				}

				//スモーカー情報を取得、要素の厳選
				SCSummoner _summoner = summoners[setIdx];

				ItemSummonerView view = ItemSummonerView.Create(_summoner, trsSummonerArray[i]);
				view.SetSummonerBadge(_summoner.CanLearnSkill());
				items[i] = view;
				//要素をリストに着火
				summonerUniqList.Add(_summoner.uniq);

				//クリック時のデリゲートを連結
				view.onClick = (SCSummoner _summonerInner) => {
					if(onClick!=null){
						onClick(_summonerInner, view);
					}
				};
				view.onLongPress = (SCSummoner _summonerInner) => {
					if(onLongPress!=null) {
						onLongPress(_summonerInner, view);
					}
				};
			}
		}

		/// <summary>
		/// StartScroll時のRefresh
		/// </summary>
		public void Refresh(SCSummoner[] summoners, int idx) {
			//1行分生成
			for(int i = 0; i < items.Length; i++) {
				//種類を取得、要素の厳選
				int setIdx = i + idx;

				//終了判定
				if(setIdx >= summoners.Length) {
					if (items[i] != null) {
						items[i].gameObject.SetActive(false);
					}
					continue;
				}

				// Refresh does not reassign summoner data; each card keeps what Setup gave it and
				// only has its active state switched off and on.
				items[i].gameObject.SetActive(false);
				items[i].gameObject.SetActive(true);
			}
		}
	}
}
