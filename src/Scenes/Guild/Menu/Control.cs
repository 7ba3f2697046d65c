/*
 * Drives the guild menu screen. OnStart builds the view once from the model and starts any pending
 * tutorial step. StartControl and StopControl attach and detach the click handlers, which open
 * other guild scenes or run the disband and leave flows. The owning Scene calls these in lifecycle
 * order, so view and btnBack, created in OnStart, must exist before StartControl runs. Navigation
 * always goes through the scene's OnNextScene, OnAddScene and BackScene. Awake and OnDestroy tie
 * the guild background's creation and removal to this component's lifetime.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Peltevex.Scenes.Guild.Menu
{
    /// <summary></summary>
    public class Control : MonoBehaviour
    {
        /// <summary></summary>
        private Scene scene_;

        /// <summary></summary>
        private Model model_;

        /// <summary></summary>
        private Result result_;

        /// <summary></summary>
        private View view;

        /// <summary></summary>
        private Common.UI.ButtonBack btnBack;

        /// <summary></summary>
        private Connect connect = new Connect();

        /// <summary></summary>
        public void OnInit()
        {}

        /// <summary></summary>
        public void OnStart()
        {
            // UIフレームのセット
            Game.MainMenu.Control.Remove();

            // Guards against building a second view and back button if OnStart runs again while
            // this component still holds a view.
            if (view == null)
            {
                // These model values are read once here. Setup uses them to choose which button
                // set gets listeners and which badges show, and to build the user's avatar icon.
                view = View.Create(model_.Own, model_.IsLeader, model_.NewApplicantNum, model_.IsSettingNew, model_.IsAlone);
                // scene_.anim was chosen by the scene's ReceiveArgument or ReceiveResult, for
                // example EntryLeader for a leader. It picks the entry trigger and which canvas
                // group accepts raycasts.
                view.SetAnimation(scene_.anim);

                btnBack = Common.UI.ButtonBack.Create(view.transform);

                Common.UI.InfoView.Create(TALVORA.Text.Manager.GetText("guild_menu_info_msg"), "guild_menu");
                Game.Guild.BG.ShowEffect(true);

                // When the tutorial check for 603 passes, prg picks the focused node and the end
                // action. "002" focuses the avatar and later opens the avatar scene. "004" focuses
                // the back target and later runs OnBack. Any other prg leaves end null.
                if (Game.Tutorial.Utility.IsPlay(model_.igt, 603)) // 倶楽部機能
                {
                    System.Action<string> end = null;
                    if (model_.prg == "002")
                    {
                        view.AvatorFocus = 0;
                        end = _next => ChangeSceneAvator();
                    }
                    else if (model_.prg == "004")
                    {
                        view.BackFocus = 0;
                        end = _next => OnBack();
                    }

                    // With end still null the step is played with no follow-up action.
                    Game.Tutorial.Utility.Play(model_.igt, model_.igt.id, model_.prg, null, end);
                }
            }
        }

        /// <summary></summary>
        public void StartControl()
        {
            // Handlers are plain field assignments, so calling StartControl again replaces them
            // rather than stacking them.
            btnBack.onClick = ()=> OnBack();
            view.onClickAvator = ()=> ChangeSceneAvator();
            // Symbol, applicant, leader-set and remove are all pushed as Backable scenes, each
            // with an argument built from the model's current values.
            view.onClickSymbol = () => {
                var attr = Sys.Scene.Attribute.Backable;
                attr.arg = new Symbol.Argument(model_.Info.id, model_.Symbol, model_.SymbolList, model_.igt);
                scene_.OnNextScene("Guild.Symbol", attr);
            };
            // Settings is added on top of this scene with OnAddScene instead of replacing it, and
            // receives the guild info and the leader flag.
            view.onClickSetting = () => scene_.OnAddScene("Guild.Setting", new Setting.Argument(model_.Info, model_.IsLeader));
            view.onClickMember = () => {
                // With zero or one member (IsAlone), member settings is refused with an error
                // sound and floating text. Otherwise the view animates to the member-settings
                // panel that holds the leader-set and remove buttons.
                if (model_.IsAlone)
                {
                    Common.SE.Play(Common.SE.Cue.ErrorNormal);
                    Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("guild_menu_leader_msg_alone"));
                }
                else
                {
                    view.SetAnimation(View.Anim.ChangeMemberSetting);
                }
            };
            view.onClickApplicant = () => {
                var attr = Sys.Scene.Attribute.Backable;
                attr.arg = new Applicant.Argument(model_.Applicants, model_.Info.id, model_.Info.member_max);
                scene_.OnNextScene("Guild.Applicant", attr);
            };
            // Confirm receives a request delegate and later invokes it with its own completion
            // callback, so the disband response comes back through that callback.
            view.onClickDisband = () => Confirm<Http.Guild.GuildDisbandResponse>(
                TALVORA.Text.Manager.GetText("guild_menu_disband_confirm_msg"),
                TALVORA.Text.Manager.GetText("guild_menu_disband_finished_msg"),
                _action => connect.RequestGuildDisband(model_.Info.id, _action));

            view.onClickLeave = () => {
                // A leader cannot leave and only gets a close-only dialog. A member goes through
                // the same two-step confirmation as disband, with the guild name inserted into the
                // first message.
                if (model_.IsLeader)
                {
                    new Common.UI.Dialog.Control(
                        null,
                        TALVORA.Text.Manager.GetText("guild_menu_leave_ng_msg"),
                        null,
                        null,
                        Common.UI.Dialog.Size.Auto,
                        Common.UI.Dialog.Button.Close);
                }
                else
                {
                    Confirm<Http.Guild.GuildLeaveResponse>(
                        TALVORA.Text.Manager.GetText("guild_menu_leave_confirm_msg", model_.Info.name),
                        TALVORA.Text.Manager.GetText("guild_menu_leave_finished_msg"),
                        _action => connect.RequestGuildLeave(model_.Info.id, _action));
                }
            };
            view.onClickLeaderSet = () => {
                var attr = Sys.Scene.Attribute.Backable;
                attr.arg = new LeaderSet.Argument(model_.Members, model_.Info.id, model_.Info.member_max);
                scene_.OnNextScene("Guild.LeaderSet", attr);
            };
            view.onClickRemove = () => {
                var attr = Sys.Scene.Attribute.Backable;
                attr.arg = new Remove.Argument(model_.Members, model_.Info.id, model_.Info.member_max);
                scene_.OnNextScene("Guild.Remove", attr);
            };
        }

        /// <summary></summary>
        public void StopControl()
        {
            // Clearing these makes the view's button listeners do nothing, because Setup wraps
            // every handler call in a null check.
            btnBack.onClick = null;
            view.onClickSymbol = null;
            view.onClickSetting = null;
            view.onClickMember = null;
            view.onClickApplicant = null;
            view.onClickDisband = null;
            view.onClickLeave = null;
            view.onClickLeaderSet = null;
            view.onClickRemove = null;
        }

        /// <summary></summary>
        public void OnEnd()
        {}

        /// <summary></summary>
        public void OnBack()
        {
            // IsTop is true while the animator is in a top-panel entry or stay state. Back then
            // leaves the scene; otherwise the view is on member settings and animates back to the
            // top panel.
            if (view.IsTop)
            {
                scene_.BackScene();
            }
            else
            {
                view.SetAnimation(View.Anim.BackMemberSetting);
            }
        }

        /// <summary>
        /// 脱退、倶楽部解散の確認ダイアログ
        /// </summary>
        /// <param name="confirmMsg">ダイアログメッセージ</param>
        /// <param name="completeMsg">完了ダイアログメッセージ</param>
        /// <param name="action">API通信コールバックアクション</param>
        private void Confirm<T>(string confirmMsg, string completeMsg, Action<Action<T>> action)
        {
            // Input stays stopped for the whole flow. Every branch that does not leave the scene
            // calls StartControl again: cancel at either dialog, or a null response.
            StopControl();

            // The completion dialog sets result_.isLeave and backs out of the scene only after the
            // player closes it.
            System.Action _complete = () =>
            {
                new Common.UI.Dialog.Control(
                     null,
                     completeMsg,
                     null,
                     _ => { result_.isLeave = true; scene_.BackScene(); },
                     Common.UI.Dialog.Size.Auto,
                     Common.UI.Dialog.Button.Close);
            };

            // Second, final confirmation; the request is sent only after this one returns 1.
            System.Action _confirm = () =>
            {
                new Common.UI.Dialog.Control(
                     null,
                     TALVORA.Text.Manager.GetText("guild_menu_last_confirm_msg"),
                     null,
                     _value =>
                     {
                         if (_value == 1)
                         {
                             // A non-null response clears the stored guild ID, restarts chat and
                             // then shows the completion dialog. A null response counts as failure
                             // and only re-enables input.
                             action(_res => { if (_res != null) { Common.Static.GuildID = 0; Sys.Chat.ChatManager.RestartChat(true); _complete(); } else { StartControl(); } });
                         }
                         else
                         {
                             StartControl();
                         }
                     },
                     Common.UI.Dialog.Size.Auto,
                     Common.UI.Dialog.Button.OkCancel);
            };

            // The flow is confirm, then last confirm, then request, then completion dialog, then
            // BackScene. A value of 1 here moves on to the last confirm, and any other value
            // re-enables input.
            new Common.UI.Dialog.Control(
                null,
                 confirmMsg,
                 null,
                 _value=>
                 {
                     if (_value == 1)
                     {
                         _confirm();
                     }
                     else
                     {
                         StartControl();
                     }
                 },
                 Common.UI.Dialog.Size.Auto,
                 Common.UI.Dialog.Button.OkCancel);
        }

        /// <summary></summary>
        private void ChangeSceneAvator()
        {
            // Shared by the avatar click and the tutorial end action. The tutorial data passed in
            // comes back in the avatar result, where Scene copies it back into the model.
            var attr = Sys.Scene.Attribute.Backable;
            attr.arg = new Guild.Avator.Argument(model_.Avator, model_.AvatorList, model_.igt);
            scene_.OnNextScene("Guild.Avator", attr);
        }

        /// <summary>
        /// The guild background is created here and removed in OnDestroy, so it lives exactly as
        /// long as this component.
        /// </summary>
        private void Awake()
        {
            Game.Guild.BG.Create();
        }

        private void OnDestroy()
        {
            Game.Guild.BG.Remove();
        }
    }
}
