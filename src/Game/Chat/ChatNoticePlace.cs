/*
 * Holds anchor transforms for the chat notice and picks one per scene. Battle, Talk and
 * GateDungeon have their own anchors, and every other scene uses trsNormal.
 */
using UnityEngine;
using Peltevex.Sys.UI;
using Peltevex.Sys.Chat;
using UnityEngine.UI;
using TALVORA.Touch;
using TALVORA.uGUI;

namespace Peltevex.Game.Chat
{
	public class ChatNoticePlace : MonoBehaviour
	{
		[SerializeField]
		private Transform trsNormal;
		[SerializeField]
		private Transform trsBattle;
		[SerializeField]
		private Transform trsTalk;
		[SerializeField]
		private Transform trsGateDungeon;
		[SerializeField]
		private Transform trsLogRoot;

		public static ChatNoticePlace Create()
		{
			// Created without a parent, in group "chat", on the Overlay layer.
			var manager = Sys.UI.Manager.Create<ChatNoticePlace>("Prefabs/Chat/chat_notice_ui", null, "chat", null, TALVORA.uGUI.Layer.Overlay);
			return manager;
		}

		public Transform GetTransform(Scene scene)
		{
			
			if (scene == Scene.Battle)
			{
				return this.trsBattle;
			}
			else if (scene == Scene.Talk)
			{
				return this.trsTalk;
			}
			else if (scene == Scene.GateDungeon)
			{
				return this.trsGateDungeon;
			}

			return this.trsNormal;
		}

		public Transform GetLogRoot()
		{
			return this.trsLogRoot;
		}
	}
}
