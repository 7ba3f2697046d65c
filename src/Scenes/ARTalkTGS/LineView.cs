/*
 * Shows one row of up to NUM (6) stamp items from a shared SCBD array starting at an offset: Setup
 * creates the items under the serialized anchors once, and Refresh rebinds the same items to a new
 * offset, hiding slots past the array end.
 */
using UnityEngine;
using TALVORA.uGUI;
using Peltevex.Http.AR;

namespace Peltevex.Scenes.ARTalkTGS
{
	public class LineView : MonoBehaviour {
		public const int NUM = 6;

		[SerializeField] Transform[] stamp_trs;

		public Transform[] StampTrs {
			get { return stamp_trs; }
		}

		StampItem[] items;

		/// <summary>
		/// The list offset that the row was last Setup or Refreshed with, i.e. the row it shows.
		/// </summary>
		public int StartIdx { get; private set; }
		
		public void Setup(SCBD[] devils, int idx)
		{
			StartIdx = idx;
			items = new StampItem[NUM]; 
			for (int i = 0; i < NUM; i++)
			{
				int j = i + idx;
				// Stops at the array end, leaving later slots null; e.g. 8 devils at idx 6 fill
				// slots 0 and 1 only.
				if (j >= devils.Length) { break; }
				SCBD devil = devils[j];
				StampItem item = StampItem.Create(devil, StampTrs[i], null);
				item.Entry();
				items[i] = item;
			}
		}

		public void Refresh(SCBD[] devils, int idx)
		{
			StartIdx = idx;
			for (int i = 0; i < items.Length; i++) {
				int j = i + idx;
				if (j >= devils.Length && items[i] != null) {
					items[i].gameObject.SetActive(false);
				} else
				if (items[i] != null) {
					SCBD devil = devils[j];
					items[i].gameObject.SetActive(true);
					items[i].Refresh(devil);
				}
			}
		}

		public void Entry()
		{
			for (int i = 0; i < items.Length; i++) {
				StampItem item = items[i];
				// Slots fill contiguously from 0, so the first null ends the row.
				if (item == null) { break; }
				items[i].Entry();
			}
		}

		public void StampEntry(int i)
		{
			if (items.Length > i) {
				StampItem item = items[i];
				item.StampEntry();
			}
		}
	}
}
