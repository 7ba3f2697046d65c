// Stand-in for the SmartBeat crash-reporting SDK (SmartBeat.SmartBeat). Nothing is sent: the user id,
// extra data and breadcrumbs are kept (the last 100 breadcrumbs) so a run can be read back.
using System.Collections.Generic;

namespace SmartBeat
{
	public static class SmartBeat
	{
		public static string UserId { get; private set; }
		public static Dictionary<string, string> ExtraData { get; } = new Dictionary<string, string>();
		public static List<string> Breadcrumbs { get; } = new List<string>();

		public static void setUserId(string userId) { UserId = userId; }

		public static void addExtraData(string key, string value) { ExtraData[key] = value; }

		public static void leaveBreadcrumb(string breadcrumb)
		{
			Breadcrumbs.Add(breadcrumb);
			if (Breadcrumbs.Count > 100)
				Breadcrumbs.RemoveAt(0);
		}
	}
}
