/*
 * Builds the category list UI from a prefab in the "special_dungeon" UI group, which the scene
 * clears when it is destroyed. Setup lays the categories out two per line and forwards each line's
 * click and timeout events to this view's own callbacks. It keeps the tutorial targets from the
 * first line, and Refresh destroys every line and runs Setup again.
 */
using Peltevex.Http.SpecialDungeon;
using Peltevex.Utility;
using UnityEngine;


using System;
using System.Collections.Generic;
using TALVORA.uGUI;

namespace Peltevex.Scenes.SpecialDungeon
{
	public class View : Utility.MVC.View
	{
		public System.Action<Peltevex.Http.SpecialDungeon.SCCategory> onClick;
		public System.Action onTimeout;
		[SerializeField]
		private Transform trsContentRoot = null;

		[SerializeField]
		private Animator anim = null;

		private List<LineView> lineViews = new List<LineView>();

		private GameObject[] TutorialObj = null;

		public static View Create(Peltevex.Http.SpecialDungeon.SCCategory[] categories)
		{
			var view = Sys.UI.Manager.Create<View>("Prefabs/SpecialDungeon/special_dungeon_ui", null, "special_dungeon", null, TALVORA.uGUI.Layer.UI);
			view.Setup(categories);
			return view;
		}

		public void TutorialSet()
		{
			// Needs Setup to have run first, because TutorialObj comes from the first line and
			// stays null when there are no categories.
			TutorialObj[ 0 ].tag = "tutorial_tgt_node_0";
			TutorialObj[ 1 ].tag = "tutorial_tgt_node_1";
		}

		public void TutorialSecretQuestMapSet(bool isSet)
		{
			foreach( var line in lineViews )
			{
				// Each line receives the same number and flag and applies them itself.
				line.TutorialSet(3, isSet);
			}
		}

		public void TutorialEclipseMapSet(bool isSet)
		{
			foreach( var line in lineViews )
			{
				line.TutorialSet(8, isSet);
			}
		}

		public void Refresh(Peltevex.Http.SpecialDungeon.SCCategory[] categories)
		{
			foreach( LineView view in lineViews )
			{
				Destroy( view.gameObject );
			}
			lineViews.Clear();
			Setup(categories);
		}
		private void Setup(Peltevex.Http.SpecialDungeon.SCCategory[] categories)
		{
			// This is ceiling division by two, giving one line per pair of categories. For
			// example, 5 categories give (5+1)/2 = 3 lines starting at indices 0, 2 and 4.
			int max = (categories.Length + 2 - 1) / 2;
			for( int j = 0; j < max; j++ )
			{
				var lineView = LineView.Create(categories, j*2, trsContentRoot);
				lineViews.Add(lineView);
				if( j == 0 )
				{
					TutorialObj = lineView.TutorialSet();
				}
				// The wrapper reads this.onClick when the click happens, so a handler assigned
				// after Setup still receives the event.
				lineView.onClick = (_category) => {
					if (this.onClick != null) {
						this.onClick( _category );
					}
				};
				lineView.onTimeout = () => {
					if( this.onTimeout != null ){
						this.onTimeout();
					}
				};
			}

			// The entry animation is triggered again on every Refresh.
			this.anim.SetTrigger( "entry" );
		}

	}
}
