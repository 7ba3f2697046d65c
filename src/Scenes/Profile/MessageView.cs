/*
 * Lists profile message rows. The first Setup with an array creates one MessageItemView per
 * message. Later array calls refresh the existing rows by type. Setup with a single message
 * refreshes just its row. A row edit is forwarded as onChangeMsg with that row's type.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Peltevex.Http.User;

namespace Peltevex.Scenes.Profile
{
	public class MessageView : MonoBehaviour
	{
		public Action<int, string> onChangeMsg;

		[SerializeField]
		Transform trsContentRoot;

		List<MessageItemView> msgViewList;
		public MessageView()
		{
		}

		public void Setup(SCMessage[] msgs)
		{
			gameObject.SetActive(true);

			// Rows are created only once. Later arrays refresh rows by type and never add rows.
			if (msgViewList == null)
			{
				msgViewList = new List<MessageItemView>();
				for (int i = 0, max = msgs.Length; i < max; i++)
				{
					var msg = msgs[i];
					var it = MessageItemView.Create(msg, trsContentRoot);
					it.onChange = (_msg) =>
					{
						// msg is declared inside the loop, so each row reports its own type.
						if (onChangeMsg != null)
							onChangeMsg(msg.type, _msg);
					};

					msgViewList.Add(it);
				}
			}
			else
			{
				for (int i = 0, max = msgViewList.Count; i < max; i++)
				{
					msgViewList[i].Refresh(msgs);
				}
			}
		}

		public void Setup(SCMessage msg)
		{
			if (msgViewList == null)
				return;
			if (msg == null)
				return;

			// The row is matched by type, and nothing happens when no row has that type.
			var view = msgViewList.Find(t => t.Msg.type == msg.type);
			if (view != null)
			{
				view.Refresh(msg);
			}
		}
	}
}
