/*
 * A single series slot in the box's list. Setup binds a series id, loads its icon into both the
 * active and inactive images, and drives the animator with on, off or empty triggers. It reports
 * clicks through onClick with the stored id. An id of -1 marks an empty slot that cannot be
 * pressed.
 */
using System;
using UnityEngine;
using TALVORA.uGUI;
using Peltevex.Http.Item;
using Peltevex.Common;
using static Peltevex.Common.Static;
using Peltevex.Common.UI;
using UnityEngine.UI;
using Peltevex.Http.Magatama;

namespace Peltevex.Scenes.MagatamaBox
{
	using Icon = Peltevex.Common.Static.Icon;
	//================================================================================
	/// <summary>アイテムビュークラス</summary>
	//================================================================================
	public class ItemView : MonoBehaviour
	{
		///////////////////////////////////////////////////////////////
		// define

		///////////////////////////////////////////////////////////////
		// variable

		public Action<int> onClick = null;

		[SerializeField]
		private Animator anim = null;

		[SerializeField]
		private Button btn = null;

		[SerializeField]
		private RawImage inactive_img = null;

		[SerializeField]
		private RawImage active_img = null;

		[SerializeField]
		private GameObject go_empty = null;

		private int series_id = -1;
		///////////////////////////////////////////////////////////////
		// property

		///////////////////////////////////////////////////////////////
		// function 

		//--------------------------------------------------
		// Public.

		public void Setup(int series_id, int active_id)
		{
			this.series_id = series_id;
			var image_path = "dummy";
			var is_set_img_path = false;
			// -1 as series_id is the empty-slot marker.
			var is_empty = series_id == -1;

			btn.interactable = !is_empty;
			// Listeners are removed first so reusing the slot for another series does not stack
			// click handlers.
			btn.onClick.RemoveAllListeners();
			if (is_empty == false)
			{
				var mgtm = Context.FindMagatamaSeries(series_id);
				if (mgtm != null)
				{
					image_path = GetImageFilePath(Icon.MagatamaSeries, mgtm.img);
					is_set_img_path = true;
				}
				// The lambda reads the field at click time, so a later Setup changes which id is
				// reported.
				btn.onClick.AddListener(() => onClick?.Invoke(this.series_id));

				var is_active	= series_id == active_id;
				// active_id -1 means no selection, so no slot turns on, even one whose id happens
				// to match.
				SetupAnim(is_active && active_id != -1);

				// The selected slot's button component is disabled so it cannot be picked again.
				this.btn.enabled = !is_active;
			}
			else
			{
				anim.SetTrigger("empty");
			}
			go_empty.SetActive(is_empty);
			if (is_set_img_path == true)
			{
				ImageLoader.Request(inactive_img, image_path);
				ImageLoader.Request(active_img, image_path);
			}
		}

		//--------------------------------------------------
		// Private.
		private void SetupAnim(bool is_active)
		{
			if (is_active)
			{
				anim.SetTrigger("on");
			}
			else
			{
				anim.SetTrigger("off");
			}
		}
	}
}
