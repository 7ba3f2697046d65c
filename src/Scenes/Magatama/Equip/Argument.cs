/*
 * Holds what the magatama equip scene is opened with: a unique id, an optional response, a
 * tutorial flag and a notification list set after construction.
 */
using UnityEngine;

using Peltevex.Common;

using Peltevex.Http.Magatama;

namespace Peltevex.Scenes.Magatama.Equip
{
	public class Argument
	{
		public long uniq;
		public MagatamaResponse resp;
		public bool tutorialEquip;
		public Peltevex.Http.Notification.SCNotification[] notification_list;

		public Argument( long uniq, MagatamaResponse resp = null, bool tutorialEquip = false )
		{
			this.uniq = uniq;
			this.resp = resp;
			this.tutorialEquip = tutorialEquip;
		}
	}
}
