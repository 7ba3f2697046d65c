/*
 * Drives the devil review screen. OnStart sets up the main menu, background, comment view and back
 * button, then starts the tutorial with a callback. StartControl wires view events to requests on
 * the shared Connect, applies the replies to the Model and refreshes the View. Each network action
 * first calls the scene's OnStopControl, which clears the handlers, and calls OnStartControl again
 * when the reply arrives, so input is blocked while a request is in flight. OnTutorialEnd stops
 * control while the tutorial's end is reported and restarts it afterward.
 */
using System;
using UnityEngine;
using Peltevex.Common.Localize;
using Peltevex.Common.UI;
using Peltevex.Game.MainMenu;
using Peltevex.Game.Party;
using Peltevex.Game.Tutorial;
using Peltevex.Http.Devil;
using Peltevex.Http.Summoner;
using Peltevex.Http.Tutorial;
using Peltevex.Scenes.PlayerSimple;
using Peltevex.Sys.Scene;

namespace Peltevex.Scenes.DevilReview {
    public class Control : MonoBehaviour {
        private Scene scene_;
        private Model model_;
        private View view_;
        private ButtonBack btnBack_;
        private Connect connect;

        #region System.Callback

        public void OnInit() {
        }

        /// <summary>
        /// Keeps the Connect instance from Scene, so later requests go through the object whose
        /// error flag Scene checks.
        /// </summary>
        public void OnStart(Connect connect) {
            this.connect = connect;

            if (model_.isMainMenu) {
                Game.MainMenu.Control.Open(model_.mainMenuScene);
            } else {
                Game.MainMenu.Control.Remove();
            }
            // The view is built only once; later OnStart calls keep the existing view and do not
            // replay the tutorial.
            if (null == view_) {
                if (model_.isBg) {
                    Game.Party.BG.Create();
                }
                view_ = View.Create(model_.devil, model_.Comments, model_.Sort, model_.isDevilSimple);

                btnBack_ = ButtonBack.Create(this.view_.transform);

                //チュートリアル処理
                Game.Tutorial.Utility.Play(model_.igt, 221, "001", OnTutorialEnd);
            }
        }

        public void StartControl() {
            btnBack_.onClick = () => {
                scene_.OnBackScene();
            };

            // Empty text is ignored. On success the model is rebuilt from the three lists in the
            // reply, so the posted comment appears in whichever order is selected. Control is
            // re-enabled whether or not a reply object arrived.
            view_.onEndEdit = (string txt, bool open) => {
                if (!string.IsNullOrEmpty(txt)) {
                    scene_.OnStopControl();
                    connect.RequestDevilReviewSend(model_.devil.id, txt, open, (DevilReviewSendResponse _res) => {
                        if (_res != null) {
                            model_.Initialize(_res.best_comments, _res.like_comments, _res.latest_comments);
                            view_.Refresh(model_.Comments);
                            view_.ClearText();
                            if (open && _res.is_unhas) {
                                new Common.UI.Dialog.Control(null, TALVORA.Text.Manager.GetText("devil_review_unhas_msg"), null, null, Common.UI.Dialog.Size.S, Common.UI.Dialog.Button.Close);
                            }
                        }
                        scene_.OnStartControl();
                    });
                }
            };

            view_.onClickDevil = (SCComment _comment) => {
                scene_.OnStopControl();
                connect.RequestDevilReviewInfo(_comment.msg_id, (DevilReviewInfoResponse _res) => {
                    // On success control stays stopped while DevilSimple is added on top; only a
                    // failed lookup re-enables it here.
                    if (_res != null) {
                        scene_.OnAddScene("DevilSimple", new DevilSimple.Argument(_res.devil));
                    } else {
                        scene_.OnStartControl();
                    }
                });
            };

            view_.onClickDelete = (SCComment _comment) => {
                new Common.UI.Dialog.Control(null, TALVORA.Text.Manager.GetText("devil_review_delete_msg"), null, (int _value) => {
                    // Only the dialog value 1 starts the delete; any other value leaves the list
                    // untouched and control running.
                    if (_value == 1) {
                        scene_.OnStopControl();
                        connect.RequestDevilReviewDelete(_comment.msg_id, (DevilReviewDeleteResponse _res) => {
                            if (_res != null) {
                                model_.Remove(_comment.msg_id);
                                view_.Refresh(model_.Comments);
                            }
                            scene_.OnStartControl();
                        });
                    }
                }, Common.UI.Dialog.Size.S, Common.UI.Dialog.Button.OkCancel);
            };

            view_.onClickLike = (SCComment _comment) => {
                scene_.OnStopControl();
                connect.RequestDevilReviewLike(_comment.msg_id, (DevilReviewLikeResponse _res) => {
                    if (_res != null) {
                        // Only the tapped cell is redrawn, since a like changes its count and
                        // button but not the list order.
                        model_.LikeIt(_comment);
                        view_.RefreshItem(_comment);
                    }
                    scene_.OnStartControl();
                });
            };

            view_.onChangeSort = (Model.SortType _sort) => {
                // Picking the current order again does nothing; otherwise the view is redrawn from
                // the other list.
                if (model_.Sort != _sort) {
                    model_.Sort = _sort;
                    view_.Refresh(model_.Comments);
                }
            };

			view_.onClickPlayer = (int _user_id) =>
			{
                // Tapping one's own name opens nothing.
                if(_user_id != Common.Static.UserID)
				{
					scene_.OnAddScene("PlayerSimple", new PlayerSimple.Argument(_user_id, Peltevex.Server.Define.Game.FRIEND_OFFER_ROUTE_DEVIL_REVIEW));
				}
            };
        }

        public void StopControl() {
            btnBack_.onClick = null;
            view_.onEndEdit = null;
            view_.onClickDevil = null;
            view_.onClickDelete = null;
            view_.onClickLike = null;
            view_.onChangeSort = null;
        }

        public void OnEnd() {
        }

        #endregion
        #region Private

        /// <summary>
        /// Control is stopped while the tutorial end is reported; success restarts it, and a
        /// failure returns to the title screen.
        /// </summary>
        private void OnTutorialEnd(bool is_skip) {
            StopControl();

            TutorialDramaConnect.InGameTutorialEnd(model_.igt.id, is_skip, () => {
                StartControl();
            }, (int arg) => {
                Common.Static.ReturnTitle();
            });
        }

        #endregion
    }
}
