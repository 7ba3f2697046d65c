using Peltevex.Sys;

using TALVORA.uGUI;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Peltevex.Scenes.Guild.Search
{
	public class View : Peltevex.Utility.MVC.View
	{
		[SerializeField]
		private Button btn;

		/// <summary>
		/// While null, clicking the button does nothing.
		/// </summary>
		public Action onClick;

		public View()
		{}

		public static View Create()
		{
			var view = TALVORA.uGUI.Manager.Create<View>("", null, null, null, Layer.UI);
			view.Setup();
			return view;
		}

		private void Setup()
		{
			// onClick is read at click time, so it can be set or replaced after Create.
			btn.onClick.AddListener(() => {
				if(onClick != null) {
					onClick();
				}
			});
		}

		// Use this for initialization
		void Awake()
		{}

		// Use this for initialization
		void Start()
		{}

		// Update is called once per frame
		void Update()
		{}

		void OnDestroy()
		{}
	}
}
