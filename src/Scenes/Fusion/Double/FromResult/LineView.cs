/*
 * One row of the result grid with up to NUM cells. It builds them from a slice of the devil array
 * and relays their presses outward, adding the clicked cell to click events.
 */
using System;
using UnityEngine;
using TALVORA.uGUI;
using Peltevex.Game.Fusion;
using Peltevex.Http.Devil;

namespace Peltevex.Scenes.Fusion.Double.FromResult
{
	public class LineView : MonoBehaviour
	{
		public const int NUM = 3;

		public Action<SCBD, ItemView> onClick;
		public Action<SCBD> onLongPress;

		[SerializeField] private Transform[] trsDevilArray;
		
		private ItemView[] items;

		/// <summary>
		/// Fills slots idx to idx+NUM-1. For example, with 7 devils and idx 6 only slot 0 gets a
		/// cell, and slots 1 and 2 stay null.
		/// </summary>
		public void Setup (SCBD[] devils, int idx, Game.Fusion.Manager fmng)
		{
			items = new ItemView[NUM];
			for (int i = 0; i < NUM; i++)
			{
				int ii = i + idx;
				if (ii >= devils.Length) break;
				
				ItemView item = ItemView.Create(devils[ii], trsDevilArray[i], fmng, true);
				items[i] = item;
				item.onClick = (SCBD _devil) =>
				{
					if( this.onClick != null )
					{
						this.onClick( _devil, item );
					}
				};
				item.onLongPress = (SCBD _devil) => 
				{
					if( this.onLongPress != null )
					{
						this.onLongPress( _devil );
					}
				};
				
			}
		}
		
		public void Refresh ( SCBD[] devils, int idx )
		{
			// Slots past the array end are hidden. Every slot still in range must have been
			// created by Setup.
			for ( int i = 0; i < items.Length; i++ )
			{
				int ii = i + idx;
				if ( ii >= devils.Length )
				{
					if ( items[i] != null ) { items[i].gameObject.SetActive(false); }
					continue;
				}
				items[i].gameObject.SetActive (false);
				items[i].gameObject.SetActive (true);
				items[i].Refresh( devils[ii] );
			}
		}
	}
}
