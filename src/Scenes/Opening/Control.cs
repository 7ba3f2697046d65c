/*
 * Runs the opening movie. OnStart unlocks screen rotation and creates the View; StartControl hooks
 * the view's skip, finish and orientation callbacks and starts playback only once. A skip tap
 * pauses the movie behind an OK/Cancel dialog whose canvas is sized to the current orientation.
 * When the movie ends, the screen is locked back to portrait, and Update waits until the device
 * really reports a portrait size before moving on to the next scene named in the scene's Argument.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Peltevex
{
    namespace Scenes
    {
        namespace Opening
        {
			public class Control : MonoBehaviour
			{
				private const float RESUME_TIME = 1f;

				private Scene scene_;
				private View view_;
				private Common.UI.Dialog.Control ctrlSkip;
				/// <summary>
				/// Set when playback ends, and cleared by Update once the portrait check passes, so
				/// TransferScene runs one time.
				/// </summary>
				private bool rotate_wait;
				/// <summary>
				/// Keeps a second StartControl, such as one after a stop and start pair, from
				/// restarting playback.
				/// </summary>
				private bool isPlay;
				private bool isVertical;

				public Control()
				{
				}

				public void OnInit()
				{
					isVertical = true;
				}
				
				public void OnStart()
				{
					EnableAutoRotate();
					if(view_ == null)
                    {
						view_ = View.Create();
					}
				}

				public void StartControl()
				{
					view_.onSkip = Skip;
					view_.onFinished = () =>
					{
						if(ctrlSkip != null)
                        {
							// If this close reaches the dialog handler below, -2 matches neither
							// of its branches, so the finished movie is neither ended again nor
							// resumed.
							ctrlSkip.Close(-2);
							ctrlSkip = null;
						}
						DisableAutoRotate();
						rotate_wait = true;
					};
					view_.onScreenOrientation = (bool vertical) => 
					{ 
						isVertical = vertical;
						if (ctrlSkip != null && ctrlSkip.View != null)
                        {
							var comp = ctrlSkip.View.GetComponent<CanvasScaler>();
							if (isVertical)
                            {
								// Portrait uses 640x1136 and landscape uses 1136x640, the same
								// screen size that View uses for portrait.
								comp.referenceResolution = new Vector2(640, 1136);
							}
							else
                            {
								comp.referenceResolution = new Vector2(1136, 640);
							}
						}
					};
					if(isPlay == false)
                    {
						view_.Play();
						isPlay = true;
					}
				}

				public void StopControl()
				{
					view_.onSkip = null;
					view_.onFinished = null;
					view_.onScreenOrientation = null;
				}
				
				public void OnEnd()
				{
				}

				public void Skip()
                {
					// Only one skip dialog can be open at a time; further taps while it is open do
					// nothing.
					if(ctrlSkip != null)
                    {
						return;
					}
					view_.Pause();
					ctrlSkip = new Common.UI.Dialog.Control(null, TALVORA.Text.Manager.GetText("opening_skip_msg"),
						null, (int _idx) =>
						{
							// Button 1 confirms the skip and ends the movie; 0 and -1 resume
							// playback.
							if (_idx == 1)
							{
								view_.End();

							} else if (_idx == 0 || _idx == -1)
							{
								view_.Play();
							}
							ctrlSkip = null;
						}, Common.UI.Dialog.Size.Auto, Common.UI.Dialog.Button.OkCancel);
					// Only landscape needs a change here, because later rotations while the dialog
					// is open are handled by onScreenOrientation.
					if(isVertical == false)
                    {
						var comp = ctrlSkip.View.GetComponent<CanvasScaler>();
						comp.referenceResolution = new Vector2(1136, 640);
					}
				}

				private void EnableAutoRotate()
                {
					// 縦・横可
					Screen.autorotateToPortrait = true;
					Screen.autorotateToLandscapeLeft = true;
					Screen.autorotateToLandscapeRight = true;
					Screen.autorotateToPortraitUpsideDown = true;

					// 起動時の向きに応じて動的に変更
					Screen.orientation = ScreenOrientation.AutoRotation;
				}

				private void DisableAutoRotate()
                {
					// 縦のみ可
					Screen.autorotateToPortrait = true;
					Screen.autorotateToLandscapeLeft = false;
					Screen.autorotateToLandscapeRight = false;
					Screen.autorotateToPortraitUpsideDown = false;

					// 縦固定
					Screen.orientation = ScreenOrientation.Portrait;
				}

				private void TransferScene()
                {
					// With no Argument the id stays empty, and OnNextScene treats an empty id as
					// going back.
					var attr = Sys.Scene.Attribute.NoReturnNoAnim;
					string id = string.Empty;
					if (scene_.arg != null)
					{
						id = scene_.arg.nextScene;
						attr.arg = scene_.arg.nextArg;
					}
					scene_.OnNextScene(id, attr);
				}

				private void Update()
                {
					if(rotate_wait)
                    {
						// Checks the real screen size each frame instead of relying on the
						// orientation request, so the next scene starts only once the display is
						// actually portrait.
						if (Screen.width < Screen.height)
						{
							rotate_wait = false;
							TransferScene();
						}
                    }
				}
			}
		}
	}
}
