/*
 * Controls helper selection before a quest. The first OnStart builds the view together with the
 * background, resource bar, back button, info messages and, for tutorial id 409, a tutorial drama.
 * Later starts only refresh sorting. StartControl wires the back, sort, helper, devil and friend
 * actions, and StopControl clears them. Picking a helper, finishing the tutorial step, or running
 * auto-play all move to BattleQuestParty with the model's dungeon, quest and area name plus the
 * chosen helper.
 */
using UnityEngine;
using Peltevex.Http.Quest;
using Peltevex.Http.Map;
using Peltevex.Scenes.BattleQuestParty;
using Peltevex.Http.Party;
using Peltevex.Http.Tutorial;
using Peltevex.Common.UI.Dialog;
using Peltevex.Game.Drama;
using Peltevex.Http.Devil;
using Peltevex.Http.Friend;
using Peltevex.Game.MainMenu;
using Peltevex.Game.PlayerInfo;

namespace Peltevex.Scenes.Helper
{
    public class Control : MonoBehaviour
    {
        private Scene scene_ = null;
        private Model model_ = null;
        private View view_ = null;
        private Common.UI.ButtonBack btnBack_ = null;
        // PT所持数表示
        private Game.InfoBarView infoBar = null;

        public void OnInit() { }

        public void OnStart()
        {
            // メインメニュー
            Game.MainMenu.Control.Open(Game.MainMenu.Scene.Story);
            // チャット
            Game.Chat.Control.Create(Game.Chat.Scene.Normal);

            // リソースデータの更新
            if (view_ == null) {
                // 背景
                Game.Party.BG.Create();
                // チュートリアルの初回の販売一覧からとかであば固定化
                if (model_.igt != null && model_.igt.id == 409) {
                    // Cleared before the view is built, so the view is created from the cleared
                    // sort settings.
                    model_.ClearSortFilter();
                }
                // The view_ null check makes this setup run once; a return from the sort scene
                // takes the else branch instead.
                view_ = View.Create(model_.Helpers, model_.HelperMax, model_.selectedHelper, model_.SortName, model_.IsAscend);

                ResourceView.Create(ResourceView.TrsType.DevilBuster, view_.transform);

                // ヘルパー0の検出
                bool _helper_no_stock = false;
                if (model_.Helpers != null) {
                    for (int i = 0; i < model_.Helpers.Length; i++) {
                        if (!model_.Helpers[i].is_lock) {
                            _helper_no_stock = true;
                            break;
                        }
                    }
                }
                // Resolves to the text key "helper_msg_ok" or "helper_msg_ng".
                string _helper_msg = "helper_msg_";
                if (_helper_no_stock) {
                    _helper_msg += "ok";
                } else {
                    _helper_msg += "ng";
                }
                btnBack_ = Common.UI.ButtonBack.Create(view_.transform);

                Common.UI.InfoView.Create(
                    TALVORA.Text.Manager.GetText(_helper_msg),
                    "helper"
                );

                // ヘルプメッセージ表示
                infoBar = Game.InfoBarView.Create(TALVORA.Text.Manager.GetText("helper_help_msg"), view_.transform);

                // チュートリアルステップ格納
                if (model_.igt != null && model_.igt.id == 409) {
                    // The helper highlight stays on until OnTutorialSelect, which the drama calls
                    // back after step "001".
                    view_.TutorialHelperSet(true);
                    ViewOnDrama.Create(
                        model_.igt,
                        "001",
                        null,
                        OnTutorialSelect,
                        null,
                        false
                    );
                }
                // Reset after the build, so a later OnStart reloads the list only if IsSort is
                // true again by then.
                model_.IsSort = false;
            } else {
                // ソートの更新
                if (model_.IsSort) {
                    // With a sort change, the label is updated and the list reloaded with no
                    // selection; otherwise only the label is updated.
                    view_.ChangeSort(model_.SortName);
                    view_.SetupHelper(model_.Helpers, model_.HelperMax, null);
                    model_.IsSort = false;
                } else {
                    view_.ChangeSort(model_.SortName);
                }
            }
        }

        public void StartControl()
        {
            // 戻るアクション
            btnBack_.onClick = delegate ()
            {
                scene_.OnBackScene();
            };
            // ソートアクション
            view_.onSort = delegate ()
            {
                // ソートデータ送信
                var _args = Scenes.SortFilter.Argument.Create(model_.sortItems, (int)model_.SortIndex, model_.IsAscend, 0);
                scene_.OnAddScene("SortFilter", _args);
            };

            view_.onClickHelper = delegate (SCHelper _helper)
            {
                // A locked helper shows a dialog and stops here. A null helper passes through and
                // enters the party scene without a helper.
                if (_helper != null && _helper.is_lock) {
                    new Common.UI.Dialog.Control(null, TALVORA.Text.Manager.GetText("helper_lock_msg"), null, null, Common.UI.Dialog.Size.S, Common.UI.Dialog.Button.Close);
                    return;
                }

                var atr = Sys.Scene.Attribute.Backable;
                atr.arg = new BattleQuestParty.Argument(
                    model_.Dungeon,
                    model_.Quest,
                    model_.AreaName,
                    _helper
                );
                scene_.OnNextScene("BattleQuestParty", atr);
            };

            view_.onDevil = delegate (SCHelper _helper)
            {
                // Opens the devil detail using the friend's user id and helper uniq; the four
                // flags are passed positionally.
                scene_.OnAddScene("DevilSimple", new DevilSimple.Argument(
                    _helper.friend.user_id,
                    _helper.friend.helper.uniq,
                    false,
                    false,
                    false,
                    true
                ));
            };

            view_.onFriend = delegate (SCFriend _friend)
            {
                scene_.OnAddScene("PlayerSimple", new PlayerSimple.Argument(
                    _friend.user_id,
                    Server.Define.Game.FRIEND_OFFER_ROUTE_RECOMMEND,
                    _friend
                ));
            };

            // Chat is enabled only while control is active and disabled again in StopControl.
            Game.Chat.Control.EnableControl();
            // Auto-play skips manual selection. The first helper is used only when IsAutoHelper is
            // set and it is unlocked; otherwise a null helper is sent.
            if (Game.AutoPlay.Model.isAutoPlay) {
                SCHelper helper = null;
                if (Common.Static.IsAutoHelper && model_.Helpers.Length > 0 && !model_.Helpers[0].is_lock) {
                    helper = model_.Helpers[0];
                }
                var atr = Sys.Scene.Attribute.Backable;
                atr.arg = new BattleQuestParty.Argument(
                    model_.Dungeon,
                    model_.Quest,
                    model_.AreaName,
                    helper
                );
                scene_.OnNextScene("BattleQuestParty", atr);
            }
        }

        public void StopControl()
        {
            btnBack_.onClick = null;
            view_.onSort = null;
            view_.onClickHelper = null;
            view_.onDevil = null;
            view_.onFriend = null;
            Game.Chat.Control.DisableControl();
        }

        public void OnEnd()
        {
            if (infoBar != null) {
                infoBar.Close();
                infoBar = null;
            }
        }

        /* ==============================================
            イベント系
           ============================================== */
        private void OnTutorialSelect(string tag)
        {
            // Clears the tutorial highlight and continues with the first helper and drama step
            // "002". This assumes Helpers has at least one entry.
            view_.TutorialHelperSet(false);
            var attr = Sys.Scene.Attribute.Backable;
            attr.arg = new BattleQuestParty.Argument(
                model_.Dungeon,
                model_.Quest,
                model_.AreaName,
                model_.Helpers[0],
                model_.igt,
                "002"
            );
            scene_.OnNextScene("BattleQuestParty", attr);
        }
    }
}
