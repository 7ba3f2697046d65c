/*
 * Drives the guild search screen. On start it shows the guild background, main menu and chat. It
 * builds the list view, back button and info view once, and can play tutorial 912. StartControl
 * wires the back, list click, filter and reload handlers. Each handler calls StopControl before it
 * opens a dialog or sends a request, and calls StartControl again from its callback, so input
 * comes back through that chain. The filter masks and the available flag are kept between searches
 * and sent with every re-request, together with the view's search text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using TALVORA.uGUI;
using Peltevex.Sys.UI;
using Peltevex.Sys.Scene;
using Peltevex.Game.Tutorial;
using Peltevex.Http.Guild;
using IgtUtility = Peltevex.Game.Tutorial.Utility;

namespace Peltevex.Scenes.Guild.Search
{
	public class Control : MonoBehaviour
	{
		private Scene scene_;

		private Model model_;

		private Peltevex.Game.Guild.List.View view = null;

		private Peltevex.Common.UI.ButtonBack btnBack;

		private bool filterAvailable = false;

		/// <summary>
		/// Default is 1|2|4 = 7, so all three style bits are on. FilterView maps bit i to style
		/// toggle i.
		/// </summary>
		private int filterStyle = 1 << 0 | 1 << 1 | 1 << 2;		// 各ビットを有効フラグとし、0で無効とする

		/// <summary>
		/// Default is 1|2 = 3, so both entry bits are on.
		/// </summary>
		private int filterEntry = 1 << 0 | 1 << 1;		// 各ビットを有効フラグとし、0で無効とする

		public void OnInit()
		{

		}

		public void OnStart()
		{
			Peltevex.Game.Guild.BG.Show(true);
			Peltevex.Game.MainMenu.Control.Open(Peltevex.Game.MainMenu.Scene.Guild, null);
			Peltevex.Game.Chat.Control.Create(Peltevex.Game.Chat.Scene.Normal);

			// The view and its companions are created only on the first call; later calls reuse
			// them.
			if(view == null)
			{
				view = Peltevex.Game.Guild.List.View.Create(model_.guilds, Peltevex.Game.Guild.List.Model.Type.Search, "guild_search");
				btnBack = Peltevex.Common.UI.ButtonBack.Create(view.transform, null);

				var msg = TALVORA.Text.Manager.GetText("guild_search_info_msg");
				Peltevex.Common.UI.InfoView.Create(msg, "guild_search");

				// チュートリアル
				if(IgtUtility.IsPlay(model_.igt, 912))
				{
					// These focus values are given to the view only when tutorial 912 is about to
					// play.
					view.StyleFocus = 0;
					view.EntryFocus = 1;
					view.ReloadFocus = 2;

					// Input is stopped when the tutorial callback fires. It is restored only after
					// IgtUtility.End completes, whether the tutorial was skipped or not.
					IgtUtility.Play(model_.igt, 912, "001", (bool skip) =>
					{
						StopControl();
						IgtUtility.End(model_.igt, skip, () =>
						{
							StartControl();
						});
					}, layer: Layer.Overlay);
				}
			}
		}

		public void StartControl()
		{
			// 戻るボタン押下
			btnBack.onClick = () =>
            {
				scene_.OnBackScene();
			};
			// 一覧のクリック
			view.onClick = (Http.Guild.SCGuildData guild) =>
			{
				StopControl();
				// The model's IsOtherEntry goes to the join control. The ctrl reference is dropped
				// inside its own onClosed.
				var ctrl = new Peltevex.Game.Guild.Join.Control(guild, false, model_.IsOtherEntry);
				ctrl.onClosed = (bool _success) =>
				{
					if(_success)
					{
						// After a successful join, guild.entry picks the path. With 0 the scene
						// leaves through OnNextScene. With 1 the guild is removed from the model
						// by id and the list is redrawn before input returns.
						switch (guild.entry)
						{
							case 0:
								scene_.OnNextScene();
								break;
							case 1:
								model_.Remove(guild.id);
								view.UpdateList(model_.guilds);
                                StartControl();
								break;
							default:
								break;
						}
					}
					else
					{
						StartControl();
					}
					ctrl = null;
				};
			};

			// ソート(フィルター)呼び出し
			view.onFilter = () =>
			{
				StopControl();
				FilterView.Create(filterStyle, filterEntry, filterAvailable).onClosed = (bool _search, int _style, int _entry, bool _available) =>
				{
					// Only a confirmed dialog stores the new filter values and searches again.
					// Cancel keeps the previous values and just restores input.
					if(_search == true)
					{
						filterStyle = _style;
						filterEntry = _entry;
						filterAvailable = _available;
						var connect = new Connect();
						// 検索リストの再リクエスト
						connect.RequestGuildSearch
						(
							view.SearchText, filterStyle, filterEntry, filterAvailable,
							(GuildSearchResponse _res) =>
							{
								// A null response keeps the current list, and input is restored
								// either way.
								if(_res != null)
								{
									model_.guilds = _res.guild.data;
									view.UpdateList(model_.guilds);
								}

								StartControl();
							}
						);
					}
					else
					{
						StartControl();
					}
				};
			};

			// リロード呼び出し
			view.onReload = () =>
			{
				// Reload reuses the stored filter values and the current search text.
				StopControl();
				var connect = new Connect();
				// 検索リストの再リクエスト
				connect.RequestGuildSearch
				(
					view.SearchText, filterStyle, filterEntry, filterAvailable,
					(GuildSearchResponse _res) =>
					{
						if(_res != null)
						{
							model_.guilds = _res.guild.data;
							view.UpdateList(model_.guilds);
						}

						StartControl();
					}
				);
			};
		}

		/// <summary>
		/// This clears the back button and list click handlers; StartControl assigns all four
		/// handlers again.
		/// </summary>
		public void StopControl()
		{
			btnBack.onClick = null;
			view.onClick = null;
		}

		public void OnEnd()
		{

		}

		public void OnOverrideDestroy()
		{
			// The chat created in OnStart is closed here. The background is removed separately in
			// OnDestroy.
			Peltevex.Game.Chat.Control.Close();
		}

		#region Unityコールバック

		private void Awake()
		{
			// The background is created in Awake and removed in OnDestroy, so it lives exactly as
			// long as this component.
			Peltevex.Game.Guild.BG.Create();
		}

		private void OnDestroy()
		{
			Peltevex.Game.Guild.BG.Remove();
		}

		#endregion
	}
}
