/*
 * One row of up to NUM dungeon item views, created from a prefab under the given root. Setup fills
 * the row from the dungeons array starting at the given index. Each item view's click, invalid tap
 * and timeout are forwarded to this row's own callbacks, which are read when the event fires. The
 * tag methods mark an item or its timer object with a tutorial tag, or set it back to "Untagged".
 */
using TALVORA.uGUI;
using Peltevex.Http.SpecialDungeon;
using UnityEngine;
using System;

namespace Peltevex.Scenes.SpecialDungeonList
{
	public class LineView : MonoBehaviour
	{
		/// <summary>
		/// Number of dungeon slots per row; trsContentArray needs at least this many entries.
		/// </summary>
		public const int NUM = 2;

		public System.Action<SCDungeon> onClick;
		public System.Action onInvalid;
		public System.Action onTimeout;

		[SerializeField]
		private Transform[] trsContentArray = null;


		private Game.SpecialDungeon.DungeonItemView[] itemViewArray;


		public static LineView Create(SCCategory category, SCDungeon[] dungeons, int idx, bool is_sp_open, Transform root)
		{
			var view = Sys.UI.Manager.Create<LineView>("Prefabs/SpecialDungeonList/special_dungeon_list_line", root);
			view.Setup(category, dungeons, idx, is_sp_open);
			return view;
		}

		public void Refresh(SCCategory category, SCDungeon[] dungeons, int idx, bool is_sp_open)
		{
			Setup( category, dungeons, idx, is_sp_open );
		}

		public void IgtItemSetTag(int idx, string tag_name)
		{
			// idx is the slot within this row (0 or 1); a slot left empty by Setup has no view to
			// tag.
			this.itemViewArray[ idx ].gameObject.tag = tag_name;
		}

		public void IgtItemResetTag(int idx)
		{
			this.itemViewArray[ idx ].gameObject.tag = "Untagged";
		}

		public void IgtTimeSetTag(int idx, string tag_name)
		{
			this.itemViewArray[ idx ].GetTimeObject().tag = tag_name;
		}

		public void IgtTimeResetTag(int idx)
		{
			this.itemViewArray[ idx ].GetTimeObject().tag = "Untagged";
		}


		private void Setup(SCCategory category, SCDungeon[] dungeons, int add_idx, bool is_sp_open)
		{
			itemViewArray = new Game.SpecialDungeon.DungeonItemView[NUM];

			for( int index=0; index<NUM; ++index)
			{
				// The slot index is offset by the row's start. For example, add_idx 4 with 5
				// dungeons fills slot 0 with dungeons[4] and stops before slot 1.
				int idx = index + add_idx;
				if( idx >= dungeons.Length ){
					break;
				}
				if( this.itemViewArray[index] == null ){
					this.itemViewArray[index] = Game.SpecialDungeon.DungeonItemView.Create(category, dungeons[idx], is_sp_open, this.trsContentArray[index] , true);
					this.itemViewArray[index].onClick = ( _dungeon ) =>{
						if( this.onClick != null ){
							this.onClick( _dungeon );
						}
					};
					this.itemViewArray[index].onInvalid = ( ) =>{
						if( this.onInvalid != null ){
							this.onInvalid();
						}
					};
					this.itemViewArray[index].onTimeout = () => {
						if( this.onTimeout != null ){
							this.onTimeout();
						}
					};
				}
				else{
					// An existing item view is refreshed in place with the new dungeon and open
					// state.
					this.itemViewArray[index].Refresh( dungeons[idx], is_sp_open );
				}
			}
		}
	}
}
