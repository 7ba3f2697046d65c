/*
 * One row of up to four sort toggles sharing a toggle group. Create picks one of two alternating
 * row prefabs and fills slots from the name list starting at idx. A toggle turning on reports its
 * absolute name index through onDown. The tag methods mark or unmark the third slot as a tutorial
 * target.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Scenes.SortFilter;
using Peltevex.Sys.UI;
using Peltevex.Http.User;

namespace Peltevex.Scenes.SortFilter
{
	public class SortLineView : MonoBehaviour
	{
		public const int NUM = 4;
		
		public Action<int> onDown;
		
		[SerializeField] private Transform[]		trsRootArray;
		
		private SortItemView[]			itemViewArray;
		
		public SortLineView()
		{
		}
		
		public static SortLineView Create( string[] names, int idx, int selected, ToggleGroup group, Transform root )
		{
			string resName = "Prefabs/SortFilter/sort_line_";
			// idx / NUM is the row number, so rows alternate prefabs: idx 0 and 8 load "00", idx 4
			// and 12 load "01".
			if( (idx / NUM) % 2 == 0 ) {
				resName += "00";
			} else {
				resName += "01";
			}
			SortLineView o = Manager.Create<SortLineView>( resName, root, "sort_filter", null, TALVORA.uGUI.Layer.UI, false );
			
			o.Setup( names, idx, selected, group );
			
			return o;
		}
		
		public void Reset()
		{
			for (int i = 0; i < itemViewArray.Length; i++)
			{
				if (itemViewArray[i] == null)
				{
					continue;
				}
				itemViewArray[i].Selected = false;
			}
		}

		public void SetOn(int idx)
		{
			itemViewArray[idx].Selected = true;
		}

		public void SetIgtTag()
		{
			trsRootArray[2].tag = "tutorial_tgt_node_0";
		}
		
		public void ResetIgtTag()
		{
			trsRootArray[2].tag = "Untagged";
		}

		private void Setup( string[] names, int idx, int selected, ToggleGroup group )
		{
			itemViewArray = new SortItemView[NUM];
			for( int i = 0; i < NUM; i++ ) {
				int _idx = i + idx;
				// The last row may be short; its unused slots stay null, which Reset skips.
				if( _idx >= names.Length ) {
					break;
				}
				
				itemViewArray[i] = SortItemView.Create( names[_idx], group, trsRootArray[i] );
				itemViewArray[i].onValueChanged += ( value ) =>
				{
					if( value ) {
						if( null != onDown ) {
							onDown( _idx );
						}
					}
				};

				if( _idx == selected ) {
					itemViewArray[i].Selected = true;
				}
			}
		}
	}
}
