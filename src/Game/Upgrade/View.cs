/*
 * Builds and runs the facility upgrade overlay. Setup makes one ItemView per upgrade entry. Their
 * entry animations run as a chain: each item's onAnimNextItem calls PlayNextAnim with the next
 * index, and onSetupAnimEnd fires when the chain runs past the last item. ReloadDetail is the
 * shared refresh that item clicks, Setup, Reload and PlayUpgrade all route through. It resolves an
 * upgrade entry for a level, then rebuilds the requirement text, effect rows, level label,
 * resource view and upgrade button. Close only starts the "out" animation; the event wired in
 * Setup then raises onClose and destroys the object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;
using TALVORA.Text;
using Peltevex.Sys.UI;
using Peltevex.Sound;
using Peltevex.Common.UI;
using Peltevex.Common.Animation;

namespace Peltevex.Game.Upgrade
{
	public class View : Peltevex.Utility.MVC.View
	{
		/// <summary>
		/// Raised by the rebuilt upgrade button's first action with the facility most recently
		/// passed to ReloadDetail.
		/// </summary>
		public System.Action<Http.Facility.SCFacility> onClickUpgrade;
		public System.Action onClose;
		/// <summary>
		/// Raised by PlayNextAnim once the index reaches the array length; with zero upgrade
		/// entries this happens immediately in Setup.
		/// </summary>
		public System.Action onSetupAnimEnd;

		[SerializeField]private Animator anim;
		[SerializeField]private EventReceiver animEvent;
		[SerializeField]private Animator animDesc;
		[SerializeField]private Animator animUpgrade;
		[SerializeField]private EventReceiver animUpgradeEvent;
		[SerializeField]private Text txtUpgradeLevelNum;
		[SerializeField]private Transform trsUpgrade;
		[SerializeField]private CanvasGroup btnUpgradeCanvasGroup;
		[SerializeField]private Transform trsLevelListRoot;
		[SerializeField]private ScrollRect scrollRect;
		[SerializeField]private Transform trsCurrentRewardRoot;
		[SerializeField]private TALVORA.uGUI.TextHyphenation txtRequireText;
		[SerializeField]private Transform trsNextLevelRoot;
		[SerializeField]private Text txtNextLevelText;
		[SerializeField]private Text txtNextLevelNum;
		[SerializeField]private Transform trsNowLevelRoot;
		[SerializeField]private Text txtNowLevelText;
		[SerializeField]private Text txtNowLevelNum;
		[SerializeField]private Button btnTouchWall;

		/// <summary>
		/// Starts empty so the select loop in ReloadDetail and the loops in PlayUpgrade do nothing
		/// before Setup fills it; slot i always mirrors fac.upgrade[i].
		/// </summary>
		private ItemView[] itemViewArray = new ItemView[]{};
		/// <summary>
		/// Index of the item whose level equals the level Setup opened with; FindIndex gives -1
		/// when none match, so no item plays the selected state during entry.
		/// </summary>
		private int selectedIndexFirst = 0;
		private PlayerInfo.ResourceView resourceView = null;
		/// <summary>
		/// Destroyed and recreated on every ReloadDetail, so references to it go stale after a
		/// refresh.
		/// </summary>
		private Common.UI.ButtonResource btnUpgrade;

		public static View Create(Http.Facility.SCFacility fac, Control.InitParam param)
		{
			var view = Peltevex.Sys.UI.Manager.Create<View>("Prefabs/Upgrade/upgrade_ui", null, "upgrade", null, TALVORA.uGUI.Layer.Overlay, true);
			// The detail opens on the level after the facility's current one, e.g. facility level
			// 3 shows the level 4 entry.
			view.Setup(fac, fac.level + 1, param);
			return view;
		}

		public void Close()
		{
			Sys.Sound.SE.Player.Play(SE_SYS_CMN.SYS_DLG_CLOSE);
			// Destruction is deferred to the animation event wired in Setup, which also raises
			// onClose.
			anim.SetTrigger("out");
		}

		public void Reload(Http.Facility.SCFacility fac, int level)
		{
			// The caller passes the facility level; one is added, as in Create.
			ReloadDetail(fac, level + 1);

			// Item views are reused, not created, so itemViewArray must already hold at least as
			// many slots as fac.upgrade has entries.
			int len = fac.upgrade == null ? 0 : fac.upgrade.Length;

			for(int i = (len-1); i >= 0; i--)
			{
				var upgrade = fac.upgrade[ i ];
				itemViewArray[ i ].Reload(fac, upgrade.level, i);
				// Handlers are reassigned so the closures capture the new fac instead of the one
				// from Setup.
				itemViewArray[ i ].onClickItem = (Http.Facility.SCFacility scFac, int level_) => {
										Sys.Sound.SE.Player.Play(SE_SYS_CMN.SYS_SELECT_NRM);
										ReloadDetail(fac, level_);
                                        };
				itemViewArray[ i ].onAnimNextItem = (int thisIndex) => {
										PlayNextAnim(thisIndex + 1);
									};
			}
		}

		/**
		 * アップグレードを演出する
		 */
		public void PlayUpgrade(Http.Facility.SCFacility fac, int nextLevel)
		{
			//選択中のテキストを変えておく
			txtUpgradeLevelNum.text = fac.level.ToString();

			//アップデートアニメを再生する
			animUpgrade.SetTrigger("entry");

			//それぞれUPしてくる
			for(int i = 0; i < itemViewArray.Length; i++)
			{
				var item = itemViewArray[ i ];
				if(item == null)
					continue;
				// The item at the new level plays with argument 0, the one above with 1 and the
				// one below with -1; each loop stops at its first match.
				if(nextLevel == item.GetLevel())
				{
					item.PlayUpgrade(0);
					break;
				}
			}
			for(int i = 0; i < itemViewArray.Length; i++)
			{
				var item = itemViewArray[ i ];
				if(item == null)
					continue;
				if(nextLevel+1 == item.GetLevel())
				{
					item.PlayUpgrade(1);
					break;
				}
			}
			for(int i = 0; i < itemViewArray.Length; i++)
			{
				var item = itemViewArray[ i ];
				if(item == null)
					continue;
				if(nextLevel-1 == item.GetLevel())
				{
					item.PlayUpgrade(-1);
					break;
				}
			}

			//タッチを受け付ける
			UpgradeEnableTouchScreen(() => {
										// Runs once, after either the upgrade animation event or a
										// tap on the touch wall, and moves the detail to the level
										// after nextLevel.
										ReloadDetail(fac, nextLevel + 1);
									});
		}

		/// <summary>
		/// Only drama "003" is handled: it tags the second item and the current button as tutorial
		/// targets, or resets both to "Untagged". Element 1 must exist, and the button tag is lost
		/// when ReloadDetail replaces the button.
		/// </summary>
		public void TutorialUgSet(string drama, bool isSet)
		{
			switch(drama)
			{
				case "003":
					itemViewArray[ 1 ].tag = isSet == true ? "tutorial_tgt_node_0" : "Untagged";
					btnUpgrade.tag = isSet == true ? "tutorial_tgt_node_1" : "Untagged";
					break;
			}
		}
		
		public void DesrotyView()
		{
			Destroy(base.gameObject);
		}

		public static string GetUpgradeText(Http.Facility.SCEffect eff)
		{
			// The effect's detail text is shown unchanged as one row in the reward list.
			return eff.detail;
		}

		//!	Functions ==============================================================
		private void Setup(Http.Facility.SCFacility fac, int level, Control.InitParam param)
		{
			// Wired first so the "out" animation triggered by Close can always finish the
			// teardown.
			animEvent.onEvent = (int value) => {
									if(onClose != null)
										onClose();
									Destroy(this.gameObject);
								};

			// On the first Setup the item array is still empty here, so ReloadDetail's select loop
			// has nothing to mark yet.
			ReloadDetail(fac, level);

			foreach(Transform t in trsLevelListRoot)
			{
				Destroy(t.gameObject);
			}

			// Without upgrade data no items are built, no entry chain starts and onSetupAnimEnd is
			// never raised.
			if(fac.upgrade == null)
			{
				ReloadDetailNothing();

				return;
			}

			int len = fac.upgrade.Length;
			itemViewArray = new ItemView[len];

			// Items are created from the last index down. ItemIndexToFocusIndex relies on the
			// resulting reversed child order, where child = length - 1 - index.
			for(int i = (len-1); i >= 0; i--)
			{
				var upgrade = fac.upgrade[ i ];
				
				itemViewArray[ i ] = ItemView.Create(fac, upgrade.level, i, trsLevelListRoot);
				itemViewArray[ i ].onClickItem = (Http.Facility.SCFacility scFac, int level_) => {
										Sys.Sound.SE.Player.Play(SE_SYS_CMN.SYS_SELECT_NRM);
										ReloadDetail(fac, level_);
                                        };
				itemViewArray[ i ].onAnimNextItem = (int thisIndex) => {
										PlayNextAnim(thisIndex + 1);
									};
			}

			selectedIndexFirst = System.Array.FindIndex(itemViewArray, (T => {return T.ItemLevel == level;}));
			
			// Starts the entry chain at index 0; each item's onAnimNextItem advances it.
			PlayNextAnim(0);

			Focus(scrollRect, selectedIndexFirst);
		}
		
		void Focus(ScrollRect scrollRect, int index)
		{
			// Returns quietly when there is no content, no children or a zero-height viewport,
			// leaving the scroll position unchanged.
			if(scrollRect == null || scrollRect.content == null) {
				return;
			}

			RectTransform content = scrollRect.content;

			if(content.childCount == 0) {
				return;
			}

			// Forces a layout pass so the freshly created children have real sizes and positions
			// before they are measured.
			Canvas.ForceUpdateCanvases();

			float scrollViewH = scrollRect.GetComponent<RectTransform>().rect.height;

			if(scrollViewH == 0) {
				return;
			}
			
			int focusIndex = ItemIndexToFocusIndex(index, content.childCount);

			var focusItemTr = content.GetChild(focusIndex);
	
			// Assumes a fixed item height of 160; taller items would not be framed correctly.
			float itemH = 160.0f;
	
			var pos = content.anchoredPosition;
			// Offset of the item below the content origin in viewport space, plus viewport height
			// minus one item. E.g. an item 1000 below the origin with an 800-high view gives y =
			// 1000 + 800 - 160 = 1640.
			pos.y = scrollRect.transform.InverseTransformPoint(content.transform.position).y - scrollRect.transform.InverseTransformPoint(focusItemTr.transform.position).y + scrollViewH - itemH;
			content.anchoredPosition = pos;
		}

		int ItemIndexToFocusIndex(int itemIndex, int itemLength)
		{
			// Converts the array index to a child index (reversed), then moves back two children
			// and clamps. E.g. 10 items, index 2 gives 7 and then 5; index 7 gives 0; index -1
			// gives 10 and then 8.
			int index = itemLength - 1 - itemIndex;

			index = Mathf.Clamp(index - 2, 0, itemLength - 1);

			return index;
		}

		void PlayNextAnim(int index)
		{
			// Index is never negative here; it starts at 0 and only grows by one per step.
			if(index < itemViewArray.Length)
			{
				itemViewArray[ index ].PlayEntryAnim();
				itemViewArray[ index ].PlaySelectAnim(selectedIndexFirst == index);
			}
			else
			{
				if(onSetupAnimEnd != null)
					onSetupAnimEnd();
			}
		}

		/// <summary>
		/// Tries the requested level, then facility level + 1, then the current level, then 1. E.g.
		/// a facility at level 5 with no level-6 entry falls through to its level-5 entry. Later
		/// steps use the resolved level, which may differ from the argument.
		/// </summary>
		private void ReloadDetail(Http.Facility.SCFacility fac, int level)
		{
			if(fac.upgrade == null)
			{
				ReloadDetailNothing();
				
				return;
			}

			// Null entries in fac.upgrade are skipped by every lookup.
			var reqLvUp = System.Array.Find(fac.upgrade, T => T != null && T.level == level);
			if(reqLvUp == null)
			{
				level = fac.level + 1;
				reqLvUp = System.Array.Find(fac.upgrade, T => T != null && T.level == level);
			}
			if(reqLvUp == null)
			{
				level = fac.level;
				reqLvUp = System.Array.Find(fac.upgrade, T => T != null && T.level == level);
			}
			if(reqLvUp == null)
			{
				level = 1;
				reqLvUp = System.Array.Find(fac.upgrade, T => T != null && T.level == level);
			}
			//あんまりピンとこなかったので、とりあえず表示させないようにだけしておくか。
			//おそらく、リリースになると全部Openのコンテンツはないはずなので・・、第一要件を優先するわ
			if(reqLvUp == null)
			{
				// Only the button is hidden; texts, effects and labels from the previous call stay
				// on screen.
				ReloadDetailNothing();
				return;
			}

			/*********************************************
			 ***（ここからリソースどれくらいいる会のやつ）***
			 *********************************************/
			//インドコアの問いかけ
			txtRequireText.Text = reqLvUp.require_text;

			//効果一覧を出す(すでに設定してあるものは消しておく）
			foreach (Transform t in trsCurrentRewardRoot) {
				Destroy(t.gameObject);
			}
			// Effects come from the resolved level, so after a fallback they match the displayed
			// entry, not the requested one.
			var effData = ItemView.GetEffects(fac, level);
			if(effData != null)
			{
				foreach(var eff in effData)
				{
					ItemDescView.Create(GetUpgradeText(eff), trsCurrentRewardRoot, false);
				}
			}

			//モードチェンジ。表示を次のレベルなのか、いまのレベルなのかで出し方を変える。
			ItemView.LevelType labelType = ItemView.GetLevelType(fac.level, reqLvUp.level);
			// The label type compares the facility level with the entry's level. Next shows the
			// next-level root; every other type shows the now-level root, whose text stays empty
			// for types other than Current and Opened.
			trsNextLevelRoot.gameObject.SetActive(labelType == ItemView.LevelType.Next);
			trsNowLevelRoot.gameObject.SetActive(labelType != ItemView.LevelType.Next);
			if(labelType == ItemView.LevelType.Next)
			{
				txtNextLevelNum.text = level.ToString();
				txtNextLevelText.text = TALVORA.Text.Manager.GetText("facility_ug_item_next_level");
			}
			else
			{
				txtNowLevelNum.text = level.ToString();
				string txt = string.Empty;
				switch(labelType)
				{
					case ItemView.LevelType.Current:
						txt = TALVORA.Text.Manager.GetText("facility_ug_item_current_level");
						break;
					case ItemView.LevelType.Opened:
						txt = TALVORA.Text.Manager.GetText("facility_ug_item_opened");
						break;
				}
				txtNowLevelText.text = txt;
			}

			// At max facility level the type is forced to Opened, which hides the button below.
			ItemView.LevelType buttonDisplayType = ItemView.GetLevelType(fac.level, level);
			if(fac.level == fac.lv_max)
				buttonDisplayType = ItemView.LevelType.Opened;

			/***************
			 * リソースの取得
			 **************/
			string icon = null;
			int have_res = 0;
			PlayerInfo.ResourceType type = PlayerInfo.ResourceType.CP;
			ButtonResource.TextColor color = ButtonResource.TextColor.CP;

			// require_type 1 is CP, 2 is gold and 3 is magnetite. Any other value keeps a null
			// icon, 0 held, and the CP type and color.
			switch (reqLvUp.require_type) {
				case 2:
					icon = "item_ic_gold";
					have_res = PlayerInfo.Model.User.mc;
					type = PlayerInfo.ResourceType.Gold;
					color = ButtonResource.TextColor.Gold;
					break;
				case 3:
					icon = "item_ic_magnetite";
					have_res = PlayerInfo.Model.User.mg;
					type = PlayerInfo.ResourceType.Mag;
					color = ButtonResource.TextColor.Mag;
					break;
				case 1:
					icon = "item_ic_cp";
					have_res = PlayerInfo.Model.User.cp;
					type = PlayerInfo.ResourceType.CP;
					color = ButtonResource.TextColor.CP;
					break;
			}

			// The resource view is replaced on every refresh and only recreated for levels above
			// 1.
			if(resourceView != null) Destroy(resourceView.gameObject);
			//最低レベル以外はリソース表記を追加
			if (level > 1) {
				resourceView = PlayerInfo.ResourceView.CreateSingle(type, transform, TALVORA.uGUI.Layer.Overlay);
			}

			/****************************
			 *	アップグレードボタンの挙動設定を作る
			 *****************************/
			bool buttonEnable = false;
			if(buttonDisplayType == ItemView.LevelType.Next)
			{
				btnUpgradeCanvasGroup.gameObject.SetActive(true);
				btnUpgradeCanvasGroup.alpha = 1f;

				// E.g. require_num 500 with 499 held disables the button even if can_upgrade is
				// true.
				bool hasRes = have_res >= reqLvUp.require_num;
				buttonEnable = hasRes && reqLvUp.can_upgrade;
			}
			else if(buttonDisplayType == ItemView.LevelType.NotOpen)
			{
				btnUpgradeCanvasGroup.gameObject.SetActive(true);
				btnUpgradeCanvasGroup.alpha = 1f;
				buttonEnable = false;
			}
			else
			{
				// Current, Opened and any other type hide the button entirely.
				buttonEnable = false;
				btnUpgradeCanvasGroup.alpha = 0f;
				btnUpgradeCanvasGroup.gameObject.SetActive(false);
			}


			/********************
			 *	買うボタンの更新
			 *******************/
			if(btnUpgrade != null)
			{
				// Rebuilding the button lets its closures capture the fac passed to this call.
				Destroy(btnUpgrade.gameObject);
				btnUpgrade = null;
			}

			// The second action shows the failure fly text.
			btnUpgrade = ButtonResource.Create(
							TALVORA.Text.Manager.GetText("facility_ug_decide_button"),
							TALVORA.Text.Manager.GetText("game_icon_num", new object[] { icon, reqLvUp.require_num }),
							color,
							() => {
								if(onClickUpgrade != null) onClickUpgrade(fac);
							},
							() => {
								Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("facility_ug_failure"));
							},
							trsUpgrade,
							null,
							ButtonResource.Size.Small,
		                    Peltevex.Common.SE.Cue.DecideNormal
						);
			// Grayscale marks the button as unavailable whenever buttonEnable is false.
			btnUpgrade.SetGrayScale(!buttonEnable);
			
			//座標とかアニメを選択状態に
			foreach(var item in itemViewArray)
			{
				// Selection follows the resolved level, so after a fallback a different item than
				// the one clicked may light up.
				bool isSelected = item.ItemLevel == level;
				item.PlaySelectAnim(isSelected);
			}

			// Entry triggers replay on every refresh. animUpgrade is re-enabled because
			// UpgradeEnableTouchScreenFinish turns it off.
			anim.SetTrigger("entry");
			animDesc.SetTrigger("entry");
			animUpgrade.enabled = true;
		}

		void ReloadDetailNothing()
		{
			// The button object stays active and only becomes invisible; an existing button is
			// also grayed out.
			btnUpgradeCanvasGroup.alpha = 0f;
			if(btnUpgrade != null)
				btnUpgrade.SetGrayScale(true);
		}

		void UpgradeEnableTouchScreen(Action onFinish)
		{
			// The animation event and the touch-wall tap both call Finish, which clears both
			// hooks. So whichever comes first runs onFinish, and the other never fires.
			animUpgradeEvent.onEvent = (int id) => {
										UpgradeEnableTouchScreenFinish();
										if(onFinish != null)
											onFinish();
									};
			btnTouchWall.gameObject.SetActive(true);
			btnTouchWall.onClick.RemoveAllListeners();
			btnTouchWall.onClick.AddListener(() => {
										UpgradeEnableTouchScreenFinish();
										if(onFinish != null)
											onFinish();
									});
		}

		void UpgradeEnableTouchScreenFinish()
		{
			btnTouchWall.gameObject.SetActive(false);
			btnTouchWall.onClick.RemoveAllListeners();
			animUpgradeEvent.onEvent = null;
			// Disabled here and turned back on by ReloadDetail.
			animUpgrade.enabled = false;
		}
	}
}
