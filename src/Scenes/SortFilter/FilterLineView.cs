/*
 * Builds one row of up to NUM filter toggles for the names starting at idx, placing each toggle
 * under the matching trsRootArray slot. Setup checks a toggle when its bit in selected is set.
 * Every toggle change reports its overall filter index through onDown.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TALVORA.Common;
using Peltevex.Sys.UI;

namespace Peltevex.Scenes.SortFilter
{
	public class FilterLineView : MonoBehaviour
	{
		public const int NUM = 3;
		
		// イベント通知
		public Action<int, bool> onDown;
		
		[SerializeField] Transform[] trsRootArray;

		private FilterItemView[] itemViewArray;
		
		// フィルターラインビュー作成
		public static FilterLineView Create( string[] names, int idx, long selected, Transform root )
		{
			const string Path = "Prefabs/SortFilter/filter_line";
			
			// インスタンス作成
			FilterLineView root0 = Peltevex.Sys.UI.Manager.Create<FilterLineView>(	Path, root, "sort_filter" );

			// セットアップ
			root0.Setup( names, idx, selected );

			return (root0);
		}
		
		// リセット
		public void Reset()
		{
			for( int i = 0; i < itemViewArray.Length; ++i )
			{
				// Slots past the end of names stay null and are skipped.
				if( itemViewArray[ i ] == null ) { continue; }
				itemViewArray[ i ].Selected = false;
			}
		}

		// 初期化
		private void Setup( string[] names, int idx, long selected )
		{
			// ビュー配列作成
		  	itemViewArray = new FilterItemView[ NUM ];

			// フィルターボタン作成
			for( int i = 0; i < NUM; ++i )
			{
				// インデックス作成
				int index = idx + i;
				
				// フィルターの数を越えていたら
				if( index >= names.Length ) { break; }

				// フィルターボタン作成
				itemViewArray[ i ] = FilterItemView.Create( names[ index ], trsRootArray[ i ] );
				itemViewArray[ i ].onValueChanged = ( bool value ) =>
				{
					// index is declared inside the loop, so each closure reports its own position;
					// for example, idx 3 gives 3, 4 and 5.
					if( onDown != null ) { onDown( index, value ); }
				};

				// 初期時チェック
				if( ( 1L << index & selected ) != 0 )
				{
					// With selected 5 and idx 0, items 0 and 2 are checked. Since onDown is
					// already hooked, that change may report back through it.
					itemViewArray[ i ].Selected = true;
				}
			}
		}
	}
}
