/*
 * A column of two ItemViews, top and under, that are bound together and forward their clicks
 * upward through onClick. It can also carry a marker at its start or end. Setup destroys any
 * existing marker, so SetBothEndsItem has to be called after Setup to keep one on the rebuilt
 * line.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;
using Peltevex.Http.Item;
using Peltevex.Http.Magatama;
using Peltevex.Common.UI;

namespace Peltevex.Scenes.MagatamaBox
{
	//================================================================================
	/// <summary>ラインビュークラス</summary>
	//================================================================================
	public class LineView : MonoBehaviour
	{
		///////////////////////////////////////////////////////////////
		// define

		///////////////////////////////////////////////////////////////
		// variable
		/// <summary>両サイド管理</summary>
		private BothEndsItemView ends_item_;

		[SerializeField]
		private ItemView TopItemView = null;
		[SerializeField]
		private ItemView UnderItemView = null;

		[SerializeField]
		private AlphaMaskItem[] alpha_items = null;

		[SerializeField]
		private Transform trs_start_item = null;
		[SerializeField]
		private Transform trs_end_item = null;
		///////////////////////////////////////////////////////////////
		// property

		public Action<int> onClick = null;

		///////////////////////////////////////////////////////////////
		// function 

		//--------------------------------------------------
		// Public.
		public void Setup(int series_id_top, int series_id_under, int active_id)
		{
			if (ends_item_ != null)
			{
				// Destroy removes the old marker, but the field still holds the reference until
				// SetBothEndsItem replaces it.
				Destroy(ends_item_.gameObject);
			}

			// Both masks are switched off while the items are rebuilt and on again afterward, so
			// alpha_items needs at least two entries.
			alpha_items[0].enabled = false;
			alpha_items[1].enabled = false;

			TopItemView.Setup(series_id_top, active_id);
			TopItemView.onClick = (series_id) => onClick?.Invoke(series_id);

			UnderItemView.Setup(series_id_under, active_id);
			UnderItemView.onClick = (series_id) => onClick?.Invoke(series_id);

			alpha_items[0].enabled = true;
			alpha_items[1].enabled = true;
		}

		public void SetBothEndsItem(bool is_end)
		{
			// is_end picks trs_end_item, otherwise the marker goes under trs_start_item.
			var parent = trs_start_item;
			if (is_end)
			{
				parent = trs_end_item;
			}
			ends_item_ = BothEndsItemView.Create(is_end, parent);
		}
	}
}
