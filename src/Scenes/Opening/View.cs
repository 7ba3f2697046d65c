/*
 * Plays the opening movie from streaming assets into a RawImage and keeps the image at the video's
 * 9:16 height-to-width ratio as the screen rotates. Update watches for the last frame and calls
 * End, which stops the player and fires onFinished. On each switch between portrait and landscape,
 * Update recomputes the image size, hides or shows the message object and reports the new
 * orientation through onScreenOrientation. Taps on the event trigger are passed on as onSkip.
 */
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.UI;
using System;

namespace Peltevex
{
    namespace Scenes
    {
        namespace Opening
        {
			public class View : Utility.MVC.View
			{
				// 動画の幅高さ
				private const float MOVIEW = 960;
				private const float MOVIEH = 540;
				// スクリーンの幅高さ
				private const float SCREENW = 640;
				private const float SCREENH = 1136;
				/// <summary>
				/// 540 / 960 = 0.5625, the image height for each unit of width.
				/// </summary>
				private const float ASPECT = MOVIEH / MOVIEW;
				public Action onFinished;
				public Action onSkip;
				public Action<bool> onScreenOrientation;

				// ======== Inspector 参照 ========
				[SerializeField]
				private Utility.EventTrigger evt;
				[SerializeField]
				private RawImage rimg;
				[SerializeField]
				private GameObject goMsg;

				// ======== 成員 ========
				[SerializeField]
				private VideoPlayer videoPlayer;
				/// <summary>
				/// Once true, Play, Pause and End all return at once, so onFinished cannot fire a
				/// second time.
				/// </summary>
				private bool finished;
				private bool vertical;
				private RectTransform rtrs;

				public View()
				{
				}

				public static View Create()
				{
					var view = Sys.UI.Manager.Create<View>("Prefabs/Opening/" + "opening", null, "opening", null, TALVORA.uGUI.Layer.UI, false);
					view.Setup();
					return view;
				}

				public void Play()
                {
					if(finished)
                    {
						return;
                    }
					videoPlayer.Play();
                }

				public void Pause()
                {
					if (finished)
					{
						return;
					}
					videoPlayer.Pause();
				}

				public void End()
                {
					if (finished)
					{
						return;
					}
					videoPlayer.Stop();
					finished = true;
					if(onFinished != null)
                    {
						onFinished();
                    }
				}

				private void Setup()
				{
					evt.onClick = () =>
					{
						if(onSkip != null)
                        {
							onSkip();
						}
					};
					var path = Application.streamingAssetsPath;
					// Points the player at opening.mp4 in the streaming assets folder.
					videoPlayer.url = path + "/" + "opening" + ".mp4";
				}

				private void Awake()
                {
					// オリジナルのサイズ取得
					rtrs = rimg.canvas.GetComponent<RectTransform>();
				}

				private void Start()
                {
					// 画面サイズに合わせて調整
					var w = rtrs.rect.width;
					// For example, a 640-wide canvas gives a 360-high image.
					var h = w * ASPECT;
					rimg.rectTransform.sizeDelta = new Vector2(w, h);
					vertical = true;
				}

				private void Update()
                {
					// frame is negative before the first frame, so the sign check has to come
					// before the cast to ulong; isPrepared keeps a player that has not loaded from
					// counting as finished.
					if (videoPlayer.frame >= 0 && (ulong)videoPlayer.frame >= videoPlayer.frameCount && finished == false && videoPlayer.isPrepared)
					{
						End();
					}
					if (vertical)
                    {
						if (Screen.width > Screen.height)
                        {
							float w, h;
							float aspect = (float)Screen.height / (float)Screen.width;
							// aspect is height over width. At 1136x640 it is about 0.563, which is
							// at least 0.5625, so width limits the image. A screen at about 0.46
							// falls below 0.5625, so height limits the image.
							if (aspect >= ASPECT)
							{
								// 横がないので幅に合わせる
								w = rtrs.rect.width;
								h = w * ASPECT;
							}
							else
							{
								// 縦がないので高さに合わせる
								h = rtrs.rect.height;
								// 1 / 0.5625 is about 1.778, the width for each unit of height.
								w = h * (1 / ASPECT);
							}
							rimg.rectTransform.sizeDelta = new Vector2(w, h);
							// Flipping the flag makes the resize happen once per rotation instead
							// of every frame.
							vertical = false;
							goMsg.SetActive(false);
							if (onScreenOrientation != null)
							{
								onScreenOrientation(vertical);
							}
						}
					} else
                    {
						if (Screen.width < Screen.height)
                        {
							// 縦に合わせて戻す
							float w, h;
							w = rtrs.rect.width;
							h = w * ASPECT;
							rimg.rectTransform.sizeDelta = new Vector2(w, h);
							vertical = true;
							goMsg.SetActive(true);
							if (onScreenOrientation != null)
							{
								onScreenOrientation(vertical);
							}
						}
					}
				}
			}
		}
	}
}
