/*
 * Connects the shared scene lifecycle to the menu's Control. Each base-class hook forwards to the
 * matching Control method, and OnStartControl and OnStopControl also keep enableBack in step with
 * the handlers. Data arrives in ReceiveArgument and in the ReceiveResult overloads, one per
 * returning scene type. These update the Model and choose anim, which Control reads when it builds
 * the view. Leaving goes through BackScene, which fills the shared Result with tutorial data
 * before calling the scene manager.
 */
using System;
using UnityEngine;

namespace Peltevex.Scenes.Guild.Menu
{
    /// <summary></summary>
    public class Scene : Common.Scene.Base
    {
        /// <summary></summary>
        public View.Anim anim;

        /// <summary></summary>
        private Control control_;

        /// <summary></summary>
        private Model model_;

        /// <summary></summary>
        private Result result_;

        public override void OnInitScene()
        {
            control_.OnInit();
        }

        public override void OnInitSceneWait() { }

        public override void OnStartScene()
        {
            control_.OnStart();
        }

        public override void OnStartSceneWait() { }

        public override void OnStartControl()
        {
            // Back input is enabled together with the Control's handlers and disabled together
            // with them in OnStopControl.
            enableBack = true;
            control_.StartControl();
        }

        public override void OnStopControl()
        {
            enableBack = false;
            control_.StopControl();
        }

        public override void OnPrepareEndScene(bool isNextAddScene) { }

        public override void OnPrepareEndSceneWait() { }

        public override void OnEndScene()
        {
            control_.OnEnd();
        }

        protected override void OnOverrideDestroyScene()
        {
            // Clears the "guild_menu" UI group, the same group name that View.Create and the info
            // view use.
            TALVORA.uGUI.Manager.ClearGroup("guild_menu");
        }

        public override void OnBackScene()
        {
            // Routed to Control.OnBack, which either leaves the scene or returns from the
            // member-settings panel.
            control_.OnBack();
        }

        /// <summary>
        /// 次のシーンに遷移
        /// </summary>
        /// <param name="sceneId">sceneId</param>
        /// <param name="attr">attr</param>
        public void OnNextScene(string sceneId = null, Sys.Scene.Attribute attr = null)
        {
            // A null or empty sceneId goes back with result_ as it stands, without the tutorial
            // fields BackScene sets. Otherwise the manager changes to sceneId with attr.
            if (string.IsNullOrEmpty(sceneId))
            {
                Sys.Scene.Manager.Back(result_);
            }
            else
            {
                Sys.Scene.Manager.Change(sceneId, attr);
            }
        }

        /// <summary>
        /// シーン追加
        /// </summary>
        /// <param name="sceneId">sceneId</param>
        /// <param name="arg">arg</param>
        public void OnAddScene(string sceneId, object arg)
        {
            Sys.Scene.Manager.Add(sceneId, arg);
        } 

        /// <summary>
        /// シーン終了
        /// </summary>
        public void BackScene()
        {
            // Every call sends back the model's igt with prg fixed to "005", along with isLeave if
            // the leave or disband flow set it.
            result_.igt = model_.igt;
            result_.prg = "005";
            Sys.Scene.Manager.Back(result_);
        }

        /// <summary>
        /// シーン引き数受信
        /// </summary>
        /// <param name="prevSceneId">前回シーンID</param>
        /// <param name="arg">引数</param>
        private void ReceiveArgument(string prevSceneId, Argument arg)
        {
            // The model is rebuilt entirely from the argument, and the tutorial fields are copied
            // after it.
            model_.Initialize(
                arg.avator,arg.avatorList,
                arg.symbol, arg.symbolList,
                arg.members,
                arg.applicants,
                arg.info);

            model_.igt = arg.igt;
            model_.prg = arg.prg;

            // IsLeader is evaluated on the just-loaded members: EntryLeader for a leader,
            // EntryMember otherwise.
            if (model_.IsLeader)
            {
                anim = View.Anim.EntryLeader;
            }
            else
            {
                anim = View.Anim.EntryMember;
            }
        }

        /// <summary>
        /// シーン結果受信
        /// </summary>
        /// <param name="prevSceneId">前回シーンID</param>
        /// <param name="res">結果情報</param>
        private void ReceiveResult(string prevSceneId, string resultSceneId, Guild.Avator.Result res)
        {
            // アバター更新
            model_.Avator = res.id;
            // The avatar setter above also patches the own member entry. The tutorial fields are
            // replaced with what the avatar scene returned.
            model_.igt = res.igt;
            model_.prg = res.prg;

            // 倶楽部画面復帰アニメーションセット
            if (model_.IsLeader)
            {
                anim = View.Anim.EntryLeader;
            }
            else
            {
                anim = View.Anim.EntryMember;
            }
        }
        /// <summary>
        /// シーン結果受信
        /// </summary>
        /// <param name="prevSceneId">前回シーンID</param>
        /// <param name="res">結果情報</param>
        private void ReceiveResult(string prevSceneId, string resultSceneId, Symbol.Result res)
        {
            // 倶楽部エンブレム更新
            if (res.id != 0)
            {
                model_.Symbol = res.id;
            }

            anim = View.Anim.EntryLeader;
        }

        /// <summary>
        /// シーン結果受信
        /// </summary>
        /// <param name="prevSceneId">前回シーンID</param>
        /// <param name="res">結果情報</param>
        private void ReceiveResult(string prevSceneId, string resultSceneId, Remove.Result res)
        {
            // メンバー更新
            if (res.member != null)
            {
                // Member and symbol-list updates apply only when present, and the return animation
                // lands on the member-settings panel.
                model_.UpdateMember(res.member.data);
            }

            // エンブレムリスト更新
            if (res.symbol != null)
            {
                model_.UpdateSymbolList(res.symbol.list);
            }

            // 倶楽部メンバー画面復帰アニメーションセット
            anim = View.Anim.EntryMemberSetting;
        }

        /// <summary>
        /// シーン結果受信
        /// </summary>
        /// <param name="prevSceneId">前回シーンID</param>
        /// <param name="res">結果情報</param>
        private void ReceiveResult(string prevSceneId, string resultSceneId, LeaderSet.Result res)
        {
            // メンバー更新
            if (res.members != null)
            {
                // After a leader change the user may no longer hold position 2, so IsLeader is
                // checked again on the new members. A leader returns to member settings; otherwise
                // the plain member entry plays.
                model_.UpdateMember(res.members);
            }

            // リーダー画面復帰アニメーションセット
            if (model_.IsLeader)
            {
                anim = View.Anim.EntryMemberSetting;
            }
            else
            {
                anim = View.Anim.EntryMember;
            }
        }

        /// <summary>
        /// シーン結果受信
        /// </summary>
        /// <param name="prevSceneId">前回シーンID</param>
        /// <param name="res">結果情報</param>
        private void ReceiveResult(string prevSceneId, string resultSceneId, Applicant.Result res)
        {
            // 申請者更新
            if (res.applicants != null)
            {
                // Applicants, members and the symbol list each update only when non-null. The view
                // then returns to the leader top panel.
                model_.UpdateApplicant(res.applicants);
            }

            // メンバー更新
            if (res.member != null)
            {
                model_.UpdateMember(res.member.data);
            }

            // エンブレムリスト更新
            if (res.symbol != null)
            {
                model_.UpdateSymbolList(res.symbol.list);
            }

            // 自分の倶楽部リーダー画面復帰アニメーションセット
            anim = View.Anim.EntryLeader;
        }
    }
}
