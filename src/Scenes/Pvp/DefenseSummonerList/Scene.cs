/*
 * Runs the screen where the player picks one summoner for the PvP defense party and returns the
 * choice to the calling scene. Scene gets the summoner list through ReceiveArgument, which fills
 * Model, and hands its lifecycle calls to Control, which builds the list view and wires its input.
 * Model keeps the original array and a sorted copy, ordered by a key and direction stored in
 * preferences. Picking a summoner writes its uniq, the edit count and the tutorial data into the
 * shared Result and goes back. The SortFilter sub-scene reports a new order through ReceiveResult.
 * In the in-game tutorial defense step, sorting is fixed by id and the pick is made automatically
 * after a drama.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TALVORA.Common;
using Peltevex.Game.Summoner;
using Peltevex.Http.Summoner;
using Peltevex.Game;
using Peltevex.Sys.Scene;
using Peltevex.Game.SummonerList;
using Peltevex.Common.UI;
using Peltevex.Http.Tutorial;
using Static = Peltevex.Common.Static;
using Linq = System.Linq;

namespace Peltevex.Scenes.Pvp.DefenseSummonerList
{
	// コントローラ
	public class Control : MonoBehaviour
	{
		// オーナスクリプト
		Scene scene_ = null;
		Model model_ = null;
		Result result_ = null;
		Peltevex.Game.SummonerList.View view_ = null;
		ButtonBack btnBack_;

		/// <summary>튜토리얼에서 추가된 소환수의 uniq</summary>
		long tutorial_new_summoner_uniq = 0;

		// 초기화
		public void OnInit()
		{
		}

		// 開始
		public void OnStart()
		{
			Peltevex.Game.MainMenu.Control.Open(Peltevex.Game.MainMenu.Scene.None);

			// The view, party background and back button are built only the first time. Later
			// starts re-sort the existing view from the model, so an order set in the meantime, as
			// ReceiveResult does, shows up.
			if(null == view_){
				Peltevex.Game.Party.BG.Create();
				view_ = global::Peltevex.Game.SummonerList.View.Create(model_.Summoners, model_.SortName);
				view_.SetVisibleSelected(model_.SelectSummoner, true);
				// The sort/filter button is hidden in the tutorial defense step, where Model
				// ignores sort changes and orders by id.
				view_.SetVisibleSortFilterButton(!model_.IsIgtDefenseParty);

				btnBack_ = ButtonBack.Create(this.view_.transform);
			}
			else{
				view_.ChangeSort(model_.Summoners, model_.SortName);
				view_.SetVisibleSelected(model_.SelectSummoner, true);
			}

			SetInGameTutorial();
		}

		// コントロール開始
		public void StartControl()
		{
			// Handlers are attached here and cleared in StopControl, so taps, long presses, sort
			// and back do nothing while control is stopped.
			btnBack_.onClick = () => scene_.OnBackScene();

			// 使い魔クリック
			view_.onClickSummoner = OnClickSummoner;

			// 使い魔長押し
			view_.onLongPress     = OnLongPress;

			// ソート／フィルター
			this.view_.onSort = () => {
				// The dialog gets the label list, the current key as an int (Lv is 0, SkillPoint
				// 1) and the direction. Its answer comes back through Scene.ReceiveResult.
				var arg = SortFilter.Argument.Create(model_.sortItems, (int)model_.SortIndex, model_.IsAscend);
				this.scene_.OnAddScene("SortFilter", arg);
			};

			Peltevex.Game.MainMenu.Control.Start();
		}

		// コントロール終了
		public void StopControl()
		{
			btnBack_.onClick = null;

			view_.onClickSummoner = null;

			view_.onLongPress = null;

			view_.onSort = null;

			Peltevex.Game.MainMenu.Control.Stop();
		}

		// 終了
		public void OnEnd()
		{
		}

		/// <summary>
		/// クリックした使い魔を設定して終了する
		/// </summary>
		/// <param name="summoner">使い魔</param>
		void OnClickSummoner(SCSummoner summoner)
		{
			// A null pick, which SetInGameTutorial passes when Array.Find matches nothing, leaves
			// without writing a result or going back.
			if(null == summoner){
				return;
			}

			/// clientmemo
			/// 使い魔が複数台持ち対応されているかどうかは現在不明のため
			/// とりあえずuniqueに書き換えて放出。

			// 選択した使い魔ユニークを設定していく
			this.result_.summoner_uniq = summoner.uniq;
			this.result_.editCount = model_.EditCount;
            result_.igt = model_.igt;

			// シーンを戻す
			scene_.OnBackScene();
		}

		/// <summary>
		/// 使い魔を長押ししたら情報画面を表示する
		/// </summary>
		/// <param name="summoner">使い魔</param>
		void OnLongPress(SCSummoner summoner)
		{
			if(null == summoner){
				return;
			}
			// Opens the detail screen on top of this one instead of leaving, so the list stays
			// underneath.
			this.scene_.OnAddScene("SummonerSimple", new Peltevex.Scenes.SummonerSimple.Argument(summoner));
		}

        /// <summary>튜토리얼용 표시 고정</summary>
        private void SetInGameTutorial()
        {
            // Nothing happens outside an in-game tutorial; only step 462 with the defense-party
            // flag set does anything.
            if(null == model_.igt) return;
            int igt_id = model_.igt.id;

            switch(igt_id)
            {
            case 462:    // 방어덱 설정
                if(model_.IsIgtDefenseParty)
                {
                    long current = model_.SelectSummoner;

                    // 튜토리얼 추가된 소환수
                    this.tutorial_new_summoner_uniq = 0;
                    // Takes the first summoner, by ascending id, whose uniq differs from the
                    // current selection. With ids 3 (uniq 200) and 5 (uniq 100) and selection 200,
                    // id 3 is skipped and uniq 100 is chosen. If every summoner matches the
                    // selection, the value stays 0.
                    foreach(SCSummoner summoner in model_.OrgSummoners.OrderBy(T => T.id).ToArray())
                    {
                        if(summoner.uniq != current)
                        {
                            this.tutorial_new_summoner_uniq = summoner.uniq;
                            break;
                        }
                    }
                    this.view_.SetTutorialArenaDefenseFormation(this.tutorial_new_summoner_uniq, true);

                    // 드라마재생후 처리
                    global::Peltevex.Game.Drama.ViewOnDrama.Create(model_.igt, "003", is_skip => {
                        // 재설정한다
                        Peltevex.Scenes.Pvp.Model.igt_defense_party_suffix = 3;
                        // With the suffix now 3, IsIgtDefenseParty is false, so from here on
                        // sorting follows the stored key and direction and sort changes are
                        // accepted again.
                        this.view_.SetTutorialArenaDefenseFormation(this.tutorial_new_summoner_uniq, false);

                        // Array.Find returns null when no summoner has the stored uniq, and
                        // OnClickSummoner then returns early.
                        SCSummoner newSummoner = Array.Find(model_.OrgSummoners, (T) => {return T.uniq == this.tutorial_new_summoner_uniq;});
                        this.OnClickSummoner(newSummoner);
                    });
                }
                break;
            default: break;
            }
        }
    }

	// モデル
	public class Model
	{
		public SCInGameTutorial igt = null;
		public int igt_defense_party_suffix = 0;

		/// <summary>選択中の使い魔ユニーク</summary>
		long selectSummoner = 0;

		public long SelectSummoner {
			get {
				return selectSummoner;
			}
		}

		// 使い魔
		SCSummoner[] summoners = null;
		/// <summary>
		/// Working sorted list. SortExec replaces it with a new array, so the array given to
		/// Initialize, returned by OrgSummoners, keeps its input order.
		/// </summary>
		SCSummoner[] orderedSummoners = null;

		public SCSummoner[] Summoners {
			get{
				return orderedSummoners;
			}
		}
		public SCSummoner[] OrgSummoners {
			get{
				return summoners;
			}
		}

		// ソート済み
		bool isSort = false;

		public bool IsSort {
			get{
				return isSort;
			}
			set{
				isSort = value;
			}
		}

		/// <summary>
		/// True only while a tutorial is attached and the shared Pvp.Model suffix is 2; the
		/// tutorial drama callback changes the suffix to 3.
		/// </summary>
		public bool IsIgtDefenseParty{
			get{ return null != igt && Pvp.Model.igt_defense_party_suffix == 2; }
		}

        /// <summary>편집횟수, 저장할 때 넣어서 보낸다. 최초 0. 저장하면 배치 변경횟수가 +1 된다</summary>
		private int editCount = 0;
		public int EditCount
		{
			get { return editCount; }
		}


		public Sort sort = Sort.Unknown;
		public Order order = Order.Unknown;

		public string [] sortItems =
		{
			TALVORA.Text.Manager.GetText("summoner_list_sort_lv"),
			TALVORA.Text.Manager.GetText("summoner_list_sort_skillpoint"),
        };

		/// <summary>
		/// ソートインデックス
		/// </summary>
		public Sort SortIndex
		{
			// Reads the stored key on every access. When nothing is stored (Unknown, -1), it falls
			// back to Lv and saves that, so the next read finds a stored value.
			get{
				this.sort = (Sort)Static.getPrefInt(Static.PrefKey.SummonerListSort, (int)Sort.Unknown);

				if(Sort.Unknown == this.sort){
					this.sort = Sort.Lv;
					Static.setPrefInt(Static.PrefKey.SummonerListSort, (int)this.sort);
				}

				return this.sort;
			}
			set{
				// Changes are dropped during the tutorial defense step, leaving the stored key as
				// it was.
				if(this.sort != value && !this.IsIgtDefenseParty){

					this.sort = value;

					Static.setPrefInt(Static.PrefKey.SummonerListSort, (int)value);
				}
			}
		}

		/// <summary>
		/// オーダーインデックス
		/// </summary>
		public Order OrderIndex{
			get{
				this.order = (Order)Static.getPrefInt(Static.PrefKey.SummonerListOrder, (int)Order.Unknown);

				if(Order.Unknown == this.order){
					this.order = Order.Ascend;
					Static.setPrefInt(Static.PrefKey.SummonerListOrder, (int)this.order);
				}

				return this.order;
			}
			set{
				if(this.order != value){
					this.order = value;
					Static.setPrefInt(Static.PrefKey.SummonerListOrder, (int)value);
				}
			}
		}

		public string SortName{
			get{
				return sortItems[(int)SortIndex];
			}
		}

		/// <summary>
		/// 昇順かどうか
		/// </summary>
		public bool IsAscend
		{
			get{
				return Order.Ascend == this.OrderIndex;
			}
		}
		/// <summary>
		/// 降順かどうか
		/// </summary>
		public bool IsDescend
		{
			get{
				return Order.Descend == this.OrderIndex;
			}
		}

		public enum Sort
		{
			Unknown = -1,
			Lv = 0,
			SkillPoint,
		}

		public enum Order
		{
			Unknown = -1,
			Ascend = 0,
			Descend,
		}

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="summoners">使い魔</param>
		/// <param name="selectSummoner">選択中の使い魔ユニーク</param>
		/// <param name="editCount">編集回数</param>
		public void Initialize(SCSummoner[] summoners, long selectSummoner, int editCount, SCInGameTutorial igt)
		{
			this.selectSummoner = selectSummoner;
			this.summoners = summoners;
			this.orderedSummoners = summoners;
			this.editCount = editCount;
            this.igt = igt;

			SortExec();
		}

		/// <summary>
		/// ソート実行
		/// </summary>
		public virtual void SortExec()
		{
			if(null == this.orderedSummoners){
				return;
			}
			
			// ToArray fixes the order now, because the query from _Sort is lazy and would re-read
			// the preferences each time it is enumerated. The already sorted array is sorted
			// again, and LINQ ordering is stable, so entries with equal keys keep their previous
			// relative order.
			this.orderedSummoners = this._Sort(this.orderedSummoners).ToArray();
			this.isSort = true;
		}

		/// <summary>
		/// オーダーを設定
		/// </summary>
		/// <param name="ascend">昇順にするならtrue、そうでないならfalse</param>
		public virtual void SetOrder(bool ascend)
		{
			if(ascend){
				this.OrderIndex = Order.Ascend;
			}
			else{
				this.OrderIndex = Order.Descend;
			}
		}

		/// <summary>
		/// ソートの実際の処理
		/// </summary>
		/// <param name="summoners">使い魔</param>
		/// <returns></returns>
		protected IEnumerable<SCSummoner> _Sort(SCSummoner[] summoners)
		{
			// Sort key: id in the tutorial step, otherwise level or skill points by the stored
			// key. Any other key gives 0 for everyone, which leaves the input order.
			var _sort = new Func<SCSummoner, long>(_summoner => {
                if(this.IsIgtDefenseParty) return _summoner.id;
				if(this.SortIndex == Sort.Lv) return _summoner.level;
				if(this.SortIndex == Sort.SkillPoint) return _summoner.skl_p;
				return 0;
			});
            
			var orderedArray = (IEnumerable<SCSummoner>)summoners;
			// The tutorial step always sorts ascending by id, whatever direction is stored.
			if((this.OrderIndex == Order.Ascend) || this.IsIgtDefenseParty){
                orderedArray = (from h in orderedArray orderby _sort(h) ascending select h);
			}
			else if(this.OrderIndex == Order.Descend){
				orderedArray = (from h in orderedArray orderby _sort(h) descending select h);
			}
			return orderedArray;
		}
	}

	// 結果
	public class Result
	{
		public long summoner_uniq;
		public int editCount;
		public SCInGameTutorial igt;
	}

	// スクリプト
	public class Scene : Peltevex.Common.Scene.Base
	{
		// コントローラ
		Control control_ = null;

		// モデル
		Model model_ = null;

		Result result_ = null;

		// 初期化
		public override void OnInitScene()
		{
			control_.OnInit();
		}

		// 開始
		public override void OnStartScene()
		{
			Peltevex.Sys.Sound.BGM.Player.DownloadAndPlay("bgm_drama_danger");

			control_.OnStart();
		}
		
		// コントロール開始
		public override void OnStartControl()
		{
			this.enableBack = true;
			control_.StartControl();
		}

		// コントロール終了
		public override void OnStopControl()
		{
			this.enableBack = false;
			control_.StopControl();
		}

		// 終了
		public override void OnEndScene()
		{
			control_.OnEnd();
		}

		/// <summary>
		/// 破棄
		/// </summary>
		protected override void OnOverrideDestroyScene()
		{
			TALVORA.uGUI.Manager.ClearGroup("summoner_list");

			Peltevex.Game.Party.BG.Remove();
		}

		/// <summary>
		/// 前のシーンに戻る
		/// </summary>
		public override void OnBackScene()
		{
			Peltevex.Sys.Scene.Manager.Back(result_);
		}

		/// <summary>
		/// 次のシーンに行く
		/// </summary>
		/// <param name="sceneId">シーンID</param>
		/// <param name="attr">アトリビュート</param>
		public void OnNextScene(string sceneId = null, Peltevex.Sys.Scene.Attribute attr = null)
		{
			if(string.IsNullOrEmpty(sceneId)){
				// 遷移先がない場合はオーナへ返す
				Peltevex.Sys.Scene.Manager.Back(this.result_);
			}
			else{
				// 指定シーンへ遷移
				Peltevex.Sys.Scene.Manager.Change(sceneId, attr);
			}
		}

		/// <summary>
		/// シーンを追加
		/// </summary>
		/// <param name="sceneId">シーンID</param>
		/// <param name="arg">引数</param>
		public void OnAddScene(string sceneId, object arg)
		{
			Peltevex.Sys.Scene.Manager.Add(sceneId, arg);
		}

		/// <summary>
		/// 引数を受け取る
		/// </summary>
		/// <param name="prevSceneId">前のシーンID</param>
		/// <param name="arg">引数</param>
		void ReceiveArgument(string prevSceneId, Argument arg)
		{
			// 初期化
			model_.Initialize(arg.summoners, arg.selectSummoner, arg.editCount, arg.igt);
		}

		/// <summary>
		/// 終了結果を受け取る
		/// </summary>
		/// <param name="prevSceneId">前のシーンID</param>
		/// <param name="resultSceneId">結果のシーンID</param>
		/// <param name="arg">結果</param>
		void ReceiveResult(string prevSceneId, string resultSceneId, Peltevex.Scenes.SortFilter.Result res)
		{
			// The key and direction are set before SortExec because _Sort reads them when it runs.
			// During the tutorial step the key setter ignores the new value.
			model_.SortIndex = (Model.Sort)res.sortIndex;
			model_.SetOrder(res.ascend);
			model_.SortExec();
		}

	}
}
