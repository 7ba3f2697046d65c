/*
 * Runs an AR scene: a camera shot is sent to the Google Cloud Vision API, and when a returned
 * label or web entity matches a keyword in the model, a character is summoned onto a detected AR
 * plane. A short talk with a tap, swipe, approach or photo request then follows. The talk is a
 * phase machine in m_phase, advanced mainly by presses on the talk view's back panel and timed in
 * Update through m_phaseWait. Plane events are subscribed only after detection, from the
 * DetectionEnd press or the fourth tutorial drama. Flags shared by callbacks, coroutines and
 * OnApplicationPause let work begun before a permission prompt finish on resume.
 */
using TALVORA.Ab;
using TALVORA.Common;
using TALVORA.uGUI;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using GoogleARCoreInternal;
using UnityEngine;
using Peltevex.Common.AR;
using Peltevex.Common.TouchPoint;
using Peltevex.Common.UI;
using Peltevex.Common.UI.Dialog;
using Peltevex.Game.Drama;
using Peltevex.Http.AR;
using Peltevex.Scenes.AR;
using Peltevex.Sound;
using Peltevex.Sys.Scene;
using Peltevex.Sys.Sound.BGM;
using Peltevex.Sys.Sound.SE;
using Peltevex.Sys.UI;
using Peltevex.Utility;
using ScreenCapture = Peltevex.Common.AR.Capture.ScreenCapture;

namespace Peltevex.Scenes.ARTalkTGS
{
    /// <summary>
    /// OnInit changes quality settings, OnStart loads prefabs and creates the views, and
    /// StartControl wires the view callbacks and starts the permission checks. StartControl
    /// dereferences view_ and talkView_, so OnStart must have run before it. Unity itself calls
    /// Update, OnApplicationPause, OnApplicationQuit and OnDestroy.
    /// </summary>
    public class Control : MonoBehaviour
    {
        /// <summary>
        /// Tutorial steps, moved on with Next() after each drama. Fourth is also where the tutorial
        /// resumes when its first part is already finished, skipped, or a stored target is resumed.
        /// </summary>
        public enum ARTutorialState
        {
            None = 0,
            First,
            Second,
            Third,
            Fourth,
            Fifth,
            Sixth,
            Finish
        }
		/// <summary>
		/// Shadow distance used while this scene runs. OnInit saves the previous value and
		/// OnDestroy restores it. SkitEnd also uses this constant as the factor of 100 in the
		/// photo-request chance.
		/// </summary>
		private const float ShadowDistanceForAR = 100f;
        
        /// <summary>
        /// Read only in OnApplicationPause, and that branch runs only when this is non-null.
        /// </summary>
        private Scene scene_ = null;

        private Model model_ = null;
        private View view_ = null;

        /// <summary>
        /// Target coordinates read in OnStart from the text table and measured against by
        /// IsInPlace. They stay 0 when the text does not parse.
        /// </summary>
        private float PLACE_LAT = 0f;
        private float PLACE_LON = 0f;

        private TalkView talkView_ = null;
        /// <summary>
        /// Created once in ARInit. Update keeps its session disabled until a target is recognised,
        /// and it is enabled by the DetectionEnd press or the Fourth tutorial drama.
        /// </summary>
        private ARController m_arCtrl = null;
        /// <summary>
        /// Maps each AR plane to the decoration drawn for it. AddPlane fills it and RemovePlane
        /// prunes it, ShowCorp hides and restores every value around a photo, and OnDestroy
        /// destroys them all.
        /// </summary>
        private Dictionary<ARPlane, RecognizedArea> m_trackedPlane = new Dictionary<ARPlane, RecognizedArea>();
        private Camera m_firstPersonCamera = null;

        //<title>検出処理</title>
        private bool isCheckingCameraPermission = false;
        /// <summary>
        /// Set while a runtime permission prompt is open. OnApplicationPause reads it when the app
        /// returns to the foreground and clears it.
        /// </summary>
        private bool isCheckingLocationPermission = false;
		/// <summary>
		/// True once a target is matched or a stored one is resumed. Until then Update keeps the AR
		/// session disabled.
		/// </summary>
		private bool is_recognition = false;
		/// <summary>
		/// Blocks a second capture while a Vision request runs. It is cleared on request failure,
		/// on no match, and when the matched talk opens.
		/// </summary>
		private bool is_imageChecking = false;
        /// <summary>
        /// Prefab templates loaded lazily from asset bundles and instantiated later, so one load
        /// serves every plane and the summoned model.
        /// </summary>
        private GameObject m_original_plane = null;
        private GameObject m_lightRoot = null;
        private GameObject m_reflection = null;
        private GameObject m_original_recall_effect = null;
        private GameObject m_original_call_effect = null;
        private GameObject m_original_shadow = null;
        /// <summary>
        /// Overwritten in OnInit with the current shadow distance, so 3.0 only remains if OnInit
        /// never ran.
        /// </summary>
        private float m_shadowDistanceBackup = 3.0f;

        //<title>召喚</title>
        private bool is_loc_initializing = false;
        /// <summary>
        /// Anchor holding the summoned model. Non-null means the summon already happened, which
        /// IsSummoningDemon and the DevilSummon case both test.
        /// </summary>
        private ARAnchorManager m_anchorMan = null;
        private ModelView m_modelView = null;
        /// <summary>
        /// Current talk phase. Update compares it with m_befPhase each frame and restarts
        /// m_phaseWait whenever it changes.
        /// </summary>
        private Control.TalkPhase m_phase = Control.TalkPhase.Start;
        /// <summary>
        /// Seconds since the last phase change, advanced in Update. Press and release handling
        /// ignore input until it reaches 1, so the press that caused a change cannot also drive the
        /// next phase.
        /// </summary>
        private float m_phaseWait = 0f;
        /// <summary>
        /// Chosen in SkitEnd: true means a photo request and false a skinship request. Update uses
        /// it to pick the photo or skinship reaction line.
        /// </summary>
        private bool isCameraFlg = false;
        private Control.TalkPhase m_befPhase = Control.TalkPhase.Start;
        /// <summary>
        /// Set when location start fails while the status reads Initializing. Update then restarts
        /// location on every frame the status reads Stopped.
        /// </summary>
        private bool is_locationInitWait = false;
        /// <summary>
        /// The matched entry with the character, its lines and request settings. Nearly every talk
        /// step dereferences it, so those steps must only run after a match.
        /// </summary>
        private SCBD m_data = null;
        /// <summary>
        /// Outcome of the current request, set to SCORE_PLUS or SCORE_MINUS. RequestEnd treats any
        /// value above zero as success.
        /// </summary>
        private int m_score = 0;
        /// <summary>
        /// Index into m_skits, the pages of the current line as split by SetSkit. Each accepted
        /// press moves to the next page before the phase logic runs.
        /// </summary>
        private int m_nowSkit = 0;
        private string[] m_skits = { string.Empty };
        /// <summary>
        /// Results of the last Vision call, kept separately for label detection and web detection
        /// and cleared before each parse.
        /// </summary>
        private List<LabelAnnotation> m_responses = new List<LabelAnnotation>();
        private List<WebEntities> m_webResponses = new List<WebEntities>();

        /// <summary>
        /// True while a dialog from this class is open. OnClickBackBtn ignores presses while it is
        /// set, so only one back dialog can appear.
        /// </summary>
        private bool isBackDialogShow = false;
        /// <summary>
        /// CaptureSend sets this from the detection shot, and the save callback replaces it with
        /// the photo to save. The Twitter post and the save retried on resume both read it.
        /// </summary>
        private Texture2D m_texture = null;
        private StampCardView m_stampView = null;
        private GameObject m_corporation = null;
        /// <summary>
        /// Enabled only during ShowCorp, so the overlay appears in the saved photo and not on the
        /// live screen.
        /// </summary>
        private Canvas m_corporation_canvas = null;


        /// <summary>
        /// Blocks a second save or a Twitter post while a save runs. Both save callbacks clear it.
        /// </summary>
        private bool isSaving = false;
        /// <summary>
        /// Set when saving has to wait for library permission. OnApplicationPause then retries the
        /// save on resume.
        /// </summary>
        private bool isCheckingLibraryPermission = false;
        /// <summary>
        /// Set when ARInit ran during an ARCore lifecycle reset. Update calls ARInit again once the
        /// reset is over and skips the rest of its work until then.
        /// </summary>
        private bool isARInitWait = false;
        /// <summary>
        /// True while the out-of-sight line replaces the request text. Presses are ignored while it
        /// is set.
        /// </summary>
        private bool isShowScreenOutText = false;
        /// <summary>
        /// False for the first Vision request, which uses label detection. It turns true for one
        /// retry with web detection when nothing matched at the event place.
        /// </summary>
        private bool isWebCheck = false;

        //TGS用
        private ARTutorialState _arTutorialState = ARTutorialState.None;
        /// <summary>
        /// When true, plane detection, DetectionEnd and the summon end hand control to
        /// ContinueTutorial instead of moving on by themselves.
        /// </summary>
        private bool isTutorial = false;
        /// <summary>
        /// True between a back-panel press and its release. Update then moves the hand cursor to
        /// the touch or mouse position.
        /// </summary>
        private bool isTouch = false; 
        /// <summary>
        /// Channel of the looping search sound, or -1 when none is playing. It is stopped when the
        /// Vision response arrives or the object is destroyed.
        /// </summary>
        private int m_searching_se_chanel = -1;

        /// <summary>
        /// IsInPlace counts the device as at the target when the distance is below this, in
        /// whatever units GetDistance returns.
        /// </summary>
        private const float PLACE_RADIUS = .5f;
        private const int SCORE_PLUS = 2;
        private const int SCORE_MINUS = -2;
        /// <summary>
        /// Grade thresholds for the summon effect. A grade below 39 uses effect 00, 39 to 58 uses
        /// 01, 59 to 78 uses 02, and 79 or more uses 03; for example grade 60 loads effect 02.
        /// </summary>
        private const int GRADE_0 = 39;
        private const int GRADE_1 = 59;
        private const int GRADE_2 = 79;
        private const float AUTO_WAIT_TIME = 3f;

		/// <summary>
		/// Same condition as the anchor check in the DevilSummon case of the touch switch.
		/// </summary>
		private bool IsSummoningDemon{
			get{ return m_anchorMan != null; }
		}
	/// <summary>
	/// Values line up with m_data.skinship_type as tested in the RequestDialogWait case: 0 tap, 1
	/// swipe, 2 approach.
	/// </summary>
	public enum SkinshipType
	{
		Tap = 0,
		Swipe,
		Approach,
	}
	
        /// <summary>
        /// Raises graphics quality, creates a GameObject holding the Twitter kit initialiser, and
        /// swaps in the AR shadow distance. OnApplicationQuit undoes the quality change and
        /// OnDestroy undoes the shadow change.
        /// </summary>
        public void OnInit()
        {
            ARController.SetGraphicsQualityHigh();

			GameObject recitation = new GameObject("TwitterInit");
            recitation.AddComponent<TwitterKit.Internal.TwitterInit>();

			// The backup is taken before the overwrite so that OnDestroy restores the value the
			// rest of the app used.
			m_shadowDistanceBackup = QualitySettings.shadowDistance;
			QualitySettings.shadowDistance = ShadowDistanceForAR;
        }
        
        /// <summary>
        /// Starts the scene music, reads the target coordinates and creates each view only once.
        /// The null checks let it run again without duplicating views or reloading prefabs.
        /// </summary>
        public void OnStart()
        {
            Peltevex.Sys.Sound.BGM.Player.DownloadAndPlay("bgm_facility", false);

            // The invariant culture makes text such as 35.68 parse the same on devices whose
            // locale uses a comma as the decimal separator. If parsing fails, TryParse leaves the
            // field at 0.
            float.TryParse(TALVORA.Text.Manager.GetText("ar_talk_lat_0"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out PLACE_LAT);
            float.TryParse(TALVORA.Text.Manager.GetText("ar_talk_lon_0"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out PLACE_LON);

            // Prefabs are loaded only on the first run, when no view exists yet.
            if (view_ == null)
            {
                //初回
                if (m_original_plane == null)
                {
                    m_original_plane = (GameObject)TALVORA.Ab.Manager.LoadAsset("eff_ar_deco_recognized.prefab");
                }
                if (m_original_recall_effect == null)
                {
                    m_original_recall_effect = (GameObject)TALVORA.Ab.Manager.LoadAsset("eff_summon_recall_devil.prefab");
                }
                if (m_original_shadow == null)
                {
                    m_original_shadow = (GameObject)TALVORA.Ab.Manager.LoadAsset("ar_shadow.prefab");
                }
                view_ = View.Create(model_);
            }
            
            // The talk view and the stamp card start hidden. MatchRecognition, the resume dialog
            // and the stamp button show them later.
            if (talkView_ == null)
            {
                talkView_ = TalkView.Create();
                talkView_.gameObject.SetActive(false);
            }

            if (m_stampView == null)
            {
                m_stampView = StampCardView.Create(model_);
                m_stampView.gameObject.SetActive(false);
            }

            if (m_corporation == null)
            {
                // Created under the view, then moved to the view's parent so it becomes a sibling
                // of the main UI rather than its child.
                m_corporation = Peltevex.Sys.UI.Manager.Create("Prefabs/AR/corporation_txt_img", view_.transform, "ar", null, Layer.UI, false);
                m_corporation.transform.SetParent(view_.transform.parent);
                m_corporation_canvas = m_corporation.GetComponent<Canvas>();
            }
        }
        
        /// <summary>
        /// Turns off the global touch point view and wires every button callback of both views. It
        /// then starts AR at once if camera permission is held, or requests that permission.
        /// </summary>
        public void StartControl()
        {
            Peltevex.Common.TouchPoint.View.Enabled = false;

            // Detection capture is ignored while a request runs. Otherwise it starts the searching
            // sound, hides the hint text and captures the screen together with the given UI
            // canvas.
            view_.onClickCaptureBtn = (ui_canvas) =>
            {
                if (is_imageChecking)
                    return;

                // The channel is kept so that requestVisionAPI can stop the loop when the response
                // arrives.
                m_searching_se_chanel = Peltevex.Sys.Sound.SE.Player.Play(SE_SYS_CMN.AR_NEGO_SEACHING_LOOP);
                is_imageChecking = true;
                view_.TextOut();
                StartCoroutine(CameraImageRecognition(ui_canvas));
            };

            view_.UIEntry();

            view_.onClickBackBtn = () => { OnClickBackBtn(); };
            view_.onClickStampCardBtn = () =>
            {
                m_stampView.gameObject.SetActive(true);
                m_stampView.Entry();
            };

            talkView_.onClickBackBtn = () => { OnClickBackBtn(); };
            // A photo capture only counts when the model is on screen. It then hides fly texts and
            // the button, enters RequestPhotoSaving and takes the shot through ShowCorp.
            talkView_.onClickCaptureBtn = (ui_canvas) =>
            {
                if (m_modelView.isCameraShow())
                {
                    Peltevex.Common.UI.FlyText.View.Clear();
                    talkView_.CaptureButtonOut();
                    m_phase = Control.TalkPhase.RequestPhotoSaving;
                    StartCoroutine(ShowCorp(ui_canvas));
                }
                else
                {
                    // When the model is off screen, the model view is disabled and a fly text
                    // tells the player the character is out of view.
                    talkView_.isConfirmShow = false;
                    m_modelView.enabled = false;
                    Peltevex.Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("ar_error_outside_devil"));
                }
            };
            
            // Stores the texture so OnApplicationPause and the Twitter post can reuse it. Without
            // library permission, the save is done on resume instead of here.
            talkView_.onClickSaveBtn = (cap_texture) =>
            {
                if (!isSaving)
                {
                    isSaving = true;
                    m_texture = cap_texture;
                    
                    if (!ScreenCapture.HasPermission())
                    {
                        isCheckingLibraryPermission = true;
                        ScreenCapture.GetPermission();
                    }
                    else
                    {
                        // Both callbacks clear isSaving. On success, the save screen closes after
                        // the dialog.
                        StartCoroutine(ScreenCapture.SaveImage(cap_texture,
                            () =>
                            {
                                ShowCommonDialog(TALVORA.Text.Manager.GetText("ar_dialg_saved"), () =>
                                {
                                    talkView_.OnClickImageSaveCancelBtn();
                                });

                                isSaving = false;
                            },
                            () =>
                            {
                                ShowCommonDialog(TALVORA.Text.Manager.GetText("ar_library_permission_error"));
                                isSaving = false;
                            }
                        ));
                    }
                }
            };

            // Cancel on the photo screen re-enables the model and scores the photo request as a
            // success, entering RequestFeelWait just as a correct tap does.
            talkView_.onClickCancelBtn = () =>
            {
                m_modelView.enabled = true;
                talkView_.RequestOut();
                talkView_.RequestTitleOut(TALVORA.Text.Manager.GetText("battle_devil_talk"), m_data.devil.name, m_data.devil.race);

                m_score = SCORE_PLUS;
                m_modelView.ShowFeel(m_score);
                m_phase = Control.TalkPhase.RequestFeelWait;
            };

            // Reuses an existing Twitter session when there is one; otherwise it logs in and
            // composes from the login callback. A login error is only logged.
            talkView_.onClickTwitterBtn = () =>
            {
                if (!isSaving)
                {
                    TwitterKit.Unity.Twitter.Init();
                    TwitterKit.Unity.TwitterSession session = TwitterKit.Unity.Twitter.Session;
                    if (session != null)
                    {
                        LoginCompleteWithCompose(session);
                    }
                    else
                    {
                        TwitterKit.Unity.Twitter.LogIn(LoginCompleteWithCompose,
                            (TwitterKit.Unity.ApiError error) =>
                            {
                                Debug.Log("ErrorMessage:" + error.message);
                            }
                        );
                    }
                }
            };
            
            // With camera permission, AR starts now. If the request cannot even be shown, an error
            // dialog sends the player back; otherwise OnApplicationPause finishes the check when
            // the prompt closes.
            if (Peltevex.Common.AR.Permission.HasCameraPermission())
            {
                ARInit();
            }
            else
            {
                isCheckingCameraPermission = true;
                if (!Peltevex.Common.AR.Permission.RequestCameraPermission())
                {
                    isCheckingCameraPermission = false;
                    ShowCommonDialog(TALVORA.Text.Manager.GetText("ar_camera_permission_error"), () =>
                    {
                        Peltevex.Sys.Scene.Manager.Back();
                    });
                }
            }
        }
        
        /// <summary>
        /// Turns the global touch point view back on after StartControl turned it off.
        /// </summary>
        public void StopControl()
        {
            Peltevex.Common.TouchPoint.View.Enabled = true;
        }

        public void OnEnd()
        {
        }

        /// <summary>
        /// Unsubscribes the plane events and disables AR before the anchor object is destroyed.
        /// </summary>
        public void OnOverrideDestroy()
        {

            if (m_arCtrl != null)
            {
                m_arCtrl.PlaneAddEvent -= AddPlane;
                m_arCtrl.PlaneUpdateEvent -= UpdatePlane;
                m_arCtrl.PlaneRemoveEvent -= RemovePlane;
                
                m_arCtrl.ARDisable();
            }

            if (m_anchorMan != null)
            {
                Destroy(m_anchorMan.gameObject);
            }

        }


        #region 戻るボタン押下処理
        /// <summary>
        /// Back is ignored during the two success phases and while any dialog from this class is
        /// open. Choosing OK records the current target id through TalkPlayerPrefs, when there is
        /// one, and then leaves the scene.
        /// </summary>
        public void OnClickBackBtn()
        {
            if (m_phase == TalkPhase.TalkSuccess)
            {
                return;
            }

            if (m_phase == TalkPhase.TalkSuccess_Closing)
            {
                return;
            }

            if (isBackDialogShow)
            {
                return;
            }

            // The flag is set before the dialog is built, so a quick second press opens no second
            // dialog. Cancel clears it again.
            isBackDialogShow = true;

            var cancel = new Button();
            cancel.color = ButtonCommon.Color.Blue;
            cancel.size = ButtonCommon.Size.Medium;
            cancel.text = TALVORA.Text.Manager.GetText("common_cancel");
            cancel.onClick = () =>
            {
                isBackDialogShow = false;
            };
            
            var ok = new Button();
            ok.color = ButtonCommon.Color.Yellow;
            ok.size = ButtonCommon.Size.Medium;
            ok.text = TALVORA.Text.Manager.GetText("common_ok");
            ok.onClick = () =>
            {
                if (m_data != null)
                {
                    Peltevex.Common.AR.TalkPlayerPrefs.SaveDetectingDevil(m_data.id);
                }

                Peltevex.Sys.Scene.Manager.Back();
            };

            Common.UI.Dialog.View.Create(string.Empty, TALVORA.Text.Manager.GetText("ar_talk_dialog_back"), null, Size.Auto, Layer.Overlay,
                        cancel, ok
                        );
        }
        #endregion

        #region Twitter連携実装
        /// <summary>
        /// Writes the last captured texture as a PNG under persistentDataPath and opens the compose
        /// screen with that file URL, the message and the hashtag from the text table. When
        /// m_texture is null, nothing is written and the path is passed unchanged. Success shows a
        /// dialog; failure and cancel are only logged.
        /// </summary>
        public void LoginCompleteWithCompose(TwitterKit.Unity.TwitterSession session)
        {
            string path = "file://" + UnityEngine.Application.persistentDataPath + "/Screenshot.png";
            if (m_texture != null)
            {
                var bytes = m_texture.EncodeToPNG();
                File.WriteAllBytes(Application.persistentDataPath + "/Screenshot.png", bytes);
            }

            TwitterKit.Unity.Twitter.Compose(session, path,
                TALVORA.Text.Manager.GetText("ar_twitter_text"), new[] {TALVORA.Text.Manager.GetText("ar_twitter_hashtag")},
                (tweetId) =>
                {
                    ShowCommonDialog(TALVORA.Text.Manager.GetText("ar_dialog_posted"));
                    Debug.Log("Tweet Success, tweetId=" + tweetId);
                },
                (TwitterKit.Unity.ApiError error) =>
                {
                    Debug.Log("Tweet Failed " + error.message);
                },
                () =>
                {
                    Debug.Log("Compose cancelled");
                });
        }
        #endregion
        
        /// <summary>
        /// The hardware back key follows the same rules as the on-screen back button.
        /// </summary>
        public void OnBackKey()
        {
            OnClickBackBtn();
        }

        /// <summary>
        /// Shows a one-button dialog. isBackDialogShow stays true until the dialog closes, which
        /// also blocks the back button, and the optional callback runs after the flag is cleared.
        /// </summary>
        private void ShowCommonDialog(string text, System.Action callback = null)
        {
            isBackDialogShow = true;

            Button b = new Button();
            b.color = ButtonCommon.Color.Blue;
            b.size = ButtonCommon.Size.Medium;
            b.text = TALVORA.Text.Manager.GetText("common_close");
            b.onClick = () =>
            {
                isBackDialogShow = false;

                if (callback != null)
                {
                    callback();
                }
            };

            Common.UI.Dialog.View.Create(string.Empty, text, null, Size.Auto, Layer.Overlay, b);
        }

        /// <summary>
        /// Does anything only while no AR controller exists, so later calls from Update or Invoke
        /// do nothing once AR is set up. It creates the controller and reflection probe, offers to
        /// resume a stored target or else shows the detection hint and tutorial, and then starts
        /// location services.
        /// </summary>
        private void ARInit()
		{
			if( m_arCtrl == null )
			{
				//ARCore のリセット処理が入った場合、ZXingScannerView処理後フレームワークで初期化したい
				if( LifecycleManager.Instance.isNowReset ){
					// Deferred: Update polls isNowReset and calls ARInit again once the reset is
					// over.
					isARInitWait = true;
					return;
				}

				m_arCtrl = ARController.CreateWithName("ARRoot");
				m_firstPersonCamera = m_arCtrl.m_firstPersonCamera;
				if (m_reflection == null)
				{
					m_reflection = (GameObject)Instantiate(Resources.Load("Prefabs/AR/ar_reflection_probe"), m_firstPersonCamera.transform);
				}

				// -1 means no stored target. If a stored id has no saved entry in the model,
				// neither the resume dialog nor the detection hint is shown.
				int talkingDevil = Peltevex.Common.AR.TalkPlayerPrefs.GetTalkingDevil();
				if (talkingDevil != -1)
				{
					SCBD data = model_.GetSavedDevil(talkingDevil);
					if (data != null)
					{
						isBackDialogShow = true;

						Button cancel = new Button();
						cancel.color = ButtonCommon.Color.Blue;
						cancel.size = ButtonCommon.Size.Medium;
						cancel.text = TALVORA.Text.Manager.GetText("common_cancel");
						// Declining clears the stored target and starts the tutorial when it is
						// unfinished.
						cancel.onClick = () =>
						{
							isBackDialogShow = false;
							if (!Peltevex.Common.AR.TalkPlayerPrefs.isFinishTutorial())
							{
								SetTutorial(0);
							}
							Common.AR.TalkPlayerPrefs.DeleteDetectingDevil();
						};

						Button ok = new Button();
						ok.color = ButtonCommon.Color.Yellow;
						ok.size = ButtonCommon.Size.Medium;
						ok.text = TALVORA.Text.Manager.GetText("common_ok");
						// Accepting restores the stored target and goes straight to DetectionEnd,
						// skipping capture and recognition. The steps match MatchRecognition,
						// except that the phase changes at once and no confirm image is shown.
						ok.onClick = () =>
						{
							isBackDialogShow = false;
							m_data = data;
							Common.AR.TalkPlayerPrefs.SaveDetectingDevil(m_data.id);

							talkView_.SetUpDevilSeed(m_data.devil.grade);
							// Same grade-to-effect choice as OnSuccessRecognition. An effect is
							// only loaded when none was loaded before, so the first grade seen in
							// this object decides it.
							if (m_original_call_effect == null) {
								if (m_data.devil.grade < GRADE_0)
								{
									m_original_call_effect = (GameObject)TALVORA.Ab.Manager.LoadAsset("eff_ar_summon_devil_00.prefab");
								}
								else if (m_data.devil.grade < GRADE_1)
								{
									m_original_call_effect = (GameObject)TALVORA.Ab.Manager.LoadAsset("eff_ar_summon_devil_01.prefab");
								}
								else if (m_data.devil.grade < GRADE_2)
								{
									m_original_call_effect = (GameObject)TALVORA.Ab.Manager.LoadAsset("eff_ar_summon_devil_02.prefab");
								}
								else
								{
									m_original_call_effect = (GameObject)TALVORA.Ab.Manager.LoadAsset("eff_ar_summon_devil_03.prefab");
								}
							}
							is_imageChecking = false;
							is_recognition = true;
							view_.UIOut();
							talkView_.gameObject.SetActive(true);
							talkView_.UIEntry();
							SetSkit(m_data.serif_detect_success);
							m_phase = Control.TalkPhase.DetectionEnd;
							talkView_.TextEntry(m_skits[m_nowSkit], TALVORA.Text.Manager.GetText("ar_talk_devil_name_hidden"));

							talkView_.BackTouchHandler.onPointerDown += OnUIBackTouchDown;
							talkView_.BackTouchHandler.onPointerUp += OnUIBackTouchUp;
							m_phaseWait = 0f;

							talkView_.EntryDevilSeed();
							Peltevex.Sys.Sound.SE.Player.Play(SE_SYS_CMN.AR_NEGO_APR_DVL_SOUL);

							// An unfinished tutorial resumes at the Fourth step, where a drama
							// starts the plane search.
							if (!Peltevex.Common.AR.TalkPlayerPrefs.isFinishTutorial())
							{
								isTutorial = true;
								_arTutorialState = ARTutorialState.Fourth;
							}
						};

						Common.UI.Dialog.View.Create(string.Empty, TALVORA.Text.Manager.GetText("ar_talk_dialog_start"), null, Size.Auto, Layer.Overlay, cancel, ok);
					}
				}
				else
				{
					if (!Peltevex.Common.AR.TalkPlayerPrefs.isFinishTutorial())
					{
						SetTutorial(0);
					}
					view_.TextEntry(TALVORA.Text.Manager.GetText("ar_talk_detection_hint"));
				}

				// When StartLocation fails while the status is Initializing, Update keeps
				// restarting location if it stops. Without permission, the result of the request
				// is handled on resume through isCheckingLocationPermission.
				if (Peltevex.Common.AR.Permission.HasLocationPermission())
				{
					if (!Peltevex.Common.AR.Location.StartLocation())
					{
						if (Peltevex.Common.AR.Location.GetStatus() == LocationServiceStatus.Initializing)
						{
							is_locationInitWait = true;
						}
					}
				}
				else
				{
					isCheckingLocationPermission = true;
					if (Peltevex.Common.AR.Permission.RequestLocationPermission())
					{
						if (!Peltevex.Common.AR.Location.StartLocation())
						{
							if (Peltevex.Common.AR.Location.GetStatus() == LocationServiceStatus.Initializing)
							{
								is_locationInitWait = true;
							}
						}
					}
				}
			}
        }

        /// <summary>
        /// Waits for the end of the frame so the capture sees a fully rendered screen, then passes
        /// the resulting sprite to CaptureSend.
        /// </summary>
        private IEnumerator CameraImageRecognition(Canvas canvas = null)
        {
            yield return new WaitForEndOfFrame();
            StartCoroutine(ScreenCapture.GetCapture((sprite) =>
            {
                StartCoroutine(CaptureSend(sprite));
            }, canvas));
        }

        /// <summary>
        /// Keeps the sprite's texture and shows the processing UI with the captured image. After
        /// one more frame it sends the image to requestVisionAPI as base64 JPEG.
        /// </summary>
        private IEnumerator CaptureSend(Sprite sprite)
        {
            yield return new WaitForEndOfFrame();

            m_texture = sprite.texture;
            
            view_.ProcessingEntry();
            view_.CenterDialogEntry();
            view_.SetCenterMessage(TALVORA.Text.Manager.GetText("ar_talk_detecting"));
            view_.ConfirmEntry(m_texture);
            
            // Waiting a frame lets the processing UI be drawn before the encode runs.
            yield return new WaitForEndOfFrame();

            byte[] jpg = m_texture.EncodeToJPG();
            string encode = System.Convert.ToBase64String(jpg);
            StartCoroutine(requestVisionAPI(encode));
        }

        const string API_KEY = "YOUR_API_KEY";
        /// <summary>
        /// requestVisionAPI builds the request URL by appending API_KEY to this base.
        /// </summary>
        const string GCV_URL_BASE = "https://vision.googleapis.com/v1/images:annotate?key=";

        /// <summary>
        /// Builds one annotate request with the image and a single feature, capped at 10 results,
        /// and posts it as JSON. The feature is label detection by default and web detection when
        /// isWebCheck is set. Once the request completes, it stops the search sound. It then fills
        /// m_responses and m_webResponses and calls OnSuccessRecognition, or calls
        /// OnErrorRecognition with the error text.
        /// </summary>
        public IEnumerator requestVisionAPI(string base64Image)
        {
            string url = GCV_URL_BASE + API_KEY;
            requestBody requests = new requestBody();
            requests.requests = new List<AnnotateImageRequest>();
            AnnotateImageRequest request = new AnnotateImageRequest();
            request.image = new Image();
            request.image.content = base64Image;
            request.features = new List<Feature>();
            Feature feature = new Feature();
            if(isWebCheck){
                // The enum name itself is sent, so the FeatureType names must match the API's
                // feature type strings exactly.
                feature.type = FeatureType.WEB_DETECTION.ToString();
            }else{
                feature.type = FeatureType.LABEL_DETECTION.ToString();
            }
            feature.maxResults = 10;
            request.features.Add(feature);
            requests.requests.Add(request);
            // JsonUtility serialises the public fields of the Serializable classes below, so their
            // field names become the JSON keys: requests, then image with content, then features
            // with type and maxResults.
            string jsonRequestBody = JsonUtility.ToJson(requests);

            UnityEngine.Networking.UnityWebRequest webRequest = new UnityEngine.Networking.UnityWebRequest(url, "POST");
            byte[] postData = System.Text.Encoding.UTF8.GetBytes(jsonRequestBody);
            webRequest.uploadHandler = new UnityEngine.Networking.UploadHandlerRaw(postData);
            webRequest.downloadHandler = new UnityEngine.Networking.DownloadHandlerBuffer();
            webRequest.SetRequestHeader("Content-Type", "application/json");

            var operation = webRequest.SendWebRequest();
            // Yielding null resumes the coroutine once per frame until the request is done, so the
            // frame loop keeps running meanwhile.
            while (!operation.isDone)
            {
                yield return null;
            }
            if(m_searching_se_chanel != -1){
                Peltevex.Sys.Sound.SE.Player.Stop(m_searching_se_chanel);
                m_searching_se_chanel = -1;
            }

            if (webRequest.error == null)
            {
                ResponseClass json = JsonUtility.FromJson<ResponseClass>(webRequest.downloadHandler.text);
                
                // Both lists are cleared first, so a web-detection retry does not keep the label
                // results of the first call.
                m_responses.Clear();
                m_webResponses.Clear();
                for (int i = 0; i < json.responses.Count; ++i)
                {
                    Response response = json.responses[i];
                    for (int j = 0; j < response.labelAnnotations.Count; ++j)
                    {
                        m_responses.Add(response.labelAnnotations[j]);
                    }

                    // Web entities come only from a web detection response, hence the null checks
                    // before reading them.
                    if (response.webDetection != null && response.webDetection.webEntities != null)
                    {
                        for (int j = 0; j < response.webDetection.webEntities.Count; ++j)
                        {
                            m_webResponses.Add(response.webDetection.webEntities[j]);
                        }
                    }
                }

                OnSuccessRecognition();
            }
            else
            {
                OnErrorRecognition(webRequest.error);
            }
        }

        /// <summary>
        /// Hides the processing UI, allows a new capture, shows one of two failure texts at random,
        /// and reloads the scene after 3 seconds.
        /// </summary>
        private void OnErrorRecognition(string error)
        {
            view_.ProcessingOut();
            is_imageChecking = false;

            string title_text = string.Empty;

            // Range(0, 1000) yields 0 to 999 and % 2 reduces that to 0 or 1. The key is therefore
            // ar_talk_detection_failure_0 or ar_talk_detection_failure_1, each about half the
            // time.
            int num = UnityEngine.Random.Range(0, 1000) % 2;
            title_text = TALVORA.Text.Manager.GetText("ar_talk_detection_failure_" + num);
            view_.SetCenterMessage(title_text, TALVORA.Text.Manager.GetText("ar_talk_detection_failure_title"), false);
            StartCoroutine(ReloadScene(3f));
        }
        
        /// <summary>
        /// Checks each description, in response order, against the model together with whether the
        /// device is at the place; the first match wins. A match stores the id, prepares the seed
        /// and summon effect, shows the success message with the display keyword and starts
        /// MatchRecognition.
        /// </summary>
        private void OnSuccessRecognition()
        {
            if (!isWebCheck)
            {
                foreach (var res in m_responses)
                {
                    // m_data is overwritten on every check, so after a full loop with no match it
                    // is null.
                    m_data = model_.CheckKeyword(res.description, IsInPlace());
                    if (m_data != null)
                    {
                        Common.AR.TalkPlayerPrefs.SaveDetectingDevil(m_data.id);

                        talkView_.SetUpDevilSeed(m_data.devil.grade);
                        if (m_original_call_effect == null)
                        {
                            if (m_data.devil.grade < GRADE_0)
                            {
                                m_original_call_effect = (GameObject)TALVORA.Ab.Manager.LoadAsset("eff_ar_summon_devil_00.prefab");
                            }
                            else if (m_data.devil.grade < GRADE_1)
                            {
                                m_original_call_effect = (GameObject)TALVORA.Ab.Manager.LoadAsset("eff_ar_summon_devil_01.prefab");
                            }
                            else if (m_data.devil.grade < GRADE_2)
                            {
                                m_original_call_effect = (GameObject)TALVORA.Ab.Manager.LoadAsset("eff_ar_summon_devil_02.prefab");
                            }
                            else
                            {
                                m_original_call_effect = (GameObject)TALVORA.Ab.Manager.LoadAsset("eff_ar_summon_devil_03.prefab");
                            }
                        }


                        //dialog
                        view_.SetCenterMessage(TALVORA.Text.Manager.GetText("ar_talk_detection_success"), m_data.display_keyward, true);
                        Peltevex.Sys.Sound.SE.Player.Play(SE_SYS_CMN.AR_NEGO_SEARCH_SUC);
                        view_.ProcessingOut();
                        StartCoroutine(MatchRecognition());
                        return;
                    }
                }
            }
            else
            {
                foreach (var webRes in m_webResponses)
                {
                    m_data = model_.CheckKeyword(webRes.description, IsInPlace());
                    if (m_data != null)
                    {
                        Common.AR.TalkPlayerPrefs.SaveDetectingDevil(m_data.id);

                        talkView_.SetUpDevilSeed(m_data.devil.grade);
                        if (m_original_call_effect == null)
                        {
                            if (m_data.devil.grade < GRADE_0)
                            {
                                m_original_call_effect = (GameObject)TALVORA.Ab.Manager.LoadAsset("eff_ar_summon_devil_00.prefab");
                            }
                            else if (m_data.devil.grade < GRADE_1)
                            {
                                m_original_call_effect = (GameObject)TALVORA.Ab.Manager.LoadAsset("eff_ar_summon_devil_01.prefab");
                            }
                            else if (m_data.devil.grade < GRADE_2)
                            {
                                m_original_call_effect = (GameObject)TALVORA.Ab.Manager.LoadAsset("eff_ar_summon_devil_02.prefab");
                            }
                            else
                            {
                                m_original_call_effect = (GameObject)TALVORA.Ab.Manager.LoadAsset("eff_ar_summon_devil_03.prefab");
                            }
                        }


                        //dialog
                        view_.SetCenterMessage(TALVORA.Text.Manager.GetText("ar_talk_detection_success"), m_data.display_keyward, true);
                        Peltevex.Sys.Sound.SE.Player.Play(SE_SYS_CMN.AR_NEGO_SEARCH_SUC);
                        view_.ProcessingOut();
                        StartCoroutine(MatchRecognition());
                        return;
                    }
                }
            }
            
            // When nothing matched, a label-detection run at an event place with the device inside
            // the radius gets one retry with web detection on the same texture. Every other case
            // ends in the failure path.
            is_imageChecking = false;
            if (!isWebCheck
                && Peltevex.Common.Context.ar_event != null
                && Peltevex.Common.Context.ar_event.is_place
                && IsInPlace())
            {
                byte[] jpg = m_texture.EncodeToJPG();
                string encode = System.Convert.ToBase64String(jpg);
                // Set before the request, so the retry is read from m_webResponses and no third
                // request follows.
                isWebCheck = true;
                StartCoroutine(requestVisionAPI(encode));
            }
            else
            {
                OnErrorRecognition(string.Empty);
            }
        }

        /// <summary>
        /// Keeps the success message up for 3 seconds, then switches to the talk view with the
        /// captured image and the detection lines and hooks the back-panel handlers. m_phaseWait is
        /// zeroed so the first pages can only be advanced after a second. DetectionEnd is entered
        /// one more second later.
        /// </summary>
        private IEnumerator MatchRecognition()
        {
            yield return new WaitForSeconds(3f);
            is_imageChecking = false;
            is_recognition = true;
            view_.UIOut();
            talkView_.gameObject.SetActive(true);
            talkView_.UIEntry();
            talkView_.ConfirmEntry(m_texture, false);
            SetSkit(m_data.serif_detect_success);
            talkView_.TextEntry(m_skits[m_nowSkit], TALVORA.Text.Manager.GetText("ar_talk_devil_name_hidden"));

            // The handlers are added here and in the resume path of ARInit; the whole talk flow
            // after detection runs through them.
            talkView_.BackTouchHandler.onPointerDown += OnUIBackTouchDown;
            talkView_.BackTouchHandler.onPointerUp += OnUIBackTouchUp;
            m_phaseWait = 0f;

            talkView_.EntryDevilSeed();
            Peltevex.Sys.Sound.SE.Player.Play(SE_SYS_CMN.AR_NEGO_APR_DVL_SOUL);

            yield return new WaitForSeconds(1f);
            m_phase = Control.TalkPhase.DetectionEnd;

        }

        
        #region 平地検出、悪魔召喚
        /// <summary>
        /// Creates and tracks a decoration for a new plane with non-zero area. If the prefab is
        /// missing, it is loaded and this plane is skipped; UpdatePlane forwards unknown planes
        /// here, so the plane is picked up on its next update. The first tracked plane shows the
        /// placement hint, advances an active tutorial and hides the search UI.
        /// </summary>
        private void AddPlane(ARPlane arPlane)
        {
            if (arPlane == null)
            {
                return;
            }
            if (m_original_plane == null)
            {
                m_original_plane = (GameObject)TALVORA.Ab.Manager.LoadAsset("eff_ar_deco_recognized.prefab");
                return;
            }
            // For example, extents of 0.4 by 0 give an area of 0, so the plane is not drawn yet.
            if ((arPlane.ExtentZ * arPlane.ExtentX) == 0.0f)
            {
                return;
            }

            GameObject plane = Instantiate(m_original_plane, Vector3.zero, Quaternion.identity);
            if (plane == null)
            {
                return;
            }

            RecognizedArea recognizedArea = plane.GetComponent<RecognizedArea>();
            if (recognizedArea == null)
            {
                return; 
            }

            recognizedArea.OnVisible = OnVisiblePlane;
            recognizedArea.OnInvisible = OnInvisiblePlane;

            //更新チェック
            recognizedArea._UpdateMeshIfNeeded(arPlane);

            m_trackedPlane.Add(arPlane, recognizedArea);

            // The count is 1 only right after the first plane is added, so this runs once unless
            // every plane was removed first.
            if (m_trackedPlane.Keys.Count == 1)
            {
                talkView_.DescTextEntry(TALVORA.Text.Manager.GetText("ar_summon_place"));

                if (isTutorial)
                {
                    ContinueTutorial();
                }

                talkView_.SearchOut();
            }
        }

        /// <summary>
        /// Refreshes the mesh of a known, active plane and hides other active tracked planes whose
        /// positions lie within 0.1 units of it, so near-duplicate planes are not both drawn.
        /// Unknown planes go to AddPlane.
        /// </summary>
        private void UpdatePlane(ARPlane arPlane)
        {
            if (m_trackedPlane.ContainsKey(arPlane))
            {
                RecognizedArea area_ = m_trackedPlane[arPlane];
                if (area_ == null)
                {
                    return;
                }

                if (!arPlane.gameObject.activeSelf)
                {
                    return;
                }

                area_._UpdateMeshIfNeeded(arPlane);
                foreach (KeyValuePair<ARPlane, RecognizedArea> item in m_trackedPlane)
                {
                    if (arPlane.Equals(item.Key))
                    {
                        continue;
                    }
                    ARPlane compareArPlane = item.Key;
                    // A plane whose area has dropped to zero hides itself. The check sits inside
                    // the loop, so it only runs when at least one other plane is tracked.
                    if ((arPlane.ExtentZ * arPlane.ExtentX) == 0.0f)
                    {
                        arPlane.gameObject.SetActive(false);
                    }

                    if (!compareArPlane.gameObject.activeSelf)
                    {
                        continue;
                    }
                    if (Vector3.Distance(compareArPlane.Position, arPlane.Position) < 0.1f)
                    {
                        //非アクティブにする
                        compareArPlane.gameObject.SetActive(false);
                    }
                }

            }
            else
            {
                AddPlane(arPlane);
            }
        }

        /// <summary>
        /// Destroys the decoration and forgets the plane. An entry whose decoration is already null
        /// stays in the dictionary.
        /// </summary>
        private void RemovePlane(ARPlane arPlane)
        {
            if (m_trackedPlane.ContainsKey(arPlane))
            {
                RecognizedArea area_ = m_trackedPlane[arPlane];
                if (area_ != null)
                {
                    Destroy(area_.gameObject);
                    m_trackedPlane.Remove(arPlane);
                }
            }
        }

        /// <summary>
        /// Ignored before a model exists, when tracking is already lost, and during the two success
        /// phases. Otherwise it shows the lost-tracking message and restarts the scene after 3
        /// seconds.
        /// </summary>
        private void LostTracking()
        {
            if (m_modelView == null)
            {
                return;
            }

            if (m_phase == TalkPhase.LostTracking)
            {
                return;
            }

            if (m_phase == TalkPhase.TalkSuccess)
            {
                return;
            }

            if (m_phase == TalkPhase.TalkSuccess_Closing)
            {
                return;
            }

			m_phase = Control.TalkPhase.LostTracking;
            talkView_.SetCenterMessage(TALVORA.Text.Manager.GetText("ar_talk_tracking_lost"));
            talkView_.CenterDialogEntry();
            StartCoroutine(ReloadScene(3f));
		}

        private void FindTracking()
        {

        }

        private void OnVisiblePlane()
        {

        }

        private void OnInvisiblePlane()
        {

        }
        #endregion
        /// <summary>
        /// Reloads this same scene by name after the given delay, without the return fade. The
        /// failure, lost-tracking and repeat-talk endings all use it with 3 seconds.
        /// </summary>
        private IEnumerator ReloadScene(float wait_time = 0f)
        {
            yield return new WaitForSeconds(wait_time);
            Attribute attr = Peltevex.Sys.Scene.Attribute.Backable;
            Peltevex.Sys.Scene.Manager.Change("ARTalkTGS", Peltevex.Sys.Scene.Attribute.NoReturnFade);
        }

        #region UI入力関連
        /// <summary>
        /// Main input step. A press is ignored while the out-of-sight text is up or within 1 second
        /// of the last phase change. Otherwise it turns to the next page of the current line; only
        /// when the pages run out does the phase switch below run, each case doing its step and
        /// usually moving m_phase on.
        /// </summary>
        private void OnUIBackTouchDown()
        {
            isTouch = true;

            if(isShowScreenOutText){
                return;
            }

            if (m_phaseWait < 1f)
            {
                return;
            }
            if (m_modelView != null)
            {
                if ((m_phase == Control.TalkPhase.RequestStart
                    || m_phase == Control.TalkPhase.RequestPhotoStart))
                {
                    if (m_modelView.isTouchDevil())
                    {
                    }
                }
            }

            // For example, a line split into 3 pages has indexes 0 to 2. Presses move to 1 and
            // then 2, and the press that makes it 3 reaches the switch.
            ++m_nowSkit;

            if (m_skits.Length > m_nowSkit)
            {
                talkView_.TextEntry(m_skits[m_nowSkit], m_data.devil.name);
                return;
            }

            switch (m_phase)
            {
                // After the detection lines, plays the seed movement and starts the plane search.
                // With the tutorial active, a drama does this; otherwise it happens here by
                // enabling the AR session and subscribing to the plane and tracking events.
                case TalkPhase.DetectionEnd:
                    talkView_.TextOut();
                    talkView_.ConfirmOut();
                    talkView_.FindDevilSeed();
                    Peltevex.Sys.Sound.SE.Player.Play(SE_SYS_CMN.AR_NEGO_DVL_SOUL_MOVE);
                    talkView_.DescTextEntry(TALVORA.Text.Manager.GetText("ar_searching_devil"));
                    if (isTutorial)
                    {
                        ContinueTutorial();
                    }
                    else
                    {
                        if (m_arCtrl != null)
                        {
                            m_arCtrl.EnableARSession();
                            m_arCtrl.PlaneAddEvent += AddPlane;
                            m_arCtrl.PlaneUpdateEvent += UpdatePlane;
                            m_arCtrl.PlaneRemoveEvent += RemovePlane;
                            m_arCtrl.LostTracking += LostTracking;
                            m_arCtrl.FindTracking += FindTracking;
                        }
                        talkView_.SearchEntry();
                    }
                    m_phase = TalkPhase.DevilSummon;
                    break;

                // The summon needs a fresh touch on a detected plane. The first raycast hit
                // becomes an anchor, the model is created on it facing the camera with its pitch
                // cleared, and the light is created once with the model's yaw.
                case TalkPhase.DevilSummon:
                    {
                        if (m_anchorMan != null)
                        {
                            break;
                        }

                        if (m_modelView != null)
                            return;

                        Vector3 v3_position = Vector3.zero;

                        // Only a touch that began this frame counts, so a held finger does not
                        // place the model.
                        if (Input.touchCount < 1) { 
                            break;
                        }
						Touch touch = Input.GetTouch(0);
                        if(touch.phase != TouchPhase.Began)
                            break;
						
                        v3_position = touch.position;

                        // The raycast takes a viewport point, so the screen position is converted
                        // first. A miss shows the out-of-range hint and fly text instead.
                        Vector3 wordPos = m_arCtrl.m_firstPersonCamera.ScreenToViewportPoint(v3_position);
                        List<ARRaycastResult> res = ARRaycastResult.Results(wordPos);
                        if (res != null && res.Count > 0)
                        {
                            ARRaycastResult src_res = res[0];
                            GameObject test_obj = new GameObject();
                            test_obj.name = "AnchorObj";
                            test_obj.transform.position = src_res.position;
                            test_obj.transform.rotation = src_res.rotation;
                            //ひとまずAnchorに変えて試運転
                            m_anchorMan = m_arCtrl.SetARAnchor(test_obj);

                            m_modelView = ModelView.Create(m_data.devil, m_anchorMan.transform, m_firstPersonCamera.transform, m_original_call_effect, m_original_recall_effect, m_original_shadow, OnSummonEffectEnd);
                            m_modelView.transform.LookAt(m_firstPersonCamera.transform);
                            m_modelView.transform.rotation = Quaternion.Euler(0f, m_modelView.transform.rotation.eulerAngles.y, m_modelView.transform.rotation.z);
                            m_modelView.m_view = talkView_;
                            if (m_lightRoot == null)
                            {
                                m_lightRoot = Instantiate((GameObject)TALVORA.Ab.Manager.LoadAsset("ar_light.prefab"));
                                m_lightRoot.transform.localEulerAngles = new Vector3(0f, m_modelView.transform.rotation.eulerAngles.y, m_modelView.transform.rotation.eulerAngles.z);
                            }
                            talkView_.OutDevilSeed();
                            talkView_.DescTextOut();
                            // OnSummonEffectEnd, passed to ModelView.Create above, moves the phase
                            // on from here to TalkStart.
                            m_phase = TalkPhase.DevilSummonWait;

                        }
                        else
                        {
                            talkView_.DescTextEntry(TALVORA.Text.Manager.GetText("ar_outside_range"));
                            Peltevex.Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("ar_flytext_outside_range"));
						}

                    }
                    break;
                // Shows the photo request using the page just finished, at index minus one because
                // the press already moved past it, together with the explanation dialog.
                case TalkPhase.RequestPhotoStart:
                    {
                        talkView_.RequestEntry(m_skits[m_nowSkit - 1], m_data.devil.name);
                        talkView_.RequestTitleEntry(TALVORA.Text.Manager.GetText("ar_talk_request_title_sub_photo"), TALVORA.Text.Manager.GetText("ar_talk_request_photo_sub"));
                        talkView_.SetCenterMessage(TALVORA.Text.Manager.GetText("ar_talk_request_photo_txt"), TALVORA.Text.Manager.GetText("ar_talk_request_photo"), true);
                        talkView_.CenterDialogEntry();
                        m_phase = TalkPhase.RequestPhotoDialogWaitt;
                    }
                    break;
                // The next press closes the dialog and shows the capture button; the capture
                // callback wired in StartControl then takes over.
                case TalkPhase.RequestPhotoDialogWaitt:
                    {
                        talkView_.CenterDialogOut();
                        talkView_.CaptureButtonEntry();
                        m_phase = TalkPhase.RequestPhotoWait;
                    }
                    break;
                case TalkPhase.RequestStart:
                    {
                        talkView_.RequestEntry(m_skits[m_nowSkit - 1], m_data.devil.name);
                        talkView_.RequestTitleEntry(TALVORA.Text.Manager.GetText("ar_talk_request_title_sub_tap"), TALVORA.Text.Manager.GetText("ar_talk_request_tap_sub"));
                        talkView_.SetCenterMessage(TALVORA.Text.Manager.GetText("ar_talk_request_tap_txt"), TALVORA.Text.Manager.GetText("ar_talk_request_tap"), true);
                        talkView_.CenterDialogEntry();
                        m_phase = TalkPhase.RequestDialogWait;
                    }
                    break;
                // The request type picks the wait phase: 0 tap, 1 swipe, 2 approach. Any other
                // value keeps this phase, so the next press runs this case again.
                case TalkPhase.RequestDialogWait:
                    {
                        talkView_.CenterDialogOut();
                        if (m_data.skinship_type == 0)
                        {
                            m_phase = TalkPhase.RequestTapWait;
                        }
                        if (m_data.skinship_type == 1)
                        {
                            m_phase = TalkPhase.RequestSwipeWait;
                        }
                        if (m_data.skinship_type == 2)
                        {
                            m_phase = TalkPhase.RequestApproachWait;
                        }

                    }
                    break;
                // Shows the hand cursor. A hit on the requested part scores SCORE_PLUS, while a
                // hit elsewhere on the model scores SCORE_MINUS with the failure line; a miss does
                // nothing. Either hit leads to RequestFeelWait, where Update picks the reaction
                // line half a second later.
                case TalkPhase.RequestTapWait:
                    {
                        talkView_.HandActive(true);
                        if (m_modelView.isTapSkinshipDevil())
                        {
                            talkView_.RequestOut();
                            talkView_.RequestTitleOut(TALVORA.Text.Manager.GetText("battle_devil_talk"), m_data.devil.name, m_data.devil.race);
                            m_score = SCORE_PLUS;
                            m_modelView.ShowFeel(m_score);
                            Peltevex.Sys.Sound.SE.Player.Play(SE_SYS_CMN.AR_NEGO_TOUCH_DVL);
                            m_phase = TalkPhase.RequestFeelWait;
                        }
                        else if (m_modelView.isTouchDevil())
                        {
							talkView_.RequestOut();
                            talkView_.RequestTitleOut(TALVORA.Text.Manager.GetText("battle_devil_talk"), m_data.devil.name, m_data.devil.race);
                            SetSkit(m_data.serif_skinship_failure);
                            talkView_.TextEntry(m_skits[m_nowSkit], m_data.devil.name);
                            m_score = SCORE_MINUS;
                            m_modelView.ShowFeel(m_score);
                            Peltevex.Sys.Sound.SE.Player.Play(SE_SYS_CMN.AR_NEGO_TOUCH_DVL);
                            m_phase = TalkPhase.RequestFeelWait;
                        }
                    }
                    break;
                // The swipe start is only tested on press; the outcome is decided on release in
                // OnUIBackTouchUp.
                case TalkPhase.RequestSwipeWait:
                    {
                        if (m_modelView.isSwipeStartSkinshipDevil(m_data.skinship_parts, m_data.skinship_parts_leftright))
                        {
                        }
                        break;
                    }
                // A score of zero or less repeats a skinship request with fresh colliders and
                // returns to RequestStart. A positive score shows the success line, or closes at
                // once when that line has no pages.
                case TalkPhase.RequestEnd:
                    {
                        if (m_score <= 0)
                        {
                            SetSkit(m_data.serif_skinship_request);
                            talkView_.TitleEntry(TALVORA.Text.Manager.GetText("battle_devil_talk"), m_data.devil.name, m_data.devil.race);
                            m_modelView.CreateCollider(m_data.skinship_parts, m_data.skinship_parts_leftright);
                            talkView_.RequestTalkEntry(m_skits[m_nowSkit], m_data.devil.name);
                            m_phase = TalkPhase.RequestStart;
                        }
                        if (m_score > 0)
                        {
                            SetSkit(m_data.serif_talk_success);
                            if (m_skits != null && m_skits.Length > 0)
                            {
                                talkView_.TextEntry(m_skits[m_nowSkit], m_data.devil.name);
                                m_phase = TalkPhase.TalkSuccess;
                            }
                            else
                            {
                                talkView_.TextOut();
                                ClosingStart();
                                m_phase = TalkPhase.TalkSuccess_Closing;
                            }
                        }
                    }
                    break;
                // The press after the success line starts the closing.
                case TalkPhase.TalkSuccess:
                    {
                        talkView_.TitleOut();
                        talkView_.TextOut();
                        ClosingStart();
                        m_phase = TalkPhase.TalkSuccess_Closing;
                    }
                    break;
                // Failure stores the name flag, clears the stored target and restarts the scene.
                case TalkPhase.TalkFailure:
                    {
                        talkView_.TitleOut();
                        Peltevex.Common.AR.TalkPlayerPrefs.SaveNameFlg(m_data.id);
                        Common.AR.TalkPlayerPrefs.DeleteDetectingDevil();
                        StartCoroutine(ReloadScene(3f));
                    }
                    break;
            }
        }

        /// <summary>
        /// Release hides the hand cursor. The same 1 second wait as for the press applies before a
        /// swipe is judged.
        /// </summary>
        private void OnUIBackTouchUp()
        {
            isTouch = false;
            talkView_.HandActive(false);
            if (m_phaseWait < 1f)
            {
                return;
            }
            // A swipe is judged on release. The score and the feel display are set here, and the
            // phase moves straight to RequestEnd.
            if (m_phase == TalkPhase.RequestSwipeWait)
            {
                // RequestEnd decides using the score set here.
                if (m_modelView.isSwipeEndSkinshipDevil())
                {
                    SetSkit(m_data.serif_skinship_success);
                    talkView_.TextEntry(m_skits[m_nowSkit], m_data.devil.name);
                    m_score = SCORE_PLUS;
                    m_modelView.ShowFeel(m_score);
                }
                else
                {
                    SetSkit(m_data.serif_skinship_failure);
                    talkView_.TextEntry(m_skits[m_nowSkit], m_data.devil.name);
                    m_score = SCORE_MINUS;
                    m_modelView.ShowFeel(m_score);
                }
                m_phase = TalkPhase.RequestEnd;
            }
        }
        #endregion

        /// <summary>
        /// Clears the stored target and shows the success message. On a repeat talk (IsTalkFlg true
        /// for this id), the scene restarts after 3 seconds. Otherwise the stamp card opens with
        /// the back button hidden and plays the stamp push for this entry.
        /// </summary>
        private void ClosingStart()
        {
            talkView_.CenterDialogEntry();
            Peltevex.Common.AR.TalkPlayerPrefs.DeleteDetectingDevil();

            if (Peltevex.Common.AR.TalkPlayerPrefs.IsTalkFlg(m_data.id))
            {

                talkView_.SetCenterMessage(TALVORA.Text.Manager.GetText("ar_talk_talk_success", m_data.devil.name));
                StartCoroutine(ReloadScene(3f));
            }
            else
            {
                talkView_.SetCenterMessage(TALVORA.Text.Manager.GetText("ar_talk_talk_success", m_data.devil.name));
                m_stampView.gameObject.SetActive(true);
                talkView_.BackButtonHidden();
                StartCoroutine(m_stampView.EntryPushStamp(m_data));
            }
        }

        /// <summary>
        /// Given to ModelView.Create as its callback. It enters TalkStart, which has no case in the
        /// touch switch, and shows the opening skit. It then hands over to the tutorial, or to
        /// SkitEnd.
        /// </summary>
        private void OnSummonEffectEnd()
        {
            //【DACH-2205】悪魔の処理が終了するまで画面をタップ不能にする
            m_phase = TalkPhase.TalkStart;

            talkView_.SkitEntry(TALVORA.Text.Manager.GetText("battle_talk_start_from"));
            
            if (isTutorial)
            {
                ContinueTutorial();
            }
            else
            {
                StartCoroutine(SkitEnd());
            }
        }
        
        //悪魔初期台詞出現からフェードイン
        private IEnumerator SkitEnd()
        {
            // After 3 seconds the opening skit is hidden and the request type is drawn. A photo
            // request shows the photo line; a skinship request also builds the touch colliders for
            // the requested part.
            yield return new WaitForSeconds(3f);
            talkView_.SkitOut();
            //写真リクエストか否か判定
            isCameraFlg = UnityEngine.Random.Range(0f, 10000f) < (m_data.photo_incidence * Control.ShadowDistanceForAR);

            // The draw compares a uniform value in [0, 10000) with photo_incidence times 100. So a
            // photo_incidence of 25 gives about a 25% chance of a photo request, and 100 or more
            // always gives one.
            if (isCameraFlg)
            {
                SetSkit(m_data.serif_photo_request);
                talkView_.TitleEntry(TALVORA.Text.Manager.GetText("battle_devil_talk"), m_data.devil.name, m_data.devil.race);
                talkView_.RequestTalkEntry(m_skits[m_nowSkit], m_data.devil.name);
                m_phase = TalkPhase.RequestPhotoStart;
            }
            else
            {
                SetSkit(m_data.serif_skinship_request);
                talkView_.TitleEntry(TALVORA.Text.Manager.GetText("battle_devil_talk"), m_data.devil.name, m_data.devil.race);
                m_modelView.CreateCollider(m_data.skinship_parts, m_data.skinship_parts_leftright);
                talkView_.RequestTalkEntry(m_skits[m_nowSkit], m_data.devil.name);
                m_phase = TalkPhase.RequestStart;
            }
        }

        /// <summary>
        /// A negative distance counts as outside. Otherwise inside means strictly below
        /// PLACE_RADIUS: 0.3 is inside, while 0.5 is not.
        /// </summary>
        private bool IsInPlace()
        {
            double distance = Peltevex.Common.AR.Location.GetDistance(PLACE_LAT, PLACE_LON);
            if (distance < 0)
            {
                return false;
            }
            if (distance < PLACE_RADIUS)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Normalises breaks, folds a page marker wrapped in breaks, turns the remaining breaks
        /// into newlines, splits on &lt;P&gt; and restarts at page 0. Example:
        /// A&lt;br&gt;&lt;P&gt;&lt;br&gt;B&lt;BR&gt;C becomes A&lt;P&gt;B, newline, C, giving two
        /// pages, A and B newline C. A null argument throws on the first Replace.
        /// </summary>
        private void SetSkit(string str)
        {
            str = str.Replace("<BR>", "<br>");
            str = str.Replace("<br><P><br>", "<P>");
            str = str.Replace("<br><p><br>", "<P>");
            str = str.Replace("<br>", "\n");
            m_skits = str.Split(new string[] { "<P>" }, System.StringSplitOptions.None);
            m_nowSkit = 0;
        }

        private string StringReplace(string str)
        {
            return str;
        }


        //近づく処理
        private void OnApproachSuccess()
        {
            // Only acts in RequestApproachWait, so a call in any other phase is ignored. Success
            // mirrors a correct tap.
            if (m_phase == TalkPhase.RequestApproachWait)
            {
                talkView_.RequestOut();
                talkView_.RequestTitleOut(TALVORA.Text.Manager.GetText("battle_devil_talk"), m_data.devil.name, m_data.devil.race);
                m_score = SCORE_PLUS;
                m_modelView.ShowFeel(m_score);
                m_phase = TalkPhase.RequestFeelWait;
            }
        }

        /// <summary>
        /// Same phase check as OnApproachSuccess. A failure shows the failure line and scores
        /// SCORE_MINUS.
        /// </summary>
        private void OnApproachFailure()
        {
            if (m_phase == TalkPhase.RequestApproachWait)
            {
                talkView_.RequestOut();
                talkView_.RequestTitleOut(TALVORA.Text.Manager.GetText("battle_devil_talk"), m_data.devil.name, m_data.devil.race);
                SetSkit(m_data.serif_skinship_failure);
                talkView_.TextEntry(m_skits[m_nowSkit], m_data.devil.name);
                m_score = SCORE_MINUS;
                m_modelView.ShowFeel(m_score);
                m_phase = TalkPhase.RequestFeelWait;
            }
        }

        /// <summary>
        /// Shows the overlay and hides the point cloud and the plane decorations, one per frame, so
        /// the photo shows only the scene and the overlay. After the capture, it adds the flash
        /// effect, shows the photo for confirmation, and restores everything from the same key
        /// list.
        /// </summary>
        private IEnumerator ShowCorp(Canvas ui_canvas)
        {
            m_corporation_canvas.enabled = true;
            // The keys are copied so that plane events arriving while the coroutine yields cannot
            // change the collection being iterated.
            List<ARPlane> keyList = new List<ARPlane>(m_trackedPlane.Keys);
            foreach (ARPlane aRPlaneItem in keyList)
            {
                m_trackedPlane[aRPlaneItem].gameObject.SetActive(false);
                yield return null;
            }

            if (m_arCtrl != null)
            {
                m_arCtrl.PointCloudSetActive(false);
            }

            StartCoroutine(ScreenCapture.GetCapture((sprite) =>
            {
                Instantiate(Resources.Load("Prefabs/AR/Flash"), view_.transform);

                talkView_.ConfirmEntry(sprite.texture, true);

                m_corporation_canvas.enabled = false;
                foreach (ARPlane aRPlaneItem in keyList)
                {
                    //リセット
                    m_trackedPlane[aRPlaneItem].gameObject.SetActive(true);
                }

                if (m_arCtrl != null)
                {
                    m_arCtrl.PointCloudSetActive(true);
                }
            }, ui_canvas));
        }

        /// <summary>
        /// Called from Update with true while the model is off camera. In request phases, the first
        /// off-screen frame swaps the request text for the out-of-sight line, and the first
        /// on-screen frame puts the request text back. isShowScreenOutText makes each swap happen
        /// only once.
        /// </summary>
        private void DevileScreenOutChecker(bool isScreenOut)
        {
            switch (m_phase)
            {
                case TalkPhase.RequestStart:
                case TalkPhase.RequestTapWait:
                case TalkPhase.RequestSwipeWait:
                case TalkPhase.RequestApproachWait:
                case TalkPhase.RequestPhotoStart:
                case TalkPhase.RequestPhotoWait:
                    {
                        if (isScreenOut)
                        {
                            if (!isShowScreenOutText)
                            {
                                // Wait phases show the request panel and start phases show the
                                // talk bubble, so each phase hides its own.
                                switch (m_phase)
                                {
                                    case TalkPhase.RequestTapWait:
                                    case TalkPhase.RequestSwipeWait:
                                    case TalkPhase.RequestApproachWait:
                                    case TalkPhase.RequestPhotoWait:
                                        talkView_.RequestOut();
                                        break;
                                    default:
                                        talkView_.RequestTalkOut();
                                        break;
                                }
                                talkView_.TextEntry(TextConvert(m_data.serif_out_of_sight), m_data.devil.name);
                                isShowScreenOutText = true;
                            }
                        }
                        else
                        {
                            if (isShowScreenOutText)
                            {
                                switch (m_phase)
                                {
                                    case TalkPhase.RequestTapWait:
                                    case TalkPhase.RequestSwipeWait:
                                    case TalkPhase.RequestApproachWait:
                                    case TalkPhase.RequestPhotoWait:
                                        // The request text is the page before m_nowSkit, because a
                                        // press already moved past it. For example, with 2 pages
                                        // and index 0, page 1 is shown instead.
                                        if (m_nowSkit != 0 && m_nowSkit - 1 < m_skits.Length)
                                        {
                                            talkView_.RequestEntry(m_skits[m_nowSkit - 1], m_data.devil.name);
                                        }
                                        else if(m_skits.Length > 0)
                                        {
                                            //Resumeするときにm_nowSkit==0になるので直前に受けおいたデータを表示させる
                                            talkView_.RequestEntry(m_skits[m_skits.Length - 1], m_data.devil.name);
                                        }
                                        break;
                                    case TalkPhase.RequestStart:
                                    case TalkPhase.RequestPhotoStart:
                                        if (m_nowSkit < m_skits.Length)
                                        {
                                            talkView_.RequestTalkEntry(m_skits[m_nowSkit], m_data.devil.name);
                                        }
                                        break;
                                    default:
                                        if (m_nowSkit < m_skits.Length)
                                        {
                                            //バグ回避策
                                            //スキットが最後の場合のみ
                                            talkView_.TextEntry(m_skits[m_nowSkit], m_data.devil.name);
                                        }
                                        break;
                                }
                                isShowScreenOutText = false;
                            }
                        }
                    }
                    break;
                default:
                    {
                    }
                    break;
            }

        }

        /// <summary>
        /// Same break conversion as SetSkit but without page splitting: A&lt;BR&gt;B becomes A,
        /// newline, B.
        /// </summary>
        private string TextConvert(string text_)
        {
            text_ = text_.Replace("<BR>", "<br>");
            text_ = text_.Replace("<br>", "\n");
            return text_;
        }

        //ARチュートリアル処理
        private void SetTutorial(int state = 0)
        {
            // isTutorial is set even when no view exists yet, so later steps still route through
            // ContinueTutorial.
            isTutorial = true;
            if (view_ == null)
            {
                return;
            }

            // While the first part is unfinished, this moves to the next state, tags the view and
            // fetches drama 1. Its callback either jumps to Fourth or opens the stamp card and
            // continues with Second. When the first part is already done, the state goes straight
            // to Fourth.
            if (!Peltevex.Common.AR.TalkPlayerPrefs.isFinishTutorialFirst())
            {
                _arTutorialState = _arTutorialState.Next();
                view_.SetTutorialTags(_arTutorialState);

                Connect _connect = new Connect();
                _connect.RequestARTalkTutorial((_res) =>
                {
                    if (_res != null)
                    {
                        // A skip moves straight to the detection step, so the stamp-card step is not
                        // opened.
                        ViewOnDrama.Create(_res, _isSkip =>
                        {
                            if (_isSkip)
                            {
                                _arTutorialState = ARTutorialState.Fourth;
                                return;
                            }

                            _arTutorialState = _arTutorialState.Next();
                            view_.onClickStampCardBtn();
                            ContinueTutorial();
                        });
                    }
                }, 1);
            }
            else
            {
                _arTutorialState = ARTutorialState.Fourth;
            }
        }

        /// <summary>
        /// Plays the drama numbered like the current state, Second to Sixth, and advances from its
        /// callback. Second runs on the stamp card, closes it and chains to Third, and Third
        /// finishes the first part. Fourth starts the AR search, Fifth follows the first plane, and
        /// Sixth ends the tutorial and starts SkitEnd. Other states do nothing, and null drama data
        /// leaves the state unchanged.
        /// </summary>
        private void ContinueTutorial()
        {
            if (view_ == null)
            {
                return;
            }
            
            Connect _connect = new Connect();
            switch (_arTutorialState)
            {
                case ARTutorialState.Second:
                    {
                        _connect.RequestARTalkTutorial((_res) =>
                        {
                            if (_res != null)
                            {
                                m_stampView.SetTutorialTags();

                                ViewOnDrama.Create(_res, _isSkip =>
                                {
                                    _arTutorialState = _arTutorialState.Next();
                                    m_stampView.OnClickBackBtn();
                                    ContinueTutorial();
                                });
                            }
                        }, 2);
                    }
                    break;
                case ARTutorialState.Third:
                    {
                        _connect.RequestARTalkTutorial((_res) =>
                        {
                            if (_res != null)
                            {
                                view_.SetTutorialTags(_arTutorialState);
                                ViewOnDrama.Create(_res, _isSkip =>
                                {
                                    _arTutorialState = _arTutorialState.Next();
                                    Common.AR.TalkPlayerPrefs.FinishTutorialFirst();
                                });
                            }
                        }, 3);
                    }
                    break;
                case ARTutorialState.Fourth:
                    {
                        _connect.RequestARTalkTutorial((_res) =>
                        {
                            if (_res != null)
                            {
                                ViewOnDrama.Create(_res, _isSkip =>
                                {
                                    if (m_arCtrl != null)
                                    {
                                        m_arCtrl.EnableARSession();
                                        m_arCtrl.PlaneAddEvent += AddPlane;
                                        m_arCtrl.PlaneUpdateEvent += UpdatePlane;
                                        m_arCtrl.PlaneRemoveEvent += RemovePlane;
                                        m_arCtrl.LostTracking += LostTracking;
                                        m_arCtrl.FindTracking += FindTracking;
                                    }


                                    talkView_.SearchEntry();

                                    _arTutorialState = _arTutorialState.Next();
                                });
                            }
                        }, 4);
                    }
                    break;
                case ARTutorialState.Fifth:
                    {
                        _connect.RequestARTalkTutorial((_res) =>
                        {
                            if (_res != null)
                            {
                                ViewOnDrama.Create(_res, _isSkip =>
                                {
                                    _arTutorialState = _arTutorialState.Next();
                                });
                            }
                        }, 5);
                    }
                    break;
                case ARTutorialState.Sixth:
                    {
                        _connect.RequestARTalkTutorial((_res) =>
                        {
                            if (_res != null)
                            {
                                ViewOnDrama.Create(_res, _isSkip =>
                                {
                                    Common.AR.TalkPlayerPrefs.FinishTutorial();

                                    StartCoroutine(SkitEnd());
                                });
                            }
                        }, 6);
                    }
                    break;
            }
        }

        private void Awake()
        {

        }

        private void Start()
        {

        }


        /// <summary>
        /// Runs each frame: advances the phase timer, moves the hand cursor, turns RequestFeelWait
        /// into the reaction line and keeps the location and AR init waits alive. It also checks
        /// whether the model is on screen and keeps the AR session off until a target is
        /// recognised.
        /// </summary>
        private void Update()
        {

            // Time is added first and then reset below on a phase change, so a frame that changes
            // phase ends with 0.
            m_phaseWait += Time.deltaTime;
            if (isTouch)
            {
                if (talkView_ != null)
                {
                    if (UnityEngine.Input.touchCount == 1)
                    {
                        var touch_ = UnityEngine.Input.GetTouch(0);
                        Vector2 pos_ = touch_.position;
                        talkView_.HandPosUpdate(pos_);
                    }
                    if (Input.GetMouseButton(0))
                    {
                        Vector2 pos_ = Input.mousePosition;
                        talkView_.HandPosUpdate(pos_);
                    }
                }
            }
            if (m_phase != m_befPhase)
            {
                m_befPhase = m_phase;
                m_phaseWait = 0f;
            }

            // Half a second after the feel display, the reaction line is chosen by score and
            // request type, and RequestEnd follows. A score with neither value keeps the previous
            // pages.
            if (m_phase == TalkPhase.RequestFeelWait)
            {
                if (m_phaseWait > 0.5f)
                {
                    if (m_score == SCORE_PLUS)
                    {
                        if (isCameraFlg)
                        {
                            SetSkit(m_data.serif_photo_success);
                        }
                        else
                        {
                            SetSkit(m_data.serif_skinship_success);
                        }
                    }
                    if (m_score == SCORE_MINUS)
                    {
                        if (isCameraFlg)
                        {
                            SetSkit(m_data.serif_photo_failure);
                        }
                        else
                        {
                            SetSkit(m_data.serif_skinship_failure);
                        }
                    }
                    talkView_.TextEntry(m_skits[m_nowSkit], m_data.devil.name);
                    m_phase = TalkPhase.RequestEnd;
                }
            }

            if (is_locationInitWait)
            {
                if (Peltevex.Common.AR.Location.GetStatus() == LocationServiceStatus.Stopped)
                {
                    Peltevex.Common.AR.Location.StartLocation();
                }
            }

            // Until the AR reset ends, nothing after this runs, including the screen-out check and
            // session control.
            if (isARInitWait)
            {
                if (!LifecycleManager.Instance.isNowReset)
                {
                    isARInitWait = false;
                    ARInit();
                }
                return;
            }

            if (m_modelView != null)
            {
                DevileScreenOutChecker(!m_modelView.isCameraShow());
            }

            if (Input.touchCount == 0 && talkView_ != null)
            {
                talkView_.HandActive(false);
            }

            // Before recognition, or during a Vision request, the session stays disabled; during a
            // request the frame also ends here.
            if (!is_recognition || is_imageChecking)
            {
                if (m_arCtrl != null)
                {
                    m_arCtrl.DisableARSession();
                    if (is_imageChecking)
                    {
                        return;
                    }
                }
            }

            if (m_arCtrl != null)
            {
                if (m_phase == TalkPhase.Start)
				{
                    m_arCtrl.DisableARSession();
                }
            }
        }

		private void OnApplicationQuit()
        {
            ARController.RestoreGraphicsQuality();
        }
        
        /// <summary>
        /// Runs with pauseStatus false on resume to finish prompts begun earlier. Library
        /// permission retries the pending save with the stored texture. Camera permission starts AR
        /// half a second later or shows an error and goes back. Location permission starts location
        /// services.
        /// </summary>
        private void OnApplicationPause(bool pauseStatus)
        {
            if (!pauseStatus && scene_ != null && scene_.isCheckingCameraPermission)
            {
                scene_.isCheckingCameraPermission = false;
                if (Peltevex.Common.AR.Permission.HasCameraPermission())
                {
                    scene_.ConnectAfterPermission();
                }
                else
                {
                    scene_.CameraPermissionError();
                }
                return;
            }

            if(!pauseStatus && isCheckingLibraryPermission){
                StartCoroutine(ScreenCapture.SaveImage(m_texture,
                    () =>
                    {
                        ShowCommonDialog(TALVORA.Text.Manager.GetText("ar_dialg_saved"), () =>
                        {
                            talkView_.OnClickImageSaveCancelBtn();
                        });
                        
                        isCheckingLibraryPermission = false;
                        isSaving = false;
                    },
                    () =>
                    {
                        ShowCommonDialog(TALVORA.Text.Manager.GetText("ar_library_permission_error"));
                        isCheckingLibraryPermission = false;
                        isSaving = false;
                    }
                ));
            }
            
            if (!pauseStatus && isCheckingCameraPermission)
            {
                isCheckingCameraPermission = false;
                if (Peltevex.Common.AR.Permission.HasCameraPermission())
                {
                    // Invoke calls the method by name, so renaming ARInit breaks this call without
                    // a compile error.
                    Invoke("ARInit", .5f);
                }
                else
                {
                    ShowCommonDialog(TALVORA.Text.Manager.GetText("ar_camera_permission_error"), () =>
                    {
                        Peltevex.Sys.Scene.Manager.Back();
                    });
                }
            }

            if (!pauseStatus && isCheckingLocationPermission)
            {
                isCheckingLocationPermission = false;
                if (Peltevex.Common.AR.Permission.HasLocationPermission())
                {
                    if (!Peltevex.Common.AR.Location.StartLocation())
                    {
                        if (Peltevex.Common.AR.Location.GetStatus() == LocationServiceStatus.Initializing)
                        {
                            is_locationInitWait = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stops location and the search sound, then destroys the model, light, plane decorations,
        /// reflection probe, overlay and AR controller. Finally it puts back the shadow distance
        /// saved in OnInit.
        /// </summary>
        private void OnDestroy()
        {
            Peltevex.Common.AR.Location.StopLocation();
            if(m_searching_se_chanel != -1){
                Peltevex.Sys.Sound.SE.Player.Stop(m_searching_se_chanel);
                m_searching_se_chanel = -1;
            }
            if (m_modelView != null)
            {
                Destroy(m_modelView.gameObject);
            }

            if (m_lightRoot != null)
            {
                Destroy(m_lightRoot);
            }

            // DT-6907 解放されていなかったシェーダを解放
            var arplaneDatas = new List<ARPlane>(m_trackedPlane.Keys);
            foreach (var arplaneData in arplaneDatas)
            {
                Destroy(m_trackedPlane[arplaneData].gameObject);
            }


            if (m_reflection != null)
            {
                Destroy(m_reflection);
            }
            if (m_corporation != null)
            {
                Destroy(m_corporation);
            }

            if (m_arCtrl != null)
            {
                Destroy(m_arCtrl.gameObject);
            }
			
			QualitySettings.shadowDistance = m_shadowDistanceBackup;
        }


		#region GoogleCloudVisionAPI Class
		#region Request
		/// <summary>
		/// Request and response types for JsonUtility. The field names are the JSON keys of the
		/// Vision API, so renaming a field silently drops its value.
		/// </summary>
		[System.Serializable]
        public class requestBody
        {
            public List<AnnotateImageRequest> requests;
        }

        [System.Serializable]
        public class AnnotateImageRequest
        {
            public Image image;
            public List<Feature> features;
        }

        [System.Serializable]
        public class Image
        {
            public string content;
        }

        [System.Serializable]
        public class Feature
        {
			public string type;
            public int maxResults;
        }

        /// <summary>
        /// Names are sent through ToString, so they must keep the API's spelling.
        /// </summary>
        public enum FeatureType {
            TYPE_UNSPECIFIED,
            FACE_DETECTION,
            LANDMARK_DETECTION,
            LOGO_DETECTION,
            LABEL_DETECTION,
            TEXT_DETECTION,
            SAFE_SEARCH_DETECTION,
            IMAGE_PROPERTIES,
            CROP_HINTS,
            WEB_DETECTION
        }
        #endregion

        #region Response
        /// <summary>
        /// description is what OnSuccessRecognition matches as a keyword.
        /// </summary>
        [System.Serializable]
        public class LabelAnnotation
        {
            public string mid;
            public string description;
            public float score;
        }

        [System.Serializable]
        public class WebDetection
        {
            public List<WebEntities> webEntities;
        }

        [System.Serializable]
        public class WebEntities
        {
            public string entityId;
            public string description;
            public float score;
        }

        [System.Serializable]
        public class ResponseClass
        {
            public List<Response> responses;
        }

        /// <summary>
        /// labelAnnotations is read for every response; webDetection is read only when present.
        /// </summary>
        [System.Serializable]
        public class Response
        {
            public List<LabelAnnotation> labelAnnotations;
            public WebDetection webDetection;
        }
        #endregion
        #endregion

        /// <summary>
        /// Talk steps in order: detection, summon, request (tap, swipe, approach or photo),
        /// reaction and end, with LostTracking reachable after the summon.
        /// </summary>
        public enum TalkPhase
        {
            Start = 0,

            /// <summary>
            /// Detection lines are shown; the press after the last page starts the plane search.
            /// </summary>
            DetectionEnd,

            SearchStart,

            /// <summary>
            /// Waiting for a touch on a plane to place the model.
            /// </summary>
            DevilSummon,

            /// <summary>
            /// Summon effect playing; left through OnSummonEffectEnd.
            /// </summary>
            DevilSummonWait,

            /// <summary>
            /// Opening skit. There is no touch case for it, so presses only page through lines.
            /// </summary>
            TalkStart,

            RequestStart,

            RequestDialogWait,

            RequestTapWait,

            RequestSwipeWait,

            RequestApproachWait,

            /// <summary>
            /// Feel shown; Update picks the reaction line after 0.5 seconds.
            /// </summary>
            RequestFeelWait,

            /// <summary>
            /// The next press decides between success and another request by m_score.
            /// </summary>
            RequestEnd,

            RequestPhotoStart,

            RequestPhotoDialogWaitt,

            RequestPhotoWait,

            /// <summary>
            /// Set by the capture button while the photo is taken and confirmed.
            /// </summary>
            RequestPhotoSaving,

            RequestPhotoEnd,

            /// <summary>
            /// In this phase and the next, the back button and lost tracking are ignored.
            /// </summary>
            TalkSuccess,

            TalkSuccess_Closing,

            TalkFailure,

            /// <summary>
            /// Set by LostTracking; the scene reloads from here.
            /// </summary>
            LostTracking
        }
    }
}
