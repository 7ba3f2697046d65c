/*
 * Declares Verbose as the generic Verbose base closed over itself, adding no members.
 */
using UnityEngine;
using TALVORA.Common;
using Peltevex;

namespace TALVORA.Ab
{
	public class Verbose : Verbose<Verbose>
	{
	}
}
