/*
 * Carries the confirmed fusion into the fusion scene: values a and b, both unique ids, the result
 * devil id and the fusion manager.
 */
using System;
using UnityEngine;
using Peltevex.Game.Fusion;

namespace Peltevex.Scenes.Fusion.Double.DoFusion
{
	public class Argument
	{
		public int a;
		public int b;
		public long uniqA;
		public long uniqB;
		public int resultDevilId;
		public Peltevex.Game.Fusion.Manager fusionMng;

		public Argument(int _a, int _b, long _uniqA, long _uniqB, int _resultDevilId, Peltevex.Game.Fusion.Manager fmng) {
			a			= _a;
			b			= _b;
			uniqA		= _uniqA;
			uniqB		= _uniqB;
			resultDevilId	= _resultDevilId;
			fusionMng	= fmng;
		}
	}
}
