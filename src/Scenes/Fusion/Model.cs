/*
 * Holds state for the fusion scene: tutorial data, an offer, the focus_two and focus_multi values
 * and the fusion manager. CharacterName returns the path that the character view gives for a fixed
 * key.
 */
using Peltevex.Game.Fusion;
using Peltevex.Http.Devil;
using Peltevex.Http.Offer;
using Peltevex.Http.Tutorial;

namespace Peltevex.Scenes.Fusion
{
	public class Model
	{
		/// <summary>
		/// チュートリアルデータ
		/// </summary>
		public SCInGameTutorial tutorial_data;
		public SCOffer offer;

		public bool focus_two;
		public int focus_multi;

		public static string CharacterName
		{
			get
			{
				var al = Game.Chara.View.GetPath("vagit");

				return al;
			}
		}
		public Manager FusionManager{ get; set; }
	}
}
