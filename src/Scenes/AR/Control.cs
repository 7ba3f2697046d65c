/*
 * Runs the AR camera scene from its first frame to its teardown. OnStart must run before
 * StartControl, because only OnStart creates view_ and loads the prefabs; StartControl then wires
 * the view callbacks and starts the AR session. AR plane events keep m_trackedPlane current, and a
 * background tap either summons the waiting devil (m_placeBtn/m_placeDevil) onto a hit plane or
 * animates devils already placed. Summoned models are kept per slot button in m_modelViews, which
 * the capture, scale and stop buttons depend on. Capture, save and posting share isSaving, and
 * permission answers come back through OnApplicationPause.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Peltevex.Common.AR;
using Peltevex.Common.UI;
using Peltevex.Common.UI.Dialog;
using Peltevex.Http.Devil;
using TALVORA.uGUI;
using ScreenCapture = Peltevex.Common.AR.Capture.ScreenCapture;

namespace Peltevex.Scenes.AR
{
    /// <summary>
    /// AR camera mode. A devil picked for a slot button is summoned where the player taps a
    /// detected plane, one per slot; the screen can then be captured, saved and posted.
    /// </summary>
    public class Control : MonoBehaviour
    {
        private Scene scene_ = null;
        private Model model_ = null;
        private Result result_ = null;
        private View view_ = null;

        private ARController m_arCtrl = null;
        /// <summary>
        /// Maps each detected plane to its marker object; a non-zero Count means there is somewhere
        /// to place a devil, which decides whether the placement hint is shown.
        /// </summary>
        private Dictionary<ARPlane, RecognizedArea> m_trackedPlane = new Dictionary<ARPlane, RecognizedArea>();
        /// <summary>
        /// At most one model per slot button; assigning through the indexer replaces the entry, and
        /// emptying the dictionary hides the capture, stop and scale buttons.
        /// </summary>
        private Dictionary<DevilButton, ModelView> m_modelViews = new Dictionary<DevilButton, ModelView>();

        /// <summary>
        /// Loaded once in OnStart; AddPlane does nothing while m_original_plane is still null.
        /// </summary>
        private GameObject m_original_plane = null;
        private GameObject m_original_call_effect = null;
        private GameObject m_original_recall_effect = null;
        private GameObject m_original_shadow = null;
        /// <summary>
        /// Created on the first summon with that devil's yaw and kept, unchanged, until
        /// OnOverrideDestroy.
        /// </summary>
        private GameObject m_lightRoot = null;

        // 一覧を開いた枠と、置き場所のタップ待ちの悪魔
        private DevilButton m_listBtn = null;
        /// <summary>
        /// m_placeBtn and m_placeDevil are set and cleared together; a non-null m_placeDevil puts
        /// the background tap into placement mode.
        /// </summary>
        private DevilButton m_placeBtn = null;
        private SCDevil m_placeDevil = null;

        /// <summary>
        /// While true, background taps are ignored and Update applies pinch scaling.
        /// </summary>
        private bool isEditMode = false;
        /// <summary>
        /// Finger distance from the previous two-finger frame; 0 means no baseline yet, so the next
        /// frame only records the distance.
        /// </summary>
        private float m_pinchDistance = 0f;
        /// <summary>
        /// Blocks a second save and any posting until one of the SaveImage callbacks clears it.
        /// </summary>
        private bool isSaving = false;
        private bool isCheckingLibraryPermission = false;
        /// <summary>
        /// Holds the captured texture from the save click until SaveImage runs, which can be later,
        /// after the permission prompt returns.
        /// </summary>
        private Texture2D m_texture = null;

        public void OnInit()
        {
            // OnOverrideDestroy restores the quality raised here.
            ARController.SetGraphicsQualityHigh();
        }

        public void OnStart()
        {
            // A refused camera leaves the list unfetched; the scene then shows only its close dialog.
            if (model_.Devil_data == null)
            {
                return;
            }
            // view_ is null only on the first call; later calls only rebuild the list with the
            // current sort and filter.
            if (view_ == null)
            {
                m_original_plane = (GameObject)TALVORA.Ab.Manager.LoadAsset("eff_ar_deco_recognized.prefab");
                m_original_call_effect = (GameObject)TALVORA.Ab.Manager.LoadAsset("eff_summon_devil.prefab");
                m_original_recall_effect = (GameObject)TALVORA.Ab.Manager.LoadAsset("eff_summon_recall_devil.prefab");
                m_original_shadow = (GameObject)TALVORA.Ab.Manager.LoadAsset("ar_shadow.prefab");

                view_ = View.Create(model_.SortName, model_.Devil_data);

                // 前の画面から渡された悪魔を枠に入れ、最初の一体を置き場所待ちにする
                for (int i = 0; i < model_.selecting_devils.Count && i < view_.DevilIcBtns.Count; i++)
                {
                    // Bounded by both counts: with 5 selected devils and 3 buttons, only the first
                    // 3 are put into slots.
                    view_.SetDevil(model_.selecting_devils[i], i);
                }
                if (model_.selecting_devils.Count > 0)
                {
                    // Only the first selected devil is made to wait for a tap on a plane.
                    SetPlaceDevil(view_.DevilIcBtns[0], model_.selecting_devils[0]);
                }
            }
            else
            {
                // ソート・絞込みから戻った
                view_.SetSortList(model_.Devil_data, model_.SortName, model_.CheckFilter(), true);
            }
        }

        public void StartControl()
        {
            view_.onClickDevilBtn = (DevilButton btn) =>
            {
                // Remembered so the devil chosen from the list goes into this slot.
                m_listBtn = btn;
                view_.ListEntry(btn);
            };

            view_.onClickListBtn = (SCDevil devil) =>
            {
                if (m_listBtn == null)
                {
                    // A list choice with no open slot is ignored.
                    return;
                }
                // The model already summoned for this slot is sent away first, whether the slot is
                // cleared or refilled, so a slot never holds two models.
                RemoveModel(m_listBtn);
                if (devil == null)
                {
                    // Unset: the slot is rebuilt empty and stays selected.
                    int idx = view_.DevilIcBtns.IndexOf(m_listBtn);
                    view_.SetDevil(null, idx);
                    m_listBtn = view_.m_selectedBtn;
                }
                else
                {
                    // Replaces any devil that was still waiting; clearing m_listBtn makes further
                    // list choices do nothing until a slot is tapped again.
                    SetPlaceDevil(m_listBtn, devil);
                    m_listBtn = null;
                }
            };

            view_.onSort = OnClickSort;

            view_.onClickCaptureBtn = (Canvas ui_canvas) =>
            {
                // Runs as a coroutine because hiding the planes has to last one frame before the
                // screen is read.
                StartCoroutine(Capture(ui_canvas));
            };

            view_.onClickSaveBtn = (Texture2D cap_texture) =>
            {
                if (!isSaving)
                {
                    isSaving = true;
                    m_texture = cap_texture;
                    // Without permission the save is finished from OnApplicationPause.
                    if (!ScreenCapture.HasPermission())
                    {
                        isCheckingLibraryPermission = true;
                        ScreenCapture.GetPermission();
                    }
                    else
                    {
                        SaveImage();
                    }
                }
            };

            // Ignored while a save runs; an existing session goes straight to composing, otherwise
            // a login runs first and a failed login is only logged.
            view_.onClickTwitterBtn = () =>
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

            view_.onClickBackBtn = () =>
            {
                // 戻り先が受け取る前に編成用の一覧を元に戻す
                model_.ResetList();
                scene_.OnNextScene();
            };

            view_.OnClickAnimStopButton = () =>
            {
                // Every placed devil gets the stop toggle, then the view updates the button state.
                foreach (ModelView model in m_modelViews.Values)
                {
                    model.OnClickAnimStopButton();
                }
                view_.ChangeStopBtnPressedTrigger();
            };

            view_.onClickScaleEditBtn = (bool is_edit) =>
            {
                isEditMode = is_edit;
                // Resetting the baseline stops the first pinch frame after toggling from using a
                // stale distance.
                m_pinchDistance = 0f;
            };
            view_.onFinishEdit = () =>
            {
                isEditMode = false;
            };
            view_.onClickResetButton = () =>
            {
                foreach (ModelView model in m_modelViews.Values)
                {
                    model.ChangeScaleDef();
                }
            };

            // Background taps go to OnUIBackTouchDown, which handles both summoning and touching
            // devils.
            view_.BackTouchHandler.onPointerDown = OnUIBackTouchDown;

            view_.UIEntry();

            // AR starts only after every callback is set, so plane events and taps find a ready
            // view.
            ARInit();
        }

        public void StopControl()
        {
        }

        public void OnEnd()
        {
        }

        public void OnOverrideDestroy()
        {
            // Handlers are removed before the session is disabled and destroyed, so no plane event
            // reaches this object during teardown.
            if (m_arCtrl != null)
            {
                m_arCtrl.PlaneAddEvent -= AddPlane;
                m_arCtrl.PlaneUpdateEvent -= UpdatePlane;
                m_arCtrl.PlaneRemoveEvent -= RemovePlane;
                m_arCtrl.ARDisable();
                Destroy(m_arCtrl.gameObject);
            }

            foreach (ModelView model in m_modelViews.Values)
            {
                if (model != null)
                {
                    // Destroying the parent object takes the model with it.
                    Destroy(model.transform.parent.gameObject);
                }
            }
            foreach (RecognizedArea area in m_trackedPlane.Values)
            {
                if (area != null)
                {
                    Destroy(area.gameObject);
                }
            }
            if (m_lightRoot != null)
            {
                Destroy(m_lightRoot);
            }

            // 編成用の一覧を元に戻す
            model_.ResetList();
            ARController.RestoreGraphicsQuality();
        }

        public void OnBackKey()
        {
            view_.OnClickBackButton();
        }

        private void ARInit()
        {
            if (m_arCtrl != null)
            {
                // A second call keeps the existing session instead of creating another.
                return;
            }
            m_arCtrl = ARController.CreateWithName("ARRoot");
            m_arCtrl.EnableARSession();
            m_arCtrl.PlaneAddEvent += AddPlane;
            m_arCtrl.PlaneUpdateEvent += UpdatePlane;
            m_arCtrl.PlaneRemoveEvent += RemovePlane;
            view_.SearchEntry();
        }

        private void SetPlaceDevil(DevilButton btn, SCDevil devil)
        {
            m_placeBtn = btn;
            m_placeDevil = devil;
            if (m_trackedPlane.Count > 0)
            {
                // With no plane yet the hint is left for AddPlane, which shows it when the first
                // plane arrives.
                view_.TextEntry(TALVORA.Text.Manager.GetText("ar_summon_place"));
            }
        }

        private void RemoveModel(DevilButton btn)
        {
            ModelView model;
            if (m_modelViews.TryGetValue(btn, out model))
            {
                // Removed from the dictionary before GoAway, so later loops over m_modelViews no
                // longer see it.
                m_modelViews.Remove(btn);
                if (model != null)
                {
                    model.GoAway();
                }
                if (m_modelViews.Count == 0)
                {
                    view_.CaptureBtnOut();
                    view_.StopButtonOut();
                    view_.ScaleButtonOut();
                }
            }
            // If this slot was waiting for a tap, the waiting state is dropped too, so a cleared
            // slot cannot be summoned.
            if (m_placeBtn == btn)
            {
                m_placeBtn = null;
                m_placeDevil = null;
            }
        }

        private void OnClickSort()
        {
            var arg = Peltevex.Scenes.SortFilter.Argument.Create(this.model_.sortItems, (int)this.model_.SortIndex,
                this.model_.IsAscend, (int)this.model_.FilterType, false,
                this.model_.FilterIndex, this.model_.filterItems1, this.model_.filterTab1,
                this.model_.FilterIndex, this.model_.filterItems2, this.model_.filterTab2,
                this.model_.FilterIndex, this.model_.filterItems3, this.model_.filterTab3,
                this.model_.FilterIndex, this.model_.filterItems4, this.model_.filterTab4,
                this.model_.filterMsg, 0, 0,
                this.model_.igt);
            // Sort and filter run as an added scene; on return OnStart finds view_ set and
            // rebuilds the list from the model.
            scene_.OnAddScene("SortFilter", arg);
        }

        #region 平地検出、悪魔召喚
        private void AddPlane(ARPlane arPlane)
        {
            // Null planes, planes seen before and planes arriving before the marker prefab is
            // loaded are skipped.
            if (arPlane == null || m_original_plane == null || m_trackedPlane.ContainsKey(arPlane))
            {
                return;
            }
            // A plane with no area is skipped for now, for example ExtentX 0.5 with ExtentZ 0
            // gives 0; a later update of it comes back here through UpdatePlane.
            if ((arPlane.ExtentZ * arPlane.ExtentX) == 0.0f)
            {
                return;
            }

            GameObject plane = Instantiate(m_original_plane, Vector3.zero, Quaternion.identity);
            RecognizedArea recognizedArea = plane.GetComponent<RecognizedArea>();
            recognizedArea._UpdateMeshIfNeeded(arPlane);
            m_trackedPlane.Add(arPlane, recognizedArea);

            // 最初の平地で置き場所の案内を出す
            if (m_trackedPlane.Count == 1)
            {
                // The search prompt is replaced, and the placement hint appears only if a devil is
                // waiting.
                view_.SearchOut();
                if (m_placeDevil != null)
                {
                    view_.TextEntry(TALVORA.Text.Manager.GetText("ar_summon_place"));
                }
            }
        }

        private void UpdatePlane(ARPlane arPlane)
        {
            RecognizedArea area;
            if (m_trackedPlane.TryGetValue(arPlane, out area))
            {
                area._UpdateMeshIfNeeded(arPlane);
            }
            else
            {
                // Planes first seen through an update, or skipped earlier for zero area, are added
                // here.
                AddPlane(arPlane);
            }
        }

        private void RemovePlane(ARPlane arPlane)
        {
            RecognizedArea area;
            if (m_trackedPlane.TryGetValue(arPlane, out area))
            {
                // Devils already placed stay where they are; only the marker is destroyed.
                m_trackedPlane.Remove(arPlane);
                if (area != null)
                {
                    Destroy(area.gameObject);
                }
            }
        }

        /// <summary>
        /// A fresh touch on the background summons the waiting devil onto the plane under it;
        /// without one it makes the touched devils act.
        /// </summary>
        private void OnUIBackTouchDown()
        {
            if (isEditMode || m_arCtrl == null)
            {
                // No placing or touching while scaling or before the AR session exists.
                return;
            }

            if (m_placeDevil == null)
            {
                foreach (ModelView model in m_modelViews.Values)
                {
                    if (model != null && model.isTouchDevil())
                    {
                        model.ChangeAnim();
                    }
                }
                return;
            }

            if (Input.touchCount < 1)
            {
                return;
            }
            // Only the first touch, and only as it begins, so holding a finger down does not
            // summon again.
            Touch touch = Input.GetTouch(0);
            if (touch.phase != TouchPhase.Began)
            {
                return;
            }

            // ARRaycastResult.Results takes a viewport point (0..1).
            Vector3 viewPos = m_arCtrl.m_firstPersonCamera.ScreenToViewportPoint(touch.position);
            List<ARRaycastResult> res = ARRaycastResult.Results(viewPos);
            if (res == null || res.Count == 0)
            {
                // On a miss the devil keeps waiting, so the next tap tries again.
                view_.TextEntry(TALVORA.Text.Manager.GetText("ar_outside_range"));
                Peltevex.Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("ar_flytext_outside_range"));
                return;
            }

            // The anchor sits at the nearest hit's pose, and the model is created under the
            // anchor's transform so it stays put as tracking updates.
            GameObject anchor_obj = new GameObject("AnchorObj");
            anchor_obj.transform.position = res[0].position;
            anchor_obj.transform.rotation = res[0].rotation;
            ARAnchorManager anchor = m_arCtrl.SetARAnchor(anchor_obj);

            Transform cam = m_arCtrl.m_firstPersonCamera.transform;
            // The devil's data is looked up by the id of the waiting SCDevil.
            ModelView modelView = ModelView.Create(Common.Context.FindDevil(m_placeDevil.id), anchor.transform, cam, m_original_call_effect, m_original_recall_effect, m_original_shadow);
            modelView.transform.LookAt(cam);
            // Only yaw is kept so the devil faces the camera while standing upright.
            modelView.transform.rotation = Quaternion.Euler(0f, modelView.transform.rotation.eulerAngles.y, 0f);
            modelView.m_view = view_;
            if (m_lightRoot == null)
            {
                m_lightRoot = Instantiate((GameObject)TALVORA.Ab.Manager.LoadAsset("ar_light.prefab"));
                // Only the first devil's yaw sets the light direction.
                m_lightRoot.transform.localEulerAngles = new Vector3(0f, modelView.transform.rotation.eulerAngles.y, 0f);
            }
            // The indexer replaces any earlier entry for this slot rather than throwing.
            m_modelViews[m_placeBtn] = modelView;

            // The server is told which devil was summoned in AR.
            Connect.RequestDevilSummonAR(m_placeDevil.id);

            // Clearing the waiting state turns later background taps into touches on placed
            // devils.
            m_placeBtn = null;
            m_placeDevil = null;
            view_.TextOut();
            view_.CaptureBtnEntry();
            view_.StopButtonEntry();
            view_.ScaleButtonEntry();
        }
        #endregion

        #region 撮影、保存
        private IEnumerator Capture(Canvas ui_canvas)
        {
            // Planes and the point cloud are hidden so they are not in the photo.
            foreach (RecognizedArea area in m_trackedPlane.Values)
            {
                area.gameObject.SetActive(false);
            }
            m_arCtrl.PointCloudSetActive(false);
            // Waiting one frame lets the hidden planes and point cloud drop out of the rendered
            // frame before it is read.
            yield return null;

            yield return ScreenCapture.GetCapture((sprite) =>
            {
                // Markers come back only inside the capture callback, after the image has been
                // taken.
                view_.ConfirmEntry(sprite.texture);

                foreach (RecognizedArea area in m_trackedPlane.Values)
                {
                    area.gameObject.SetActive(true);
                }
                m_arCtrl.PointCloudSetActive(true);
            }, ui_canvas);
        }

        private void SaveImage()
        {
            StartCoroutine(ScreenCapture.SaveImage(m_texture,
                () =>
                {
                    // Closing the saved dialog also closes the image confirmation.
                    ShowCommonDialog(TALVORA.Text.Manager.GetText("ar_dialg_saved"), () =>
                    {
                        view_.OnClickImageSaveCancelBtn();
                    });
                    // isSaving is cleared on both success and failure, so saving can be tried
                    // again.
                    isSaving = false;
                },
                () =>
                {
                    ShowCommonDialog(TALVORA.Text.Manager.GetText("ar_library_permission_error"));
                    isSaving = false;
                }
            ));
        }

        public void LoginCompleteWithCompose(TwitterKit.Unity.TwitterSession session)
        {
            // The captured image is written to persistent storage and handed over as a file URI.
            string path = "file://" + Application.persistentDataPath + "/Screenshot.png";
            // With no capture image nothing is written, but Compose still receives the same file
            // path.
            Texture2D tex = view_.GetCaptureImg();
            if (tex != null)
            {
                File.WriteAllBytes(Application.persistentDataPath + "/Screenshot.png", tex.EncodeToPNG());
            }

            // Only a successful post shows a dialog; failures and cancels are just logged.
            TwitterKit.Unity.Twitter.Compose(session, path,
                TALVORA.Text.Manager.GetText("ar_twitter_text"), new[] { TALVORA.Text.Manager.GetText("ar_twitter_hashtag") },
                (tweetId) =>
                {
                    ShowCommonDialog(TALVORA.Text.Manager.GetText("ar_dialog_posted"));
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

        private void ShowCommonDialog(string text, System.Action callback = null)
        {
            // A single blue close button; the callback, if any, runs when it is pressed.
            Button b = new Button();
            b.color = ButtonCommon.Color.Blue;
            b.size = ButtonCommon.Size.Medium;
            b.text = TALVORA.Text.Manager.GetText("common_close");
            b.onClick = () =>
            {
                if (callback != null)
                {
                    callback();
                }
            };
            Common.UI.Dialog.View.Create(string.Empty, text, null, Size.Auto, Layer.Overlay, b);
        }

        /// <summary>
        /// Two fingers moving apart or together resize every summoned devil while editing.
        /// </summary>
        private void Update()
        {
            // Anything other than exactly two touches in edit mode drops the baseline, so lifting
            // a finger never causes a scale jump.
            if (!isEditMode || Input.touchCount != 2)
            {
                m_pinchDistance = 0f;
                return;
            }
            float distance = Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);
            if (m_pinchDistance > 0f)
            {
                // Scaled by screen width: 1080 wide with the distance going from 300 to 354 gives
                // 54 / 1080 = 0.05; pinching together gives a negative value.
                float value = (distance - m_pinchDistance) / Screen.width;
                foreach (ModelView model in m_modelViews.Values)
                {
                    model.ChangeScale(value);
                }
                // Called only once a real change has been computed, not on the baseline frame.
                view_.PinchStart();
            }
            // Stored every frame, so each change is measured from the previous frame only.
            m_pinchDistance = distance;
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            // The scene's camera permission answer arrives when focus returns.
            if (!pauseStatus && scene_ != null && scene_.isCheckingCameraPermission)
            {
                // A camera-permission answer is handled alone; the return means a pending library
                // check waits for the next resume.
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

            if (!pauseStatus && isCheckingLibraryPermission)
            {
                isCheckingLibraryPermission = false;
                // SaveImage runs whatever the answer; if saving fails, its failure callback shows
                // the permission error text and clears isSaving.
                SaveImage();
            }
        }
    }
}
