/*
 * Shows one passive skill icon. Create loads the prefab under root, and Setup stores the type and
 * loads the texture picked by indexing icons with the type's integer value. OnSkill plays "skill"
 * only when the given type matches the stored one, so the same call can go to every view and only
 * the matching one reacts.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Peltevex.Scenes.Dungeon {
	/// <summary>
	/// One dungeon passive skill icon; it plays its skill animation when that skill works.
	/// </summary>
	public class PassiveSkillView : MonoBehaviour {
		// PassiveSkillTypeの順
		private static readonly Model.PassiveSkillIcon[] icons = new Model.PassiveSkillIcon[] {
			Model.PassiveSkillIcon.DarkZone,
			Model.PassiveSkillIcon.SkillLv1,
			Model.PassiveSkillIcon.SkillLv2,
			Model.PassiveSkillIcon.EffInvalid,
		};

		[SerializeField] private Animator	anim;
		[SerializeField] private RawImage	imgIcon;

		private Model.PassiveSkillType type;

		public static PassiveSkillView Create( Model.PassiveSkillType type, Transform root ) {
			PassiveSkillView view = Peltevex.Sys.UI.Manager.Create<PassiveSkillView>( "Prefabs/Dungeon/dungeon_passive_skill", root, "dungeon" );
			view.Setup( type );
			return view;
		}

		private void Setup( Model.PassiveSkillType type ) {
			this.type = type;
			// The cast requires the enum values to run from 0 through 3 in the same order as
			// icons.
			imgIcon.texture = TALVORA.Ab.Manager.LoadAsset( Model.GetIconImageName( icons[(int)type] ) ) as Texture;
		}

		public void OnEntry() {
			anim.SetTrigger( "entry" );
		}

		public void OnSkill( Model.PassiveSkillType type ) {
			if( this.type == type ) {
				anim.SetTrigger( "skill" );
			}
		}
	}
}
