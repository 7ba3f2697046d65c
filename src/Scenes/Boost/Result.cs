/*
 * Collects the notifications from successful item uses; it is handed back when the scene is left.
 */
using System.Collections.Generic;
using Peltevex.Http.Notification;

namespace Peltevex.Scenes.Boost
{
	public class Result
	{
		// 報酬通知
		public List<SCNotification> add_notification_list = new List<SCNotification>();
	}
}
