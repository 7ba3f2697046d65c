/*
 * Builds and drives the society rank-up list screen. Create instantiates the prefab, and Setup
 * stores the rank table, current rank id and fame, wires the reuse scroll's start and update
 * callbacks, and plays the entry trigger. The scroll calls OnStartItem and OnUpdateItem for each
 * row. Each call binds the row's ItemView to the rank entry at that index plus the next entry's
 * need_fame, and forwards the row's rank-up and prize clicks to onRankup and onClickPrize. The row
 * that raised a rank-up is kept in rankup_item. Rankup, called afterwards with the new rank,
 * animates that row while touch_wall blocks input, then refreshes the list.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;
using TALVORA.Scene;
using Peltevex.Sys.UI;
using Peltevex.Utility;
using Peltevex.Http;
using Peltevex.Http.Tutorial;

namespace Peltevex.Scenes.Society.Rankup
{
	public class View : Peltevex.Utility.MVC.View
	{
		public Action<Peltevex.Http.Society.SCSocietyRankup> onRankup;
		public Action<Peltevex.Http.Prize.SCPrize> onClickPrize;

		[UnityEngine.SerializeField] Animator anim;                             // アニメーター
		[UnityEngine.SerializeField] Peltevex.Utility.EventTrigger touch_wall;	// 無敵タッチ
		[UnityEngine.SerializeField] ReuseScroll rscrV;                         // リユーズスクロール
		[UnityEngine.SerializeField] GameObject igt_trs;                        // トランスフォーム

		private ItemView rankup_item;
		private Peltevex.Http.Society.SCSocietyRankup[] rank_data;
		private ItemView item;
		private ItemView igt_item;
		private int current_rank;
		private int now_fame;
		/// <summary>
		/// -1 means there is no next rank; both row callbacks reset it and overwrite it only when a
		/// following entry exists.
		/// </summary>
		private int next_fame = -1;

		public static View Create( Peltevex.Http.Society.SCSocietyRankup[] rank_data, int current_rank, int now_fame )
		{
			View root = Peltevex.Sys.UI.Manager.Create<View>(
						"Prefabs/Society/Rankup/rankup_ui",
						null, "society_rankup", null, TALVORA.uGUI.Layer.UI, false );

			root.Setup( rank_data, current_rank, now_fame );
			return (root);
		}

		public void Rankup( int current_rank )
		{
			// タッチされないようにする
			if( touch_wall != null ) { touch_wall.gameObject.SetActive( true ); }
			
			// 最新の階級を受け取る
			this.current_rank = current_rank;
			
			if( rankup_item != null ) 
			{
				// 階級アップ演出再生
				rankup_item.RankupAnim();
				// The handler is assigned after RankupAnim starts. It updates the row's look,
				// lifts the touch wall and refreshes the scroll, so every row is redrawn against
				// the new current_rank.
				rankup_item.onEndAnim = () =>
				{
					// 受取り前の見た目を受け取り後見た目に変更
					if( rankup_item != null ) { rankup_item.UpdateRankupItem(); }
					
					// タッチ許可
					if( touch_wall != null ) { touch_wall.gameObject.SetActive( false ); }

					// 一覧再描画
					if( rscrV != null ) { rscrV.Refresh(); }
				};
			}
		}

		public void IgtSet()
		{
			if( igt_item != null )
			{
				igt_item.IgtSet();
				// Pointing rankup_item at the tutorial row lets a later Rankup or wall tap act on
				// it without that row's own click.
				rankup_item = igt_item;
			}
		}
		public void IgtEnd()
		{
			if( igt_item != null )
			{
				igt_item.IgtEnd();
			}
			// This runs even when igt_item is null, so igt_trs must be assigned.
			igt_trs.tag = "tutorial_tgt_node_1";
		}
		
		public void OnStartItem( int idx, GameObject go ) 
		{
			next_fame = -1;
			
			// Indices past the end of the data return early and leave the row unbound, with
			// next_fame still -1.
			if( idx >= rank_data.Length ) { return; }
			// With 5 entries, row 3 gets rank_data[4].need_fame, while row 4 keeps -1.
			if( idx + 1 < rank_data.Length ) { next_fame = rank_data[ idx + 1 ].need_fame; }
			
			item = go.GetComponent<ItemView>();
			
			item.onRankup = ( Peltevex.Http.Society.SCSocietyRankup value, ItemView rankup_item ) =>
			{
				if( onRankup != null ) 
				{
					// The row is remembered only when a listener exists, so a later Rankup
					// animates the row that asked.
					this.rankup_item = rankup_item;
					onRankup( value );
				}
			};
			item.onClickPrize = (Peltevex.Http.Prize.SCPrize prize) =>
			{
				if( onClickPrize != null ) 
				{
					onClickPrize( prize );
				}
			};
			
			// The last flag is true only for the second-to-last entry, for example index 3 of 5.
			item.SetupList( rank_data[ idx ], next_fame, now_fame, current_rank, idx == (rank_data.Length - 2) );

			// The ItemView last started at index 1 becomes the row used by IgtSet and IgtEnd.
			if( idx == 1 ) { igt_item = item; }
		}
    	
		public void OnUpdateItem( int idx, GameObject go ) 
		{
			next_fame = -1;
			
			if( idx >= rank_data.Length ) { return; }
			if( idx + 1 < rank_data.Length ) { next_fame = rank_data[ idx + 1 ].need_fame; }
			
			item = go.GetComponent<ItemView>();
			item.onRankup = ( Peltevex.Http.Society.SCSocietyRankup value, ItemView rankup_item ) =>
			{
				if( onRankup != null )
				{
					this.rankup_item = rankup_item;
					onRankup( value );
				}
			};
			item.onClickPrize = (Peltevex.Http.Prize.SCPrize prize) =>
			{
				if( onClickPrize != null ) 
				{
					onClickPrize( prize );
				}
			};
			
			// This binds the row the same way as OnStartItem, but calls Refresh on the reused row
			// and leaves igt_item unchanged.
			item.Refresh(rank_data[idx], next_fame, now_fame, current_rank, idx == (rank_data.Length-2));
		}

		private void Setup( Peltevex.Http.Society.SCSocietyRankup[] rank_data, int current_rank, int now_fame )
		{
			this.rank_data = rank_data;
			this.current_rank = current_rank;
			this.now_fame = now_fame;
			
			// 無敵タッチしたときに呼び出す
			touch_wall.onClick = () =>
			{
				// A tap on the wall passes to the animating row through OnTouch, then hides the
				// wall even if the end callback has not run yet.
				if( rankup_item != null )
				{
					rankup_item.OnTouch();
				}
				touch_wall.gameObject.SetActive( false );
			};
			
			// The scroll opens at the entry whose id matches current_rank; if none matches it
			// starts at 0.
			int current_idx = 0;
			for( int i = 0; i < rank_data.Length; i ++ )
			{
				if( rank_data[ i ].id == current_rank )
				{
					current_idx = i;
					break;
				}
			}
			
			// The callbacks are set before rscrV.Setup so any rows that Setup creates get bound.
			rscrV.onStartItem = OnStartItem;
			rscrV.onUpdateItem = OnUpdateItem;
			rscrV.Setup( rank_data.Length, current_idx );
			   
			anim.SetTrigger( "entry" );
		}
	}
}
