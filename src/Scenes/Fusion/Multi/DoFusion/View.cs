/*
 * Builds the multi-fusion execution screen and shows a spoken line in a text box labelled with a
 * devil's name. Create loads the prefab and runs Setup. Setup wires the skip button, localises its
 * label, hides the skit panel and builds an empty text box. SetText later plays a voice cue,
 * reveals the panel, fills the box and hides the skip button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Sys.UI;

namespace Peltevex.Scenes.Fusion.Multi.DoFusion
{
	public class View : Peltevex.Utility.MVC.View
	{
		public Action onClickSkip;

		[SerializeField] private Transform trnTextRoot = null;
		[SerializeField] private Transform trnSkit = null;
		[SerializeField] private Button btnSkip = null;
		[SerializeField] private Text txtSkip = null;

		private Game.Drama.DramaTextBox dramaTextBox = null;

		private string devil_name;

		public static View Create(int devilId)
		{
			// Registers the view under the "fusion_multi_do_fusion" UI group.
			View obj = Manager.Create<View>("Prefabs/Fusion/Multi/do_multi_fusion_ui", null, "fusion_multi_do_fusion");

			obj.Setup(devilId);

			return obj;
		}

		public void End()
		{
		}

		public void Restart()
		{
		}

		public void SetText(string str)
		{
			// The voice cue uses the serif cue sheet, which the parent fusion scene adds when it
			// starts.
			Peltevex.Sys.Sound.Voice.Player.Play(Peltevex.Game.Facility.Serif.CueSheetName, Game.Facility.Serif.GetFusionResultVoice(-1), -1);

			trnSkit.gameObject.SetActive(true);

			// dramaTextBox is only built in Setup, so SetText needs an instance made through
			// Create.
			dramaTextBox.ChangeText(str, false, -1, devil_name);
			dramaTextBox.Show(true);
			dramaTextBox.ShowNextArrow(true);

			// Skip is hidden once text is showing, so it can't fire while the line is on screen.
			btnSkip.gameObject.SetActive(false);
		}

		private void Setup(int devilId)
		{
			btnSkip.onClick.AddListener(() =>
			{
				// Disabling the button before invoking the callback stops repeated taps from
				// firing onClickSkip more than once.
				btnSkip.interactable = false;

				if (onClickSkip != null)
				{
					onClickSkip();
				}
			});

			txtSkip.text = TALVORA.Text.Manager.GetText("game_skip");

			trnSkit.gameObject.SetActive(false);

			devil_name = Common.Context.FindDevil(devilId).name;
			dramaTextBox = Game.Drama.DramaTextBox.CreateWithoutNextArrow(string.Empty, false, trnTextRoot, 2, name:devil_name);
		}

		private void Awake()
		{
		}

		private void Start()
		{
		}

		private void Update()
		{
		}

		private void OnDestroy()
		{
		}
	}
}
