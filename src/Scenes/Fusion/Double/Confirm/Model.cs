/*
 * Holds the fusion manager from the scene argument and a devil update from DevilSimple until
 * Control applies it.
 */
using System;
using UnityEngine;
using Peltevex.Http;
using Peltevex.Http.Devil;
using Peltevex.Game.Fusion;

namespace Peltevex.Scenes.Fusion.Double.Confirm
{
	public class Model
	{
		public Http.Devil.SCDevil updateDevil		= default(Http.Devil.SCDevil);
		public Manager FusionManager			{get; set;}

		public Model() {
		}


	}
}
