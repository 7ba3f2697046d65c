/*
 * Carries tutorial data back to the previous scene through OnBackScene.
 */
using UnityEngine;
using Peltevex.Http.Tutorial;

namespace Peltevex.Scenes.SpecialDungeonQuest
{
	public class Result
	{
		public SCInGameTutorial tutorial_data;
	}
}
