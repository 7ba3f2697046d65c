/*
 * Builds the exchange screen from a prefab: a two-tab header and a reusable scroll list whose rows
 * are LineViews of NUM items each. The scroll calls OnStartItem for new rows and OnUpdateItem for
 * reused ones, and both read the model's list for the current tab. UpdateList resizes or refreshes
 * the scroll after a tab switch or purchase. Tab changes and item taps are only forwarded to
 * Control, through onChangeTab and onClick.
 */
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Sys.UI;
using Peltevex.Utility.MVC;
using TALVORA.uGUI;

namespace Peltevex.Scenes.Exchange
{
	public class View : Peltevex.Utility.MVC.View
	{
		public System.Action<Peltevex.Http.Shop.SCProductItem> onClick;
		public System.Action<Scene.SceneType> onChangeTab;

		[SerializeField]
		private Animator anim;
		[SerializeField]
		private ReuseScroll rscrV;
		[SerializeField]
		private GameObject igt_trs;
		[SerializeField]
		private Transform trsTab;

		private Peltevex.Http.Shop.SCProductItem[] exchange_list;
		private Peltevex.Common.UI.Tab tab;
		private Model model_;

		public View()
		{
		}

		public static View Create(Model model )
		{
			View obj = Peltevex.Sys.UI.Manager.Create<View>("Prefabs/Exchange/shop_exchanges_ui", null, "exchange");
			obj.Setup(model);
			return obj;
		}

		public void OnStartItem(int idx, GameObject go)
		{
			Peltevex.Scenes.Exchange.LineView line_view = go.GetComponent<LineView>();

			line_view.ButtonResourceIcon = this.model_.GetButtonResourceIconName();

			line_view.Setup(this.model_, this.model_.GetExchangeList(Scene.SceneType.None), idx * LineView.NUM);
			line_view.onClick = (Peltevex.Http.Shop.SCProductItem _item)=> {
				if(this.onClick != null) this.onClick(_item);
			};
		}

		public void OnUpdateItem(int idx, GameObject go)
		{
			LineView line_view = go.GetComponent<LineView>();

			// Rows round up: 5 items with NUM 2 give (5 + 1) / 2 = 3 rows.
			int listLen = (this.exchange_list.Length + LineView.NUM - 1) / LineView.NUM;
			if (idx >= listLen)
			{
				line_view.gameObject.SetActive(false);
				return;
			}

			line_view.gameObject.SetActive(true);
			line_view.ButtonResourceIcon = this.model_.GetButtonResourceIconName();
			line_view.Refresh(this.model_.GetExchangeList(Scene.SceneType.None), idx * LineView.NUM);
		}

		public void UpdateList()
		{
			int old = this.exchange_list.Length;

			this.exchange_list = this.model_.GetExchangeList(Scene.SceneType.None);

			// Only a changed item count needs a resize. The same count just refreshes the visible
			// rows, for example after a purchase updates the counts.
			bool change_list = (old != this.exchange_list.Length);

			int listLen = (this.exchange_list.Length + LineView.NUM - 1) / LineView.NUM;

			if (change_list)
			{
				this.rscrV.Resize(listLen);
			}
			else
			{
				this.rscrV.Refresh();
			}

		}

		private void Setup(Model model)
		{
			this.model_ = model;

			// Tags the node the tutorial drama points at.
			this.igt_trs.tag = "tutorial_tgt_node_0";
			this.anim.SetTrigger("entry");

			SetupTab();

			this.exchange_list = this.model_.GetExchangeList(Scene.SceneType.None);

			this.rscrV.onStartItem = this.OnStartItem;
			this.rscrV.onUpdateItem = this.OnUpdateItem;

			// The current tab's list must be loaded before Create, which the scene's initial fetch
			// provides.
			int listLen = (this.model_.GetExchangeList(Scene.SceneType.None).Length + LineView.NUM - 1 ) / LineView.NUM;
			this.rscrV.Setup(listLen);
		}

		private void SetupTab()
		{
			this.tab = Peltevex.Common.UI.Tab.Create( Peltevex.Common.UI.Tab.Num.Two, this.trsTab );
			this.tab.SetText(0, TALVORA.Text.Manager.GetText("society_exchange_tab_society"));
			this.tab.SetText(1, TALVORA.Text.Manager.GetText("society_exchange_tab_pvp"));
			// A locked tab shows the lock message instead of switching.
			if(Peltevex.Common.Context.IsLock(40))
			{
				this.tab.SetLock( 0, () => Peltevex.Common.Context.DispLockMsg() );
			}
			if(Peltevex.Common.Context.IsLock(21))
			{
				this.tab.SetLock( 1, () => Peltevex.Common.Context.DispLockMsg() );
			}
			// Tab indexes match SceneType values: 0 is Society and 1 is Pvp.
			this.tab.SetOn((int)this.model_.currentTab);

			this.tab.onChangeTab = (int _tab) => {
				if( this.onChangeTab != null ) this.onChangeTab((Scene.SceneType)_tab);
			};
		}
	}
}
