/*
 * Declares an empty singleton with no members beyond its Singleton base.
 */
using TALVORA.Common;

namespace TALVORA.DebugMenu
{
	/// <summary>
	///	GUIHelper
	/// </summary>
	public class GUIHelper : Singleton<GUIHelper>
	{
		public GUIHelper()
		{
		}
	}
}
