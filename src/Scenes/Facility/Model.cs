/*
 * Holds the facility scene's server data and tutorial flags, which the scene's request callbacks
 * fill and its control and asset loader read. When the facility list is set as a whole, or one
 * entry is replaced, an entry with id 10 passes its max_value_ts to Game.Push.UpdateCpFull. The
 * tutorial payload is kept only while none is held, and ClearTutorialData empties it again.
 * CueSheetName derives a voice cue-sheet name from the character at position 1.
 */
using System;

namespace Peltevex.Scenes.Facility {
	public class Model {

		public Http.Home.SCShortCut shortCut;
		public Scenes.Facility.Argument arg;

		public Http.Facility.SCFacility[] Facilities {
			get { return facilities; }
            set
            {
                facilities = value;
                // Only the entry with id 10 triggers the push update, and a list without one
                // leaves the push untouched.
                Http.Facility.SCFacility data = Array.Find(facilities, (Http.Facility.SCFacility t) => t.id == 10);
                if(data != null)
                {
                    Game.Push.UpdateCpFull(data.max_value_ts);
                }
            }
		}

		public Http.Facility.SCChara[] Charas { get; set; }

		public Http.Facility.SCWords Words { get; set; }

		public Http.Facility.SCReport report;

		public bool Is_lock_upgrade {
			get { return is_lock_upgrade; }
			set { is_lock_upgrade = value; }
		}

		public bool Is_tutorial {
			get { return is_tutorial; }
		}

		public bool Is_tutorial_next {
			get { return is_tutorial_next; }
		}

		public Http.Tutorial.SCInGameTutorial Igt {
			get { return igt; }
			set { igt = value; }
		}

		public bool IsSecretQuest { get; set; }

		public string CueSheetName {
			get {
				if (Charas != null && 0 < Charas.Length) {
					// For example, a character with pos_id 1 and img "abc" gives "vo_chr_abc". The
					// result is null when there are no characters or none at position 1.
					Http.Facility.SCChara chara = Array.Find(Charas, (Http.Facility.SCChara T) => T.pos_id == 1);
					if (chara != null) {
						return "vo_chr_" + chara.img;
					}
				}
				return null;
			}
		}

		private bool is_lock_upgrade;
		private bool is_tutorial;
		private bool is_tutorial_next;
		private Http.Tutorial.SCInGameTutorial igt;
		private Http.Facility.SCFacility[] facilities;

		public void Initialize(bool is_lock_upgrade, bool is_tutorial, bool is_tutorial_next) {
			this.is_lock_upgrade = is_lock_upgrade;
			this.is_tutorial = is_tutorial;
			this.is_tutorial_next = is_tutorial_next;
		}

		public void Initialize(Http.Tutorial.SCInGameTutorial igt) {
			// The first non-null payload wins, and a later call cannot replace it until
			// ClearTutorialData runs.
			if (this.igt == null && igt != null) {
				this.igt = igt;
			}
		}

		public void UpdateFacility(Http.Facility.SCFacility fac)
		{
			// A facility whose id is not already in the list is dropped, not appended.
			int index = Array.FindIndex(Facilities, (Http.Facility.SCFacility T) => T.id == fac.id);
			if (0 <= index)
			{
				Facilities[index] = fac;
                if(fac.id == 10)
                {
                    Game.Push.UpdateCpFull(fac.max_value_ts);
                }
			}
		}

		public void ClearTutorialData() {
			igt = null;
		}
	}
}
