/*
 * OK/Cancel dialog that edits the guild search filter. Setup turns the incoming bit masks into
 * toggle states. On close, the toggles are packed back into masks and passed to onClosed, together
 * with which button was pressed and the available toggle. Bit i of each mask corresponds to the
 * toggle at index i.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using Peltevex.Sys.UI;
using Peltevex.Common.UI.Dialog;

namespace Peltevex.Scenes.Guild.Search
{
	public class FilterView : Peltevex.Common.UI.Dialog.View
	{
		/// <summary>
		/// Receives: whether OK (dialog value 1) was pressed, the style mask, the entry mask and
		/// the available toggle state.
		/// </summary>
		public Action<bool, int, int, bool> onClosed;

		[SerializeField]
		private Toggle[] tglStyle;

		[SerializeField]
		private Toggle[] tglEntry;	// 0:フリー 1:リクエスト制

		[SerializeField]
		private Toggle tglAvailable;


		private int Style
		{
			get
			{
				int style = 0;
				// Only the first three toggles count. For example, toggles 0 and 2 on give 1|4 =
				// 5.
				for(int i = 0; i < tglStyle.Length; ++i)
				{
					if(tglStyle[i].isOn == false)
					{
						continue;
					}
					switch (i)
					{
						case 0:
							style |= 1 << 0;
							break;
						case 1:
							style |= 1 << 1;
							break;
						case 2:
							style |= 1 << 2;
							break;
						default:
							break;
					}
				}
				return style;
			}
		}

		private int Entry
		{
			get
			{
				int entry = 0;
				// Only the first two toggles count. Toggle 1 alone gives 2.
				for(int i = 0; i < tglEntry.Length; ++i)
				{
					if(tglEntry[i].isOn == false)
					{
						continue;
					}
					switch (i)
					{
						case 0:
							entry |= 1 << 0;
							break;
						case 1:
							entry |= 1 << 1;
							break;
						default:
							break;
					}
				}
				return entry;
			}
		}

		public static FilterView Create(int style, int entry, bool available)
		{
			var view = Peltevex.Sys.UI.Manager.Create<FilterView>
			(
				"Prefabs/Guild/Search/guild_search_filter_dialog",
				null,
				"guild_search"
			);
			view.Setup(style, entry, available);
			return view;
		}

		private void Setup(int style, int entry, bool available)
		{
			base.Setup
			(
				null,
				null,
				(int _value) =>
				{
					// The masks are read at close time, so they reflect the toggles as the user
					// left them.
					onClosed?.Invoke((_value == 1) ? true : false, Style, Entry, tglAvailable.isOn);
				},
				Size.None,
				Peltevex.Common.UI.Dialog.Button.OkCancel
			);
			// メンバーの検索条件設定
			for(int i = 0; i < tglStyle.Length; ++i)
			{
				// This only switches toggles off for cleared bits; set bits leave the toggle in
				// its prefab state. For example, style 5 turns off toggle 1 only.
				if(((1 << i) & style) == 0)
				{
					tglStyle[i].isOn = false;
				}
			}
			// 新規登録者の検索条件設定
			for(int i = 0; i < tglEntry.Length; ++i)
			{
				if(((1 << i) & entry) == 0)
				{
					tglEntry[i].isOn = false;
				}
			}
			tglAvailable.isOn = available;
		}
	}
}
