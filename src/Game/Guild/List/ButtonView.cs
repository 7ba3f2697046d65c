/*
 * Loads the action button for a guild list row and forwards its click through onClick.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Peltevex.Http.Guild;
using Peltevex.Sys.UI;
using Manager = Peltevex.Sys.UI.Manager;
using TALVORA.uGUI;

namespace Peltevex.Game.Guild.List {
public class ButtonView : MonoBehaviour {
	public Action onClick;
	[SerializeField] Button btn;

	public static ButtonView Create(Model.Type type, Transform root) {
		var path = "Prefabs/Guild/List/guild_list_btn_";
		// Join lists get the cancel prefab, and Search lists get the join prefab.
		if (type == Model.Type.Join) {
			path += "cancel";
		}
		else if (type == Model.Type.Search) {
			path += "join";
		}
		var view = Manager.Create<ButtonView>(path, root);
		view.Setup();
		return view;
	}

	void Setup() {
		btn.onClick.AddListener(() => {
			if (onClick != null) {
				onClick();
			}
		});
	}
}
}
