/*
 * Summoner list screen. Create builds the UI, and Setup creates the sort/filter button, fills the
 * list through ChangeSort and plays the entry animation. ChangeSort is also the path for
 * re-sorting: it updates the button, destroys every child of the list root and creates rows of
 * LineView.NUM summoners. The rows are kept in lineViewList so selection and tutorial requests can
 * be forwarded to each one. Card taps, long presses and filter clicks are reported through
 * onClickSummoner, onLongPress and onSort.
 */
namespace Peltevex.Game.SummonerList {
	using UnityEngine;
	using UnityEngine.UI;
	using System.Collections.Generic;
	using Peltevex.Utility.MVC;
	using Peltevex.Http.Summoner;
	using Peltevex.Sys.UI;
	using Manager = Peltevex.Sys.UI.Manager;
	using TALVORA.uGUI;
	using Peltevex.Game.SortFilter;

	/// <summary>
	/// サモナー一覧画面のビュー
	/// </summary>
	public class View : Peltevex.Utility.MVC.View {
		[SerializeField]
		private Animator anim = null; 
		[SerializeField]
		private Transform trsSummonerListRoot = null;
		[SerializeField]
		private Transform trsSortFilterButtonRoot = null;

		public System.Action<SCSummoner> onClickSummoner;
		public System.Action<SCSummoner> onLongPress;
		public System.Action onSort;
		
		private SortFilter.Button sortFilterButton;

		/// <summary>
		/// インスタンス生成
		/// </summary>
		public static View Create(SCSummoner[] summoners, string sortName) {
			var view = Manager.Create<View>("Prefabs/SummonerList/summoner_list_ui", null, "summoner_list");
			view.Setup(summoners, sortName);
			return view;
		}

		/// <summary> サモナーリストの一覧を生成したクラスのリスト </summary>
		private List<LineView> lineViewList = new List<LineView>();

		/// <summary>
		/// ソート切り替え
		/// </summary>
		public void ChangeSort(SCSummoner[] summoners, string sortName)
		{
			// The caller supplies the array already in order; this method only relabels the button
			// and rebuilds the rows.
			sortFilterButton.ChangeSort(sortName);
			ClearSummonerList();
			SetupSummonerList(summoners);
		}

		/// <summary> 選択表示の調整 </summary>
		public void SetVisibleSelected(long summonerUniq, bool isVisible){
			foreach(var lineView in lineViewList){
				lineView.SetVisibleSelected(summonerUniq, isVisible);
			}
		}

		/// <summary> チュートリアル用のタグセットを調整 </summary>
		public void TutorialSet(long summonerUniq, bool isSet){
			foreach(var lineView in lineViewList){
				lineView.TutorialSet(summonerUniq, isSet);
			}
		}

		/// <summary> アリーナ防衛編成のチュートリアル用のタグセット </summary>
		public void SetTutorialArenaDefenseFormation(long summonerUniq, bool isSet){
			// Forwards to the same row method as TutorialSet, so both set the same tag.
			foreach(var lineView in lineViewList){
				lineView.TutorialSet(summonerUniq, isSet);
			}
		}

		/// <summary> ソートボタンの表示切替 </summary>
		public void SetVisibleSortFilterButton(bool visible) {
			trsSortFilterButtonRoot.gameObject.SetActive(visible);
		}

		/// <summary> リストのスクロール位置取得 </summary>
		public float GetScrollPos()
		{
			// The scroll position is the y of the list root's anchoredPosition; 0 is returned when
			// the root is not assigned.
			if (this.trsSummonerListRoot != null)
			{
				return this.trsSummonerListRoot.GetComponent<RectTransform>().anchoredPosition.y;
			}
			return 0.0f;
		}

		/// <summary> リストのスクロール位置設定 </summary>
		public void SetScrollPos(float pos)
		{
			if (this.trsSummonerListRoot != null)
			{
				var rt = this.trsSummonerListRoot.GetComponent<RectTransform>();
				var p = rt.anchoredPosition;
				p.y = pos;
				rt.anchoredPosition = p;
			}
		}

		/// <summary>
		/// セットアップ
		/// </summary>
		private void Setup(SCSummoner[] summoners, string sortName) {
			// ソートボタン
			this.sortFilterButton = SortFilter.Button.Create(this.trsSortFilterButtonRoot, sortName, true);
			sortFilterButton.onClickFilter = () => {
				if(onSort!=null){
					onSort();
				}
			};

			ChangeSort(summoners, sortName);
			anim.SetTrigger("entry");
		}

		/// <summary> リスト表示を開始する </summary>
		private void SetupSummonerList(SCSummoner[] summoners)
		{
			this.lineViewList.Clear();

			// Rounds up to whole rows: 5 summoners give 3 rows starting at indexes 0, 2 and 4, the
			// last with one card, and an empty array gives none.
			int lineMax = (summoners.Length + LineView.NUM - 1) / LineView.NUM;
			for (int i = 0; i < lineMax; i++)
			{
				var lineView = LineView.Create(summoners, (i * LineView.NUM), this.trsSummonerListRoot);

				// The card view passed by the row is dropped; only the summoner is forwarded.
				lineView.onClick = (SCSummoner _summoner, ItemSummonerView _itemView) => {
					if (onClickSummoner != null)
					{
						onClickSummoner(_summoner);
					}
				};
				lineView.onLongPress = (SCSummoner _summoner, ItemSummonerView _itemView) => {
					if(onLongPress!=null) {
						onLongPress(_summoner);
					}
				};
				this.lineViewList.Add(lineView);
			}
		}

		/// <summary> サモナーリスト生成したインスタンスを削除する </summary>
		private void ClearSummonerList()
		{
			// Removes every child of the root, not only rows. Unity destroys them at the end of
			// the frame, so the old rows still exist while the new ones are created.
			foreach (Transform rootTransform in this.trsSummonerListRoot)
			{
				GameObject.Destroy(rootTransform.gameObject);
			}
		}
	}
}
