/*
 * Builds a grid of stock devils that can replace one slot of a double fusion. It marks the current
 * pick and party members, and flags icons that cannot be chosen with a message shown on tap. Setup
 * sorts the devils, lays them out in rows of eight and routes clicks and long presses to the
 * public callbacks. SelectableCheckItems prepares the messages and checks every icon; UpdateDevil
 * re-checks one icon after its new and lock flags change. End and Restart hide and reshow the
 * canvas while keeping the scroll position.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Peltevex.Utility.MVC;
using Peltevex.Http.Devil;
using Peltevex.Http.Item;
using Peltevex.Http.Party;
using Peltevex.Game.Devil;
using Peltevex.Http;
using Peltevex.Scenes.DevilList;
using IconType = Peltevex.Game.Devil.IconSBtnView.ViewType;

namespace Peltevex.Scenes.Fusion.Double.ChangeDevil
{
	public class View : Peltevex.Utility.MVC.View
	{
		public Action<long> onResultSelect;
		public Action<SCDevil> onLongPressItem;

		[SerializeField] Animator               anim;
		[SerializeField] Transform              content;

		/// <summary>
		/// Scroll position saved by End and restored by Restart.
		/// </summary>
		Vector2 content_pos = Vector2.zero;

		public static View Create(int id, long opsiteUniq, long selected, Game.Fusion.Manager fmng)
		{
			// Created in the "fusion_double_change_devil" group, which the scene clears on
			// destroy.
			View look = Sys.UI.Manager.Create<View>("Prefabs/Fusion/Double/FromResult/change_devil_ui",  null, "fusion_double_change_devil");
			look.Setup(id, opsiteUniq, selected, fmng);

			return look;
		}

		public void End()
		{
			GetComponent<Canvas>().enabled = false;
			content_pos = content.GetComponent<RectTransform>().anchoredPosition;
		}

		public void Restart()
		{
			GetComponent<Canvas>().enabled = true;
			content.GetComponent<RectTransform>().anchoredPosition = content_pos;

			var icons = GetDevilIcons();
			foreach (var icon in icons)
				icon.Restart();

			SelectableCheckItems(icons);
		}

		Game.Fusion.Manager fusionMng;
		//descriptions
		void Setup(int id, long opsiteUniq, long selected, Game.Fusion.Manager fmng)
		{
			fusionMng = fmng;

			//使用可能リストを作成
			var devils = fusionMng.SelectionPrioritySort(
															fusionMng.GetStockDevil(id, opsiteUniq)
															);

			// Ceiling division by eight. Example: 17 devils give (17+7)/8 = 3 rows, and 0 devils
			// give no rows.
			int rowMax = (devils.Length + 8 - 1) / 8;
			for (int i = 0; i < rowMax; ++i)
			{
				int charaNum = 8;
				// Row i shows the sorted devils starting at index i * 8.
				var lv = Game.DevilList.LineView.Create(devils, i * charaNum, null, null, IconType.Grade, content);
				lv.onClick = OnChangeDevil;
				lv.onLongPress = OnLongPressItem;

				var dicon = lv.GetComponentsInChildren<Game.Devil.IconSBtnView>();
				foreach (var icon in dicon)
				{
					long uk = icon.Devil.uniq;
					if (uk == selected)
						icon.SetSelected(true);

					if (fmng.isInParty(uk))
						icon.SetParty(true, false);
				}
			}

			var items = GetDevilIcons();
			SelectableCheckItems(items);

			anim.SetTrigger("entry");
		}

		IconSBtnView[] GetDevilIcons()
		{
			return content.GetComponentsInChildren<IconSBtnView>();
		}

		/// <summary>
		/// A null devil, or one whose uniq is not in the grid, changes nothing.
		/// </summary>
		public void UpdateDevil(SCDevil devil)
		{
			if (devil == null) return;

			Game.Devil.IconSBtnView icon = null;
			var icons = GetDevilIcons();

			icon = System.Array.Find(icons, (Game.Devil.IconSBtnView t) =>
								{
									return t.Devil.uniq == devil.uniq;
								});

			if (icon != null)
			{
				icon.SetNew(devil.is_new);
				icon.DispLock(devil.is_lck);

				SelectableCheckIcon(icon);
			}
		}

		System.Action<SCDevil> invalid_helper = null;
		System.Action<SCDevil> invalid_dungeon = null;
		System.Action<SCDevil> invalid_defence = null;
		System.Action<SCDevil> invalid_lock = null;
		/// <summary>
		/// Null items falls back to every icon under content. SelectableCheckIcon reads the four
		/// message fields, so this must run once, as Setup does, before UpdateDevil checks a single
		/// icon.
		/// </summary>
		void SelectableCheckItems(Game.Devil.IconSBtnView[] items)
		{
			if (items == null)
				items = GetDevilIcons();

			invalid_helper = 
				(SCDevil dv) =>
				{
					Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("fusion_because_helper"));
				};
			invalid_dungeon = 
				(SCDevil dv) =>
				{
					Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("fusion_because_dungeon"));
				};
			invalid_defence = 
				(SCDevil dv) =>
				{
					Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("fusion_because_defence"));
				};
			invalid_lock = 
				(SCDevil dv) =>
				{
					Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("fusion_because_lock"));
				};

			foreach (var icon in items)
				SelectableCheckIcon(icon);
		}

		void SelectableCheckIcon(IconSBtnView icon)
		{
			// Only the first matching reason, in the order gate dungeon, defence, helper, lock,
			// sets the mark and the tap message. Example: a devil that is on defence and also
			// locked shows the defence message.
			if (fusionMng.isGateDungeon(icon.Devil.uniq))
			{
				icon.SetDungeon();
				icon.onInvalid = invalid_dungeon;
			}
			else if (fusionMng.isDefence(icon.Devil.uniq))
			{
				icon.SetDefence();
				icon.onInvalid = invalid_defence;
			}
			else if (fusionMng.isHelper(icon.Devil.uniq))
			{
				icon.SetHelper();
				icon.onInvalid = invalid_helper;
			}
			else if (fusionMng.isLock(icon.Devil.uniq))
			{
				icon.onInvalid = invalid_lock;
			}

			//アーク・バトラーは基礎値モード
			if (fusionMng.isArcheBasic(icon.Devil.uniq))
				icon.EnableValueIcon();

			// The lock icon is redrawn only when the shown lock state differs from the devil's
			// flag.
			if (icon.Devil.is_lck != icon.IsViewLocked)
				icon.DispLock(icon.Devil.is_lck);

			long uniq = icon.Devil.uniq;
			// Validity checks all four conditions, so any one of them makes the icon unselectable.
			var judge = !fusionMng.isLock(uniq) &&
						!fusionMng.isHelper(uniq) &&
						!fusionMng.isGateDungeon(uniq) &&
						!fusionMng.isDefence(uniq);
			icon.SetValid(judge);
		}

		void OnChangeDevil(SCDevil devil)
		{
			// With no subscriber, as after StopControl, the tap is ignored.
			if (onResultSelect != null)
			{
				onResultSelect(devil.uniq);
			}
		}


		void OnLongPressItem(SCDevil devil)
		{
			if (onLongPressItem != null)
			{
				onLongPressItem(devil);
			}
		}
	}
}
