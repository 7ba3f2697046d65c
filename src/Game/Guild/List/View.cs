/*
 * Shows a list of guilds in a reusable scroll in one of two modes. Join mode shows a cancel-all
 * button; Search mode shows a search field and reload and filter buttons. UpdateList rebinds the
 * scroll to a new array and sets the empty message. The public actions pass row clicks and button
 * presses to the owner, and the focus setters tag the first item or the reload button for the
 * tutorial.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;
using TALVORA.uGUI;
using TALVORA.Touch;
using Peltevex.Sys.UI;
using Manager = Peltevex.Sys.UI.Manager;
using Peltevex.Common;
using Peltevex.Utility.MVC;
using Peltevex.Http.Guild;
using Peltevex.Game.Tutorial;

namespace Peltevex.Game.Guild.List {
public class View : MonoBehaviour {
	public Action<SCGuildData> onClick;
	public Action onCancelAll;
	public Action onReload;
	public Action onFilter;
	[SerializeField] ReuseScroll rscr;
	[SerializeField] Animator anim;
	[SerializeField] Text txtEmpty;
	[SerializeField] GameObject goCencel;
	[SerializeField] Button btnCancel;
	[SerializeField] GameObject goSearch;
	[SerializeField] InputField inpSearch;
	[SerializeField] Button btnReload;
	[SerializeField] Button btnFilter;
	Model.Type type;
	SCGuildData[] guilds;

	public string SearchText {
		get { return inpSearch.text; }
	}

	public int StyleFocus {
		set {
			if (guilds == null || guilds.Length <= 0) {
				return;
			}
			// Only the scroll's first item is tagged; the check above skips empty lists.
			var item = rscr.ItemList[0].GetComponent<ItemView>();
			item.StyleFocus = value;
		}
	}

	public int EntryFocus {
		set {
			if (guilds == null || guilds.Length <= 0) {
				return;
			}
			var item = rscr.ItemList[0].GetComponent<ItemView>();
			item.EntryFocus = value;
		}
	}

	public int ReloadFocus {
		set {
			btnReload.tag = Tutorial.Utility.GetNodeTag(value);
		}
	}

	public static View Create(SCGuildData[] guilds, Model.Type type, string group) {
		var view = Manager.Create<View>("Prefabs/Guild/List/guild_list_ui", null, group);
		view.Setup(guilds, type);
		return view;
	}

	public void UpdateList(SCGuildData[] guilds) {
		this.guilds = guilds;
		// The callbacks capture this call's array, so a new array needs a new UpdateList call.
		// Indexes outside the array are ignored.
		rscr.onStartItem = (_idx, _go) => {
			if (_idx < 0 || _idx >= guilds.Length) {
				return;
			}
			var item = _go.GetComponent<ItemView>();
			item.Setup(guilds[_idx], type);
			item.onClick = _guild => {
				if (onClick != null) {
					onClick(_guild);
				}
			};
		};
		rscr.onUpdateItem = (_idx, _go) => {
			if (_idx < 0 || _idx >= guilds.Length) {
				return;
			}
			var item = _go.GetComponent<ItemView>();
			item.Refresh(guilds[_idx]);
		};
		rscr.Clear();
		// A null array is set up as an empty list and handled by the check below.
		rscr.Setup(guilds == null ? 0 : guilds.Length);
		if (guilds == null || guilds.Length <= 0) {
			txtEmpty.gameObject.SetActive(true);
			if (type == Model.Type.Join) {
				txtEmpty.text = TALVORA.Text.Manager.GetText("guild_join_empty_msg");
			}
			else if (type == Model.Type.Search) {
				txtEmpty.text = TALVORA.Text.Manager.GetText("guild_search_empty_msg");
			}
		}
		else {
			txtEmpty.gameObject.SetActive(false);
		}
		// An empty Join list loses its cancel listener and stays disabled, since only Setup adds
		// one.
		if (type == Model.Type.Join) {
			if (guilds == null || guilds.Length <= 0) {
				btnCancel.onClick.RemoveAllListeners();
				btnCancel.interactable = false;
			}
		}
	}

	/// <summary>
	/// type must be stored before UpdateList, which picks the empty message and the row kind from
	/// it.
	/// </summary>
	void Setup(SCGuildData[] guilds, Model.Type type) {
		this.type = type;
		if (type == Model.Type.Join) {
			goCencel.SetActive(true);
			goSearch.SetActive(false);
			btnCancel.onClick.AddListener(() => {
				if (onCancelAll != null) {
					onCancelAll();
				}
			});
		}
		else if (type == Model.Type.Search) {
			goCencel.SetActive(false);
			goSearch.SetActive(true);
			// Returning char 0 drops the typed character. That happens when the character fails
			// Static.CheckSurrogate, or for any character once the existing text is longer than 32
			// characters.
			inpSearch.onValidateInput = (text, charIndex, addedChar) => {
				if (!Static.CheckSurrogate(addedChar)) {
					return (char)0;
				}
				if (text.Length > 32) {
					return (char)0;
				}
				return addedChar;
			};
			btnReload.onClick.AddListener(() => {
				if (onReload != null) {
					onReload();
				}
			});
			btnFilter.onClick.AddListener(() => {
				if (onFilter != null) {
					onFilter();
				}
			});
		}
		UpdateList(guilds);
		anim.SetTrigger("entry");
	}
}
}
