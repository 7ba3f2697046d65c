/*
 * Bundles the data for building the map panel: quick-transition and gate dungeon data, the dungeon
 * list, the parent transform, tutorial data, PVP and park end timestamps, an offer and several
 * mode flags. Only the first four parameters are required. The constructor copies each parameter
 * into its matching field unchanged; the defaults are zero timestamps, null tutorial and offer
 * data, is_pvp_beta true and the other flags false.
 */
using UnityEngine;

namespace Peltevex.Scenes.Map.Panel {
	public class Argument {
		public Http.Map.SCQuick quick;
		public Http.Map.SCGateDungeon gd;
		public Http.Map.SCDungeon[] dungeons;
		public Transform root;
		public bool is_story;
		public bool is_igt;
		public Http.Tutorial.SCInGameTutorial igt;
		public Http.Tutorial.SCInGameTutorial igt_dng;
		public long pvp_end_ts;
		public long pvp_season_end_ts;
		public long park_end_ts;
		public bool is_pvp_beta;
		public Http.Offer.SCOffer offer;
		public bool is_secret_quest;

		public Argument(
			Http.Map.SCQuick quick,
			Http.Map.SCGateDungeon gd,
			Http.Map.SCDungeon[] dungeons,
			Transform root,
			Http.Tutorial.SCInGameTutorial igt = null,
			Http.Tutorial.SCInGameTutorial igt_dng = null,
			long pvp_end_ts = 0,
			long pvp_season_end_ts = 0,
			long park_end_ts = 0,
			bool is_pvp_beta = true,
			bool is_story = false,
			bool is_igt = false,
			Http.Offer.SCOffer offer = null,
			bool is_secret_quest = false) {
			this.quick = quick;
			this.gd = gd;
			this.dungeons = dungeons;
			this.root = root;
			this.igt = igt;
			this.igt_dng = igt_dng;
			this.pvp_end_ts = pvp_end_ts;
			this.pvp_season_end_ts = pvp_season_end_ts;
			this.park_end_ts = park_end_ts;
			this.is_pvp_beta = is_pvp_beta;
			this.is_story = is_story;
			this.is_igt = is_igt;
			this.offer = offer;
			this.is_secret_quest = is_secret_quest;
		}
	}
}
