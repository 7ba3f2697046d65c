/*
 * Builds and drives the devil list screen. The static Create overloads fill in defaults: no
 * parties, a single selected ID wrapped in a one-element array, grade limit 0 and no race limits.
 * All of them end in one Create that instantiates the prefab and calls Setup. Setup builds the
 * sort/filter button, fills the list through SetupDevilCore, hides the capacity-up button and
 * plays the entry animation. The SetupDevil overloads refill the list later through the same
 * SetupDevilCore, which lays devils out in rows of eight, forwards row taps to the public
 * callbacks and records new devils seen inside the viewport. Methods that touch sortFilterButton_
 * rely on Setup having created it, which Create does.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Peltevex.Common;
using Peltevex.Http.Party;
using Peltevex.Http.Devil;
using Peltevex.Sys.UI;
using Peltevex.Sys.Sound.SE;
using Peltevex.Game.Devil;
using Peltevex.Common.Animation;

namespace Peltevex.Game.DevilList
{
	/// <summary>
	/// 悪魔リスト画面の描画関連
	/// </summary>
	public class View : Peltevex.Utility.MVC.View
	{
		/// <summary>
		/// Raised by the sort/filter button's filter click, wired in Setup. It is null-checked at
		/// click time, so it may be assigned after Create.
		/// </summary>
		public Action onSort;
		/// <summary>
		/// Receives the devil from a row tap. Each LineView forwards it here through handlers
		/// rebound in SetupDevilCore.
		/// </summary>
		public Action<SCDevil> onClick;
		public Action<SCDevil> onLongPress;
		public Action onClickCardCapacityUp;

		/// <summary>
		/// Holds devils flagged is_new whose icon has appeared inside the viewport. The watch pass
		/// adds to it and the Contains check keeps each devil in it once. Nothing in this class
		/// clears it, so it keeps growing across refills.
		/// </summary>
		List<SCDevil> watchedNewDevilList_ = new List<SCDevil>();
		/// <summary>
		/// Returns the field itself rather than a copy, so a caller holding it sees entries added
		/// by later scrolling.
		/// </summary>
		public List<SCDevil> WatchedNewDevilList { get { return watchedNewDevilList_; } }

		[UnityEngine.SerializeField] Animator anim = null;
		[UnityEngine.SerializeField] Transform trsSortFilterButtonRoot = null;
		[UnityEngine.SerializeField] GameObject goEmpty = null;

		//所持上限拡張
		[UnityEngine.SerializeField] UnityEngine.UI.Button btnCardCapacityUp = null;
		[UnityEngine.SerializeField] UnityEngine.UI.Image imgCardCapacityUp = null;
		[UnityEngine.SerializeField] UnityEngine.Material matGray = null;
		[UnityEngine.SerializeField] UnityEngine.Material matNorm = null;

		//reuse
		[UnityEngine.SerializeField] TALVORA.uGUI.ReuseScroll rscr = null;
		[UnityEngine.SerializeField] UnityEngine.RectTransform viewport = null;

		/// <summary>
		/// Stays null until Setup creates it, so RefreshDevilMax, ChangeSort, EnableFilter and
		/// OnEntry must not be called before Setup.
		/// </summary>
		SortFilter.Button sortFilterButton_ = null;
		/// <summary>
		/// Holds the owned count from the last SetupDevilCore, so RefreshDevilMax can redraw the
		/// "count/max" text when given only a new max.
		/// </summary>
		int devilNum_ = 0;


		/// <summary>
		/// Variant with no party. It passes null for the party and moves on to the next overload.
		/// </summary>
		public static View Create
		(
			SCDevil[] devils		//
			, int devilNum			//開発カともち数
			, int devilMax			//開発カともち上限
			, long selected			//選択ID
			, Model.Sort sort			//Devil::Sort
			, string sortName		//Devil::Sort
			, long filter			//filter
			, bool ascend			//並び順
			, int focus = 0			//reuseフォーカス夜
		)
		{
			return Create
			(
				devils				//
				, devilNum			//
				, devilMax			//
				, selected			//
				, null              //party
				, sort				//
				, sortName			//
				, filter			//
				, ascend			//
				, focus				//
			);
		}

		/// <summary>
		/// One-party variant. The second party is passed as null.
		/// </summary>
		public static View Create
		(
			SCDevil[] devils		//
			, int devilNum			//開発カともち数
			, int devilMax			//開発カともち上限
			, long selected			//選択ID
			, SCParty party         //party
			, Model.Sort sort			//Devil::Sort
			, string sortName		//Devil::Sort
			, long filter			//filter
			, bool ascend			//並び順
			, int focus = 0			//reuseフォーカス夜
		)
		{
			return Create
			(
				devils				//
				, devilNum			//
				, devilMax			//
				, selected			//
				, party				//
				, null              //party2
				, sort				//
				, sortName			//
				, filter			//
				, ascend			//
				, focus				//
			);
		}

		/// <summary>
		/// Wraps the single selected ID in a one-element array and passes grade limit 0 and no race
		/// limits to the array-based Create.
		/// </summary>
		public static View Create
		(
			SCDevil[] devils		//
			, int devilNum			//開発カともち数
			, int devilMax			//開発カともち上限
			, long selected			//選択ID
			, SCParty party1        //party
			, SCParty party2        //party2
			, Model.Sort sort			//Devil::Sort
			, string sortName		//Devil::Sort
			, long filter			//filter
			, bool ascend			//並び順
			, int focus = 0			//reuseフォーカス夜
		)
		{
			return Create
			(
				devils				//
				, devilNum			//
				, devilMax			//
				, new long[] { selected }	//
				, party1			//
				, party2			//
				, sort				//
				, sortName			//
				, filter			//
				, ascend			//
				, focus				//
				, 0					//
				, null				//
			);
		}

		/// <summary>
		/// スロット多い版
		/// </summary>
		/// <returns>The create.</returns>
		/// <param name="devils">Devils.</param>
		/// <param name="devilNum">Devil number.</param>
		/// <param name="devilMax">Devil max.</param>
		/// <param name="selected">Selected.</param>
		/// <param name="party1">Party1.</param>
		/// <param name="party2">Party2.</param>
		/// <param name="sort">Sort.</param>
		/// <param name="sortName">Sort name.</param>
		/// <param name="filter">Filter.</param>
		/// <param name="ascend">Ascend.</param>
		/// <param name="focus">Focus.</param>
		/// <param name="limit_grade">Limit grade.</param>
		/// <param name="limit_races">Limit races.</param>
		public static View Create(
			SCDevil[] devils
			, int devilNum
			, int devilMax
			, long selected
			, SCParty party1
			, SCParty party2
			, Model.Sort sort
			, string sortName
			, long filter
			, bool ascend
			, int focus = 0
			, int limit_grade = 0
			, int[] limit_races = null
		)
		{
			// Same wrapping of the selected ID as above, but keeps the caller's grade and race
			// limits.
			return Create
			(
				devils				//
				, devilNum			//
				, devilMax			//
				, new long[] { selected }	//
				, party1			//
				, party2			//
				, sort				//
				, sortName			//
				, filter			//
				, ascend			//
				, focus				//
				, limit_grade		//
				, limit_races		//
			);
		}

		/// <summary>
		/// 2体ベルション
		/// </summary>
		/// <returns>The create.</returns>
		/// <param name="devils">Devils.</param>
		/// <param name="devilNum">Devil number.</param>
		/// <param name="devilMax">Devil max.</param>
		/// <param name="selected">Selected.</param>
		/// <param name="party1">Party.</param>
		/// <param name="party2">Party2.</param>
		/// <param name="sort">Sort.</param>
		/// <param name="sortName">Sort name.</param>
		/// <param name="filter">Filter.</param>
		/// <param name="ascend">If set to <c>true</c> ascend.</param>
		/// <param name="focus">Focus.</param>
		/// <param name="limit_grade">Limit grade.</param>
		/// <param name="limit_races">Limit races.</param>
		public static View Create
		(
			SCDevil[] devils,
			int devilNum,
			int devilMax,
			long[] selected,
			SCParty party1,
			SCParty party2,
			Model.Sort sort,
			string sortName,
			long filter,
			bool ascend,
			int focus = 0,
			int limit_grade = 0,
			int[] limit_races = null
		)
		{
			// Instantiates the list prefab through the UI manager.
			var v = Peltevex.Sys.UI.Manager.Create<View>(
				"Prefabs/DevilList/devil_list_ui",
				null,
				"devil_list"
			);

			// Setup has to run before the view is returned, because sortFilterButton_ and the row
			// callbacks do not exist until it does.
			v.Setup
			(
				devils,
				devilNum,
				devilMax,
				selected,
				party1,
				party2,
				sort,
				sortName,
				filter,
				ascend,
				focus,
				limit_grade,
				limit_races
			);

			return v;
		}




		/// <summary>
		/// 悪魔リストのセットアップ
		/// (ソートはクリアされる)
		/// </summary>
		/// <param name="devils">Devils.</param>
		/// <param name="devilNum">Devil number.</param>
		/// <param name="devilMax">Devil max.</param>
		/// <param name="selected">Selected.</param>
		public void SetupDevil(
							SCDevil[] devils		//表示悪魔
							, int devilNum			//開発カともち数
							, int devilMax			//開発カともち上限
							, long selected			//選択ID
							, Model.Sort sort			//Devil::Sort
							, int focus = 0			//reuseフォーカス番号
		)
		{
			// Forwards with a null party.
			SetupDevil(
				devils			//
				, devilNum		//
				, devilMax		//
				, selected		//
				, null			//
				, sort			//
				, focus			//
			);
		}


		/// <summary>
		/// 悪魔リストのセットアップ
		/// (ソートはクリアされる)
		/// </summary>
		/// <param name="devils">Devils.</param>
		/// <param name="devilNum">Devil number.</param>
		/// <param name="devilMax">Devil max.</param>
		/// <param name="selected">Selected.</param>
		/// <param name="party">Party.</param>
		public void SetupDevil(
							SCDevil[] devils		//表示悪魔
							, int devilNum			//開発カともち数
							, int devilMax			//開発カともち上限
							, long selected			//選択ID
							, SCParty party			//パーティ
							, Model.Sort sort			//Devil::Sort
							, int focus = 0			//reuseフォーカス番号
		)
		{
			// Forwards with no second party, grade limit 0 and no race limits.
			SetupDevil(
				devils			//
				, devilNum		//
				, devilMax		//
				, selected		//
				, party			//
				, null			//
				, sort			//
				, focus			//
				, 0				//
				, null			//
			);
		}



		public void SetupDevil(
			SCDevil[] devils		//表示悪魔
			, int devilNum			//開発カともち数
			, int devilMax			//開発カともち上限
			, long selected			//選択ID
			, SCParty party1		//
			, SCParty party2		//
			, Model.Sort sort			//Devil::Sort
			, int focus = 0			//
			, int limit_grade = 0	//
			, int[] limit_races = null //
		)
		{
			// Wraps the single selected ID in an array so SetupDevilCore can treat single and
			// multiple selection the same way.
			SetupDevilCore(
				devils				//
				, devilNum			//
				, devilMax			//
				, new long[] { selected }//
				, party1			//
				, party2			//
				, sort				//
				, focus				//
				, limit_grade		//
				, limit_races		//
			);
		}

		/// <summary>
		/// 悪魔リストのセットアップ
		/// (ソートはクリアされる)
		/// </summary>
		/// <param name="devils">Devils.</param>
		/// <param name="devilNum">Devil number.</param>
		/// <param name="devilMax">Devil max.</param>
		/// <param name="selected">Selected.</param>
		public void SetupDevil(
							SCDevil[] devils		//表示悪魔
							, int devilNum			//開発カともち数
							, int devilMax			//開発カともち上限
							, long[] selected		//選択ID
							, Model.Sort sort			//Devil::Sort
							, int focus = 0			//reuseフォーカス番号
		)
		{
			// Multi-selection refill with no parties and no limits.
			SetupDevilCore(
				devils			//
				, devilNum		//
				, devilMax		//
				, selected		//
				, null			//
				, null			//
				, sort			//
				, focus			//
				, 0				//
				, null			//
			);
		}


		public void RefreshDevilMax(
							int devilMax			//開発カともち上限
		)
		{
			// A max of 0 leaves the current text untouched. Otherwise the text is rebuilt from the
			// stored count: devilNum_ 45 with devilMax 100 formats "game_num_slash_max" with 45
			// and 100.
			if
			(
				devilMax != 0
			)
			{
				//表示切替(xx/xxx)
				sortFilterButton_.SetNum(TALVORA.Text.Manager.GetText("game_num_slash_max", devilNum_, devilMax));
			}
		}

		public void ChangeSort(string sortName)
		{
			sortFilterButton_.ChangeSort(sortName);
		}

		public void EnableFilter(bool value)
		{
			sortFilterButton_.EnableFilter(value);
		}

		public void OnEntry()
		{
			// Replays the entry animation on both this view and the sort/filter button.
			anim.SetTrigger("entry");
			sortFilterButton_.OnEntry();
		}

		public void EnableCardCapacityUp(bool value)
		{
			// Setup starts the button hidden, so callers must pass true to show it.
			btnCardCapacityUp.gameObject.SetActive(value);
		}

		public void SetStateCardCapacityUp()
		{
			// Uses the gray material when there is no capacity-up data or it has no consume entry,
			// and the normal material otherwise. Only the image's material changes; the button's
			// listener stays attached.
			if (Context.capacity_up == null || Context.capacity_up.consume == null){
				imgCardCapacityUp.material = matGray;
			} else {
				imgCardCapacityUp.material = matNorm;
}
		}

		void Setup
		(
			SCDevil[] devils		//
			, int devilNum			//
			, int devilMax			//
			, long[] selected			//
			, SCParty party1		//
			, SCParty party2		//
			, Model.Sort sort			//Devil::Sort
			, string sortName		//
			, long filter			//
			, bool ascend			//
			, int focus				//
			, int limit_grade		//
			, int[] limit_races		//
		)
		{
			//表示切替(xx/xxx)
			sortFilterButton_ = SortFilter.Button.Create(
				trsSortFilterButtonRoot
				, sortName
				, true
			);
			// Sets the initial count text straight from the arguments. SetupDevilCore later
			// redraws it through RefreshDevilMax when devilMax is nonzero.
			sortFilterButton_.SetNum(TALVORA.Text.Manager.GetText("game_num_slash_max", devilNum, devilMax));
			// The lambda reads onSort when the button is clicked, not when it is created, so a
			// handler set after Create still fires.
			sortFilterButton_.onClickFilter = () => {
				if (onSort != null)
				{
					onSort.Invoke();
				}
			};
			ChangeSort(sortName);
			// The filter indicator is on whenever any filter value is set, that is, when filter is
			// nonzero.
			EnableFilter(filter != 0);


			SetupDevilCore(
				devils				//
				, devilNum			//
				, devilMax			//
				, selected			//
				, party1			//
				, party2			//
				, sort				//
				, focus				//
				, limit_grade		//
				, limit_races		//
			);

			{//所持上限拡張ボタン
				btnCardCapacityUp.gameObject.SetActive(false);
				// The listener looks up onClickCardCapacityUp on each click and skips the call
				// when it is null.
				btnCardCapacityUp.onClick.AddListener(
					() =>
					{
						if (onClickCardCapacityUp != null)
						{
							onClickCardCapacityUp();
						}
					}
				);
			}

			anim.SetTrigger("entry");
		}

		void SetupDevilCore
		(
			SCDevil[] devils		//
			, int devilNum			//
			, int devilMax			//
			, long[] selected			//
			, SCParty party1		//
			, SCParty party2		//
			, Model.Sort sort			//
			, int focus				//
			, int limit_grade		//
			, int[] limit_races		//
		)
		{

			// Removes the current rows first, so the reuse scroll is rebuilt for the new devil
			// count.
			rscr.Clear();

			// Chooses which stat the icons display for the current sort. Order, Rarity, Name and
			// Num show level, and a sort not listed here leaves the value at Unknown.
			IconSBtnView.ViewType tp = IconSBtnView.ViewType.Unknown;
			switch (sort)
			{
				case Model.Sort.Lv: tp = IconSBtnView.ViewType.Lv; break;
				case Model.Sort.Order: tp = IconSBtnView.ViewType.Lv; break;
				case Model.Sort.Rarity: tp = IconSBtnView.ViewType.Lv; break;
				case Model.Sort.Grade: tp = IconSBtnView.ViewType.Grade; break;
				case Model.Sort.PhyAtk: tp = IconSBtnView.ViewType.PhyAtk; break;
				case Model.Sort.PhyDef: tp = IconSBtnView.ViewType.PhyDef; break;
				case Model.Sort.MagAtk: tp = IconSBtnView.ViewType.MagAtk; break;
				case Model.Sort.MagDef: tp = IconSBtnView.ViewType.MagDef; break;
				case Model.Sort.Hp: tp = IconSBtnView.ViewType.Hp; break;
				case Model.Sort.Race: tp = IconSBtnView.ViewType.Race; break;
				case Model.Sort.Name: tp = IconSBtnView.ViewType.Lv; break;
				case Model.Sort.Speed: tp = IconSBtnView.ViewType.Spd; break;
				case Model.Sort.Num: tp = IconSBtnView.ViewType.Lv; break;
				case Model.Sort.SkillPt: tp = IconSBtnView.ViewType.SkillPt; break;
			}

			// Number of rows, rounded up, with eight devils per row. For example 17 devils gives
			// (17+7)/8 = 3 rows, and 0 devils gives 0 rows, which shows the empty placeholder.
			int nitem = (devils.Length + 8 - 1) / 8;
			goEmpty.SetActive(nitem == 0);

			// Binds a row to its slice of devils, starting at idx*8, so row 2 starts at
			// devils[16]. Rows are recycled, so the tap handlers are reassigned on every bind.
			System.Action<int, GameObject> _setup = (int idx, GameObject go) =>
			{
				var lv = go.GetComponent<LineView>();
				lv.Setup(devils, idx * 8, selected, party1, party2, tp, limit_grade, limit_races);
				lv.onClick = (SCDevil __devil) =>
				{
					if (onClick != null)
					{
						onClick(__devil);
					}
				};
				lv.onLongPress = (SCDevil __devil) =>
				{
					if (onLongPress != null)
					{
						onLongPress(__devil);
					}
				};
			};

			// Goes through the rows that currently exist and checks icons that are active, belong
			// to a new devil and are not yet recorded. It converts each icon's position to a
			// screen point with the UI camera and records the devil only if that point lies inside
			// the viewport rectangle.
			System.Action _watch = () =>
			{
				var cam = TALVORA.uGUI.Manager.CameraUI;

				foreach (var item in rscr.ItemList)
				{
					LineView lv = item.GetComponent<LineView>();
					foreach(var icon in lv.Icons){
						if (icon == null){ continue; }
						if (!icon.gameObject.activeInHierarchy){ continue; }
						if (!icon.Devil.is_new){ continue; }
						if (watchedNewDevilList_.Contains(icon.Devil)){ continue; }

						Vector3 p = cam.WorldToScreenPoint(icon.transform.position);
						bool frag = RectTransformUtility.RectangleContainsScreenPoint(viewport, p, cam);
						if (!frag){ continue; }

						watchedNewDevilList_.Add(icon.Devil);
					}
				}
			};
			
			// The first bind of a row only sets it up. The watch pass runs on updates and once at
			// the end of this method.
			rscr.onStartItem = (int idx, GameObject go) => {
				_setup(idx, go);
			};

			// Rebinding happens as the list scrolls, which can bring new icons into view, so the
			// watch pass runs after each one.
			rscr.onUpdateItem = (int idx, GameObject go) => {
				_setup(idx, go);
				_watch();
			};
			// focus is a devil index, turned into a row index: focus 19 gives row 2.
			rscr.Setup(nitem, focus / 8);

			// Must be stored before RefreshDevilMax, which reads it.
			devilNum_ = devilNum;
			RefreshDevilMax(devilMax);
			// Records new devils that are already visible before any scrolling happens.
			_watch();
		}
	}
}
