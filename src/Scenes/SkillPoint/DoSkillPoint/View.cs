/*
 * Builds the skip overlay for the fusion step from a prefab in the skill_point_do_skill_point
 * group, which the scene clears on destroy. Setup hides the skip panel, sets the button label and
 * wires the button to onClickSkip. SetText shows the panel and hides the button.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Peltevex.Sys.UI;
using TALVORA;
using TALVORA.uGUI;

namespace Peltevex.Scenes.SkillPoint.DoSkillPoint {
	public class View : Peltevex.Utility.MVC.View {
		public static View Create(int devilId) {
			View _ret = Peltevex.Sys.UI.Manager.Create<View>("Prefabs/SkillPoint/do_skill_point_ui", null, "skill_point_do_skill_point");
			_ret.Setup(devilId);
			return _ret;
		}
		public void End() {
		}

		public void Restart() {

		}

		public void SetText(string str) {
			this.trnSkit.gameObject.SetActive(true);
			this.btnSkip.gameObject.SetActive(false);
		}

		private void Setup(int devilId) {

			this.btnSkip.onClick.AddListener( ()=>{
				// The button disables itself before invoking onClickSkip, so further taps cannot
				// fire the callback again.
				this.btnSkip.interactable = false;
				if(null != this.onClickSkip) {
					this.onClickSkip();
				}
			});
			this.txtSkip.text = TALVORA.Text.Manager.GetText("game_skip");
			this.trnSkit.gameObject.SetActive(false);
		}

		[SerializeField] private Transform trnSkit;
		[SerializeField] private Button btnSkip;
		[SerializeField] private Text txtSkip;

		public Action onClickSkip;

		void Awake() {
		}

		void Start() {
		}

		void Update() {
		}

		void OnDestroy() {
		}
	}
}
