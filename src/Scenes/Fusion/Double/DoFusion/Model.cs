/*
 * Devil-list model that also keeps the fusion manager for the fusion scene.
 */
using System;
using UnityEngine;
using Peltevex.Http.Devil;
using Peltevex.Game.Fusion;

namespace Peltevex.Scenes.Fusion.Double.DoFusion
{
	public class Model : Game.DevilList.Model
	{
		public Model() : base() {
		}
		public Manager FusionManager {get; set;}
	}
}
