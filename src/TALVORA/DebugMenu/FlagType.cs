/*
 * Debug menu flag indices; Num is 4, the count of the entries before it.
 */
using UnityEngine;

namespace TALVORA.DebugMenu
{
	public enum FlagType
	{
		  Dummy = 0
		, DisableLogAutoDisp
		, DisableLogFile
		, PerformanceMeter
		, Num
	}
}
