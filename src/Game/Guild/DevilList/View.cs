/*
 * Shows a list of SCBD entries in a reusable scroll, eight per row, with a sort button above it.
 * Create loads the prefab and calls Setup. Setup fills the scroll through Refresh and then builds
 * the sort button. Clicks, long presses and the sort button's filter click are passed on through
 * the public actions.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Peltevex.Sys.UI;
using Manager = Peltevex.Sys.UI.Manager;
using Peltevex.Http.Devil;
using TALVORA.uGUI;

namespace Peltevex.Game.Guild.DevilList {
public class View : Peltevex.Utility.MVC.View {
	public Action<SCBD> onClick;
	public Action<SCBD> onLongPress;
	public Action onSort;
	[SerializeField] ReuseScroll rscr;
	[SerializeField] Transform trsSortRoot;
	[SerializeField] Animator anim;
	Game.SortFilter.Button btnSort;

	public static View Create(List<SCBD> devils, int selected, string sortName, string group) {
		View view = Manager.Create<View>("Prefabs/Guild/DevilList/guild_devil_list_ui", null, group);
		view.Setup(devils, selected, sortName);
		return view;
	}

	public void ChangeSort(string sortName) {
		btnSort.ChangeSort(sortName);
	}

	public void Refresh(List<SCBD> devils, int selected) {
		// Both scroll callbacks use this, so a recycled row is rebuilt from scratch: each LineView
		// gets the whole list and starts at _idx * 8.
		var _setup = new Action<int, GameObject>((_idx, _go) => {
			var item = _go.GetComponent<LineView>();
			item.Setup(devils, selected, _idx * 8);
			item.onClick = __devil => {
				if (onClick != null) {
					onClick(__devil);
				}
			};
			item.onLongPress = __devil => {
				if (onLongPress != null) {
					onLongPress(__devil);
				}
			};
		});
		rscr.onStartItem = (_idx, _go) => {
			_setup(_idx, _go);
		};
		rscr.onUpdateItem = (_idx, _go) => {
			_setup(_idx, _go);
		};
		// The row count is the entry count divided by eight, rounded up: 17 entries give (17 + 7)
		// / 8 = 3 rows, and 0 entries give 0.
		var lineNum = (devils.Count + 8 - 1)/8;
		rscr.Clear();
		rscr.Setup(lineNum);
	}

	void Setup(List<SCBD> devils, int selected, string sortName) {
		Refresh(devils, selected);
		btnSort = Game.SortFilter.Button.Create(trsSortRoot, sortName, true);
		btnSort.SetNum(devils.Count.ToString());
		btnSort.onClickFilter = () => {
			if (onSort != null) {
				onSort();
			}
		};
		btnSort.OnEntry();
		anim.SetTrigger("entry");
	}
}
}
