/*
 * Builds one row of a report list from a prefab, choosing the total-row prefab when total is true,
 * and writes the name and number into the row. Any text field left unassigned is skipped.
 */
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Sys.UI;
using TALVORA.uGUI;

namespace Peltevex.Scenes.Facility.Report {
	public class ItemView : MonoBehaviour {

		[SerializeField]
		private Text txtName;
		[SerializeField]
		private Text txtNum;

		public static ItemView Create(string name, string num, bool total, Transform root) {
			string path = total ? "Prefabs/Facility/classifivation_total_item" : "Prefabs/Facility/classifivation_item";
			ItemView iv = Peltevex.Sys.UI.Manager.Create<ItemView>(path, root, null, null, Layer.UI, false);
			iv.Setup(name, num);
			return iv;
		}

		public void Setup(string name, string num) {
			if (txtName != null) {
				txtName.text = name;
			}
			if (txtNum != null) {
				txtNum.text = num;
			}
		}
	}
}
