/*
 * Bundles what the double-fusion confirmation scene needs: values a and b, the two source devils'
 * unique ids, the result devil and the fusion manager, all set in the constructor.
 */
using System;
using UnityEngine;
using Peltevex.Game.Fusion;

namespace Peltevex.Scenes.Fusion.Double.Confirm
{
	public class Argument
	{
		public int a;
		public int b;
		public long uniqA;
		public long uniqB;
		public int resultDevil;
		public Peltevex.Game.Fusion.Manager fusionMng;

		public Argument(int _a, int _b, long _uniqA, long _uniqB, int _resultDevil, Peltevex.Game.Fusion.Manager fmng) {
			a			= _a;
			b			= _b;
			uniqA		= _uniqA;
			uniqB		= _uniqB;
			resultDevil	= _resultDevil;
			fusionMng	= fmng;
		}
	}
}
