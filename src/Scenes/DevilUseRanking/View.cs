/*
 * Lays out the usage ranking. Create loads the list prefab into the UI layer, and SetupList fills
 * its content root with one ItemView per entry before the entry animation starts. Long presses on
 * any row are forwarded through onLongPressDevil.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using Peltevex.Http.Quest;

namespace Peltevex
{
	namespace Scenes
	{
		namespace DevilUseRanking
		{
			public class View : Utility.MVC.View
			{
				public Action<Http.Devil.SCDevil> onLongPressDevil;
				[SerializeField]
				private Animator anim = null;
				[SerializeField]
				private Transform trsContentRoot = null;
                public bool dataNone;
				//--------------------------------------------------------------
				//--------------------------------------------------------------
				//--------------------------------------------------------------
				public static View Create(SCUseDevil[] use_devils)
				{
					View view = Sys.UI.Manager.Create<View>(
						"Prefabs/DevilUseRanking/devil_use_ranking_ui",
						null,
						"devil_use_ranking",
                        null,
						TALVORA.uGUI.Layer.UI,
						false
					);
					view.Setup(use_devils);

					return view;
				}
				public void SetupList(SCUseDevil[] use_devils)
				{
					// Existing rows are destroyed first, so calling SetupList again replaces the
					// list instead of appending to it.
					foreach (Transform child in trsContentRoot)
					{
						Destroy(child.gameObject);
					}
					if (use_devils != null)
					{
						// The first entry's rate is the gauge criterion, so row 1 gets full height
						// and the others scale against it. For example, rates 0.4 and 0.2 give the
						// second row half height.
						var gaugeCriteria = 0f;
						if (use_devils.Length>0 && use_devils[0]!=null)
						{
							gaugeCriteria = use_devils[0].rate;
						}
						var n = use_devils.Length;
                        for (int i = 0; i < n; ++i) {
							// Ranks are 1-based positions in the array.
							var item = ItemView.Create(i + 1, gaugeCriteria, trsContentRoot, use_devils[i]);
							item.onLongPressDevil = (Http.Devil.SCDevil devil) =>
							{
								if (onLongPressDevil != null)
								{
									onLongPressDevil(devil);
								}
							};
						}
						
					}
				}

				//--------------------------------------------------------------
				//--------------------------------------------------------------
				//--------------------------------------------------------------
				private void Setup(SCUseDevil[] usedevils)
				{
					SetupList(usedevils);

					anim.SetTrigger("entry");
				}
			}
		}
	}
}
