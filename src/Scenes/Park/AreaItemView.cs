/*
 * Builds one area button on the park map. Create loads the prefab under the given root in the
 * "park" group. Setup fills in the names, the new badge, the thumbnail and the background colors,
 * then plays the entry or open animation. A closed area is made non-interactive, hidden, and skips
 * the rest of the setup. Clicking an open area reports that area through onClick.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Peltevex
{
    namespace Scenes
    {
        namespace Park
        {
			public class AreaItemView : MonoBehaviour
			{
				// ======== Inspector 参照 ========
				public System.Action<Http.Park.SCParkArea> onClick;
				[SerializeField]
				private Transform trsStory;
				[SerializeField]
				private Animator anim;
				[SerializeField]
				private Button btn;
				[SerializeField]
				private RawImage rimg;
				[SerializeField]
				private RectTransform hitRect;
				[SerializeField]
				private Image[] baseColor;
				[SerializeField]
				private Text prefName;
				[SerializeField]
				private Text prefTxt;
				// ======== 成員
				private Game.QuestList.ItemStoryView story_item;

				public AreaItemView()
				{
				}

				public static AreaItemView Create(Http.Park.SCParkArea area, Color color, Transform root, bool open)
				{
					var view = Sys.UI.Manager.Create<AreaItemView>("Prefabs/Park/" + "park_area", root, "park", null, TALVORA.uGUI.Layer.UI, false);
					view.Setup(area, color, open);
					return view;
				}

				public void TutorialSet()
                {
					// The tag lets the tutorial find this button as its target node.
					btn.gameObject.tag = "tutorial_tgt_node_0";
				}

				public RectTransform GetHitRect()
                {
					return hitRect;
                }

				private void Setup(Http.Park.SCParkArea area, Color color, bool open)
				{
					// A prefab with a separate area text shows the two names apart; otherwise both
					// go into one text on two lines.
					if (prefTxt != null)
					{
						prefName.text = area.pref_name;
						prefTxt.text = area.area_name;
					} else
                    {
						prefName.text = area.pref_name + "\n" + area.area_name;
					}

					if (area.is_open)
					{
						btn.onClick.AddListener(() =>
						{
							if (onClick != null)
							{
								onClick(area);
							}
						});
					}
					else
					{
						btn.interactable = false;
						gameObject.SetActive(false);
						// Returning here leaves a closed area with no badge, image, colors or
						// animation.
						return;
					}

					if (trsStory != null)
					{
						// Any badge from an earlier setup is destroyed first, so calling Setup
						// again does not stack badges.
						if (story_item != null)
						{
							Destroy(story_item.gameObject);
							story_item = null;
						}
						if (area.is_new == true)
						{
							story_item = Game.QuestList.ItemStoryView.Create(trsStory);
						}
					}

					// Imgサーバから
					if (rimg != null)
					{
						// The image path is built for the small park area icon, and ImageLoader
						// then loads it into the RawImage.
						var dlfile = Common.Static.GetImageFilePath(Common.Static.Icon.ParkAreaSmall, area.img);

						Common.UI.ImageLoader.Request(rimg, dlfile);
					}

					// 背景色
					foreach (var col in baseColor)
					{
						col.color = color;
					}

					// The area passed in as open plays "open"; every other area plays "entry".
					anim.SetTrigger(open ? "open" : "entry");
				}
			}
		}
	}
}
