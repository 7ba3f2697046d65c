/*
 * Shows a paged illustration dialog. Each page displays an image, plus a title, subtitle and
 * message taken from parallel arrays at the same index. Setup resolves every image id to a file
 * path and shows page 0. It also wires next and back buttons that move page_idx, reload the image
 * and show or hide the buttons at each end. With more than one image, the close button stays
 * disabled until the last page is reached. The close button and the back key both call onClose,
 * but the back key does so only while close is interactable.
 */
using UnityEngine;
using UnityEngine.UI;
using URI = UnityEngine.RectTransform;
using TALVORA;
using TALVORA.uGUI;
using TALVORA.Scene;
using System;
using Peltevex.Common;
using Peltevex.Sys;
using Peltevex.Common.UI;
using static Peltevex.Common.SE;
using Peltevex.Http.Tutorial;
namespace Peltevex.Game.Drama
{
	public class IllustratedView : MonoBehaviour, IBackKey
	{
		[SerializeField]
		private Animator anim;
		[SerializeField]
		private Transform trsButtonRoot;
		[SerializeField]
		private RawImage image;
		[SerializeField]
		private Button btn_nextpage;
		[SerializeField]
		private Button btn_backpage;
		[SerializeField]
		private Text title;
		[SerializeField]
		private Text sub_title;
		[SerializeField]
		private TextWithRawImage msg;
		[SerializeField]
		private Text page;

		/// <summary>
		/// Holds the image file paths, one per image id, in page order.
		/// </summary>
		private string[] fnames;

		public Action onClose = null;
		private ButtonCommon btn_close;
		/// <summary>
		/// page_idx is the zero-based current page. The counter shows page_idx + 1 out of page_max,
		/// so index 2 of 5 images reads as 3 and 5.
		/// </summary>
		private int page_idx = 0;
		private int page_max = 0;
		public static IllustratedView Create(string[] imageIds, string[] titles, string[] sub_titles, string[] msgs){
			IllustratedView ret = Sys.UI.Manager.Create<IllustratedView>("Prefabs/Drama/tutorial_illustration_dialog", null, "drama", null, Layer.Overlay);

			ret.Setup(imageIds, titles, sub_titles, msgs);

			return ret;
		}

		private void Awake()
		{
			// The back key is registered from Awake until OnDestroy, which matches the object's
			// lifetime.
			TALVORA.Scene.BackKey.Mount(this);
		}
		private void OnDestroy()
		{
			TALVORA.Scene.BackKey.Unmount(this);
		}
		public void OnBackKey()
		{
			// 閉じるのが押せなければ処理しない.
			if (onClose != null)
			{
				if (btn_close.Btn.interactable)
				{
					onClose();
				}
			}
		}
		private void Setup(string[] imageIds, string[] titles, string[] sub_titles, string[] msgs)
		{
			{
				// Copies the preset close button's size, color and text, and sets its click to
				// call onClose at click time.
				var btn = Peltevex.Common.UI.Dialog.Button.Close;

				// 閉じるを押したら.
				btn.onClick = () =>
				{
					if (onClose != null)
					{
						onClose();
					}
				};

				btn_close = ButtonCommon.Create(btn.size, btn.color, btn.text, btn.onClick, trsButtonRoot);
			}

			page_max = imageIds.Length;

			fnames = new string[imageIds.Length];

			if (fnames.Length > 0)
			{
				for (int i = 0; i < imageIds.Length; i++)
				{
					fnames[i] = Static.GetImageFilePath(Static.Icon.DramaIllustrated, imageIds[i]);
				}
				ImageLoader.Request(image, fnames[0]);
			}

			if (fnames.Length > 1)
			{
				btn_nextpage.onClick.AddListener(() =>
				{
					if (page_idx < fnames.Length)
					{
						page_idx += 1;
						page.text = TALVORA.Text.Manager.GetText("game_num_slash_max", page_idx + 1, page_max);
						ImageLoader.Request(image, fnames[page_idx]);
						btn_backpage.gameObject.SetActive(true);
						if (page_idx == fnames.Length - 1)
						{
							btn_nextpage.gameObject.SetActive(false);
							// Reaching the last page unlocks closing, and it stays unlocked when
							// paging back.
							btn_close.Btn.interactable = true;
						}
						// The title, subtitle and message arrays may be shorter than the image
						// list. A missing entry leaves the previous page's text on screen.
						if (titles.Length > page_idx)
						{
							title.text = titles[page_idx];
						}
						if (sub_titles.Length > page_idx)
						{
							sub_title.text = sub_titles[page_idx];
						}
						if (msgs.Length > page_idx)
						{
							TextManager.SetTextRaw(msg, msgs[page_idx]);
						}
					}
				});
				btn_close.Btn.interactable = false;
			}
			else
			{
				btn_nextpage.gameObject.SetActive(false);
			}

			btn_backpage.onClick.AddListener(() =>
			{
				if (page_idx > 0)
				{
					page_idx -= 1;
					page.text = TALVORA.Text.Manager.GetText("game_num_slash_max", page_idx + 1, page_max);
					ImageLoader.Request(image, fnames[page_idx]);
					btn_nextpage.gameObject.SetActive(true);
					if (page_idx == 0)
					{
						btn_backpage.gameObject.SetActive(false);
					}
					if (titles.Length > page_idx)
					{
						title.text = titles[page_idx];
					}
					if (sub_titles.Length > page_idx)
					{
						sub_title.text = sub_titles[page_idx];
					}
					if (msgs.Length > page_idx)
					{
						TextManager.SetTextRaw(msg, msgs[page_idx]);
					}
				}
			});

			if(titles.Length > 0) {
				title.text = titles[0];
			}

			if(sub_titles.Length > 0) {
				sub_title.text = sub_titles[0];
			}

			if(msgs.Length > 0) {
				TextManager.SetTextRaw(msg, msgs[0]);
			}

			page.text = TALVORA.Text.Manager.GetText("game_num_slash_max", page_idx + 1, page_max);

			// The back button starts hidden because the dialog opens on page 0.
			btn_backpage.gameObject.SetActive(false);
			anim.SetTrigger("entry");
		}
	}
}
