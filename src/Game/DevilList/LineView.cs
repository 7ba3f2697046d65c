/*
 * One row of up to NUM (8) devil icons in the devil list, showing devils[idx] through devils[idx +
 * 7]. Setup creates each icon on first use and reuses it later. It hides slots past the end of the
 * array, marks selected devils, forwards clicks and long presses to the row's handlers, and greys
 * out devils outside the grade or race limits.
 */
using System;
using TALVORA.uGUI;
using UnityEngine;
using TALVORA.Http;
using Peltevex.Http.Devil;
using Peltevex.Http.Party;
using Peltevex.Game.Devil;

namespace Peltevex.Game.DevilList
{
	public class LineView:MonoBehaviour {
		public const int NUM = 8;
		public Action<SCDevil> onClick;
		public Action<SCDevil> onLongPress;

		[SerializeField] private Transform[] trsDevilArray;
		/// <summary>
		/// Filled one slot at a time; a slot stays null until a devil first lands in it.
		/// </summary>
		private IconSBtnView[] icons = new IconSBtnView[NUM];
		public IconSBtnView[] Icons
		{
			get { return icons; }
		}

		// interface
		public static LineView Create( SCDevil[] devils, int idx, long[] selected, SCParty party, IconSBtnView.ViewType type, Transform root)
		{
			return Create( devils, idx, selected, party, null, type, root);
		}
		public static LineView Create(SCDevil[]  devils, int idx, long[] selected, SCParty party1, SCParty party2, IconSBtnView.ViewType type, Transform root)
		{
			LineView view = Peltevex.Sys.UI.Manager.Create<LineView>( "Prefabs/DevilList/devil_list_line", root, "devil_list");
			view.Setup( devils, idx, selected, party1, party2, type );
			return view;
		}

		public void Setup( SCDevil[]  devils, int idx, long[] selected, SCParty party1, SCParty party2, IconSBtnView.ViewType type, int limit_grade = 0, int[] limit_races = null )
		{
			for (int i = 0; i < NUM; i++) {
				int set_idx = i + idx;
				// For example, with 20 devils and idx 16, slots 0-3 show devils 16-19 and slots
				// 4-7 are hidden.
				if (set_idx >= devils.Length) {
					if (icons [i] != null) {
						icons [i].gameObject.SetActive (false);
					}
					continue;
				}
				bool is_select = false;
				// Selection is matched by uniq; a null entry is never selected.
				if (selected != null && Array.Exists (selected, (long T) => {
					return devils [set_idx] != null && T == devils [set_idx].uniq;
				})) {
					is_select = true;
				}

				if (icons [i] == null) {
					icons [i] = IconSBtnView.Create (devils [set_idx], party1, party2, type, is_select, trsDevilArray [i]);
				} else {
					icons [i].gameObject.SetActive(true);
					icons [i].Setup (devils [set_idx], party1, party2, type, is_select, true);
				}

				// Only the very first devil in the whole list gets the tutorial target tag.
				if (set_idx == 0) {
					icons [i].tag = "tutorial_tgt_node_0";
				}
				icons [i].onClick = (SCDevil _devil) => {
					if (onClick != null) {
						onClick (_devil);
					}
				};
				icons [i].onLongPress = (SCDevil _devil) => {
					if (onLongPress != null) {
						onLongPress (_devil);
					}
				};

				// Null entries and devils without master data skip the limit check.
				if ( devils[set_idx] == null ) {
					continue;
				}
				SCBD dbd = Peltevex.Common.Context.FindDevil ( devils[set_idx].id );
				if (dbd == null) {
					continue;
				}
				bool is_invalid = false;
				// A limit_grade of 0 or less means no grade limit; with a limit of 4, a grade 5
				// devil is invalid.
				if (limit_grade > 0 && dbd.grade > limit_grade) {
					is_invalid = true;
				}
				// A race limit adds to the grade result: a card must meet both limits.
				if (limit_races != null) {
					is_invalid = is_invalid || !Array.Exists (limit_races, (int t) => {
						return t == dbd.race;
					});
				}

				// A selected devil stays valid even when it breaks a limit.
				icons[i].SetValid( !is_invalid || is_select );
			}
		}
	}
}
