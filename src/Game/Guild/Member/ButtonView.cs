/*
 * Loads one of four member-row action buttons by type and reports that type through onClick when
 * pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Peltevex.Http.Guild;
using Peltevex.Sys.UI;
using Manager = Peltevex.Sys.UI.Manager;
using TALVORA.uGUI;

namespace Peltevex.Game.Guild.Member {
public class ButtonView : MonoBehaviour {
	public enum Type {
		Accept,
		Reject,
		Leaderset,
		Remove,
	}
	public Action<Type> onClick;
	[SerializeField] Button btn;

	public static ButtonView Create(Transform root, Type type) {
		var path = "Prefabs/Guild/Member/guild_member_btn_";
		switch (type) {
			case Type.Accept:
				path += "accept";
				break;
			case Type.Reject:
				path += "reject";
				break;
			case Type.Leaderset:
				path += "leader_set";
				break;
			case Type.Remove:
				path += "remove";
				break;
			// Values outside the enum give null and load nothing.
			default:
				return null;
		}
		var view = Manager.Create<ButtonView>(path, root);
		view.Setup(type);
		return view;
	}

	void Setup(Type type) {
		// The type captured here is the one passed to onClick, so one handler can serve all
		// buttons.
		btn.onClick.AddListener(() => {
			if (onClick != null) {
				onClick(type);
			}
		});
	}
}
}
