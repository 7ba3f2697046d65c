/*
 * Lists the multi fusion candidates for one ingredient slot in rows of LineView.NUM and marks the
 * devil being replaced as selected. Each icon is flagged valid or invalid. Invalid icons get an
 * onInvalid handler that shows a floating text with the reason, and taps report the devil's uniq
 * through onResultSelect. End and Restart hide and show the canvas and keep the scroll position.
 * UpdateDevil re-checks one icon after its devil has changed elsewhere.
 */
using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;
using Peltevex.Http.Devil;
using Peltevex.Game.Fusion;
using Peltevex.Utility;

using CanvasInfo = TALVORA.uGUI.Layer;

namespace Peltevex.Scenes.Fusion.Multi.ChangeDevil
{
	public class View : Peltevex.Utility.MVC.View
	{
		[SerializeField]
		Animator anim;
		[SerializeField]
		Transform content;
		/// <summary>
		/// These reason handlers are rebuilt by SelectableCheckItems and assigned to icons by
		/// SelectableCheckIcon.
		/// </summary>
		System.Action<SCDevil> invalid_helper;
		System.Action<SCDevil> invalid_dungeon;
		System.Action<SCDevil> invalid_basic_only;
		System.Action<SCDevil> invalid_defence;
		System.Action<SCDevil> invalid_lock;
		public System.Action<long> onResultSelect;
		public System.Action<SCDevil> onLongPressItem;
		Peltevex.Game.Fusion.Manager fusionMng;
		public static View Create(int recipeId, long uniq, Peltevex.Game.Fusion.Manager fmng)
		{
			View ui = Peltevex.Sys.UI.Manager.Create<View>("Prefabs/Fusion/Multi/change_devil_ui", null, "fusion_multi_change_devil");
			ui.Setup(recipeId, uniq, fmng);
			return ui;
		}

		public void End()
		{
			GetComponent<Canvas>().enabled = false;
			// Saves the scroll content position so that Restart can put the list back where it
			// was.
			content_pos = content.GetComponent<RectTransform>().anchoredPosition;
		}

		public void Restart()
		{
			GetComponent<Canvas>().enabled = true;
			content.GetComponent<RectTransform>().anchoredPosition = content_pos;
			var icons = GetDevilIcons();
			foreach(var i in icons)
			{
				i.Restart();
			}
			// Validity is checked again on restart because the states the manager checks can
			// change while the view is hidden.
			SelectableCheckItems(icons);
		}

		private Vector2 content_pos = Vector2.zero;

		void Setup(int recipeId, long from, Peltevex.Game.Fusion.Manager fmng)
		{
			fusionMng = fmng;
			// Looks up the replaced devil by its uniq and asks the manager for multi candidates
			// with that devil's id.
			SCDevil[] devils = fusionMng.FindDevilsFromIdForMulti(fusionMng.GetStockDevilUniq(from).id);
			var type = Peltevex.Game.Devil.IconSBtnView.ViewType.Grade;
			// Ceiling division gives the row count: 17 devils with NUM 8 give (17 + 7) / 8 = 3
			// rows, and the last row holds one devil.
			var num = (devils.Length + LineView.NUM - 1) / LineView.NUM;
			for (var j = 0; j < num; j++)
			{
				var idx = j * LineView.NUM;
				var line = Peltevex.Game.DevilList.LineView.Create(devils, idx, null, null, type, content);
				line.onClick = OnChangeDevil;
				line.onLongPress = OnLongPressItem;
				foreach (var icon in line.GetComponentsInChildren<Peltevex.Game.Devil.IconSBtnView>())
				{
					// Marks the devil being replaced so it stands out among the candidates.
					if (icon.Devil.uniq == from)
					{
						icon.SetSelected(true);
					}
				}
			}
			Peltevex.Game.Devil.IconSBtnView[] devils_icon = GetDevilIcons();

			SelectableCheckItems(devils_icon);
			anim.SetTrigger("entry");
		}

		Game.Devil.IconSBtnView[] GetDevilIcons()
		{
			return content.GetComponentsInChildren<Peltevex.Game.Devil.IconSBtnView>();
		}

		public void UpdateDevil(SCDevil devil)
		{
			if (devil == null)
			{
				return;
			}
			Game.Devil.IconSBtnView updateIcon = null;
			var icons = GetDevilIcons();
			// Only the icon with the same uniq is refreshed; if no such icon is listed, nothing
			// changes.
			updateIcon = System.Array.Find(icons, t => t.Devil.uniq == devil.uniq);
			if (updateIcon != null)
			{
				updateIcon.SetNew(devil.is_new);
				updateIcon.DispLock(devil.is_lck);
				SelectableCheckIcon(updateIcon);
			}
		}

		private void SelectableCheckItems(Peltevex.Game.Devil.IconSBtnView[] items)
		{
			// A null array stands for every icon currently under content.
			if (items == null) {
				items = GetDevilIcons();
			}
			invalid_helper = (SCDevil dv) =>
			{
				Peltevex.Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("fusion_because_helper"));
			};
			invalid_dungeon = (SCDevil dv) =>
			{
				Peltevex.Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("fusion_because_dungeon"));
			};
			invalid_basic_only = (SCDevil dv) =>
			{
				Peltevex.Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("fusion_because_basic_only"));
			};
			invalid_defence = (SCDevil dv) =>
			{
				Peltevex.Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("fusion_because_defence"));
			};
			invalid_lock = (SCDevil dv) =>
			{
				Peltevex.Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("fusion_because_lock"));
			};
			foreach (var item in items) {
				SelectableCheckIcon(item);
			}
		
		}

		private void SelectableCheckIcon(Peltevex.Game.Devil.IconSBtnView vw) {
			// The first matching reason sets onInvalid, in this order: basic, dungeon, defence,
			// helper, lock. For example, a locked helper gets the helper message.
			if (!fusionMng.isArcheBasic(vw.Devil.uniq))
			{
				vw.onInvalid = invalid_basic_only;
			}
			else if (fusionMng.isGateDungeon(vw.Devil.uniq))
			{
				vw.SetDungeon();
				vw.onInvalid = invalid_dungeon;
			}
			else if (fusionMng.isDefence(vw.Devil.uniq))
			{
				vw.SetDefence();
				vw.onInvalid = invalid_defence;
			}
			else if (fusionMng.isHelper(vw.Devil.uniq))
			{
				vw.SetHelper();
				vw.onInvalid = invalid_helper;
			}
			else if (fusionMng.isLock(vw.Devil.uniq))
			{
				vw.onInvalid = invalid_lock;
			}
			// The lock display is refreshed only when the devil's lock flag differs from what the
			// icon shows, and the refresh uses the manager's lock state.
			if (vw.Devil.is_lck != vw.IsViewLocked)
			{
				vw.DispLock(fusionMng.isLock(vw.Devil.uniq));
			}
			var uniq = vw.Devil.uniq;
			// An icon is valid only when all five checks pass. An icon that passes keeps whatever
			// onInvalid it already had.
			bool flag = fusionMng.isArcheBasic(uniq) &&
			            !fusionMng.isLock(uniq) &&
			            !fusionMng.isHelper(uniq) &&
			            !fusionMng.isGateDungeon(uniq) &&
			            !fusionMng.isDefence(uniq);
			vw.SetValid(flag);
		}

		#region eventhandler
		private void OnChangeDevil(SCDevil devil)
		{
			// The null checks let taps do nothing while StopControl has detached the callbacks.
			if (onResultSelect != null)
			{
				onResultSelect(devil.uniq);
			}
		}

		private void OnLongPressItem(SCDevil devil)
		{
			if (onLongPressItem != null)
			{
				onLongPressItem(devil);
			}
		}
		#endregion
	}
}
