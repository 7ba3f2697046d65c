/*
 * Shows a guild's entry type as text under a given root and colours the text by that type.
 */
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Sys.UI;
using Manager = Peltevex.Sys.UI.Manager;
using TALVORA.uGUI;

namespace Peltevex.Game.Guild.List {
public class EntryBarView : MonoBehaviour {
	[SerializeField] Text txt;
	[SerializeField] Color clrFree = Color.white;
	[SerializeField] Color clrRequire = Color.white;

	public static EntryBarView Create(int entry, Transform root) {
		var view = Manager.Create<EntryBarView>("Prefabs/Guild/List/guild_list_entry_bar", root);
		view.Setup(entry);
		return view;
	}

	public void Setup(int entry) {
		txt.text = Utility.GetEntryString(entry);
		// An entry of 0 takes clrFree and 1 takes clrRequire; any other value keeps the current
		// colour.
		switch (entry) {
			case 0:
				txt.color = clrFree;
				break;
			case 1:
				txt.color = clrRequire;
				break;
		}
	}
}
}
