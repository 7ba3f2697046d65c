/*
 * Carries the event id into the event mission list scene.
 */
using UnityEngine;
using System;
using TALVORA;
using TALVORA.Common;
using Peltevex.Common;

namespace Peltevex.Scenes.EventMission.Mission
{
	public class Argument
	{
		public Int32 evt_id = 0;
		public Argument(Int32 evt_id)
		{
			this.evt_id = evt_id;
		}
	}
}
