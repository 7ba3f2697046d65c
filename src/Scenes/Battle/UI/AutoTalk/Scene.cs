/*
 * Scene for choosing auto-talk behaviour. Create adds it to the scene manager under SceneID, and
 * each lifecycle override forwards to the Control component, which builds and runs the dialog.
 * Destroying the scene clears the UI group named by GroupName. OnNextScene either goes back or
 * changes to a named scene.
 */
using UnityEngine;
using System;
using Peltevex.Common.Scene;

namespace Peltevex
{
namespace Scenes.Battle.UI.AutoTalk
{
	/// <summary>
	/// シーン [オート会話選択].
	/// </summary>
	public class Scene : Base
    {
        public const string SceneID = "Battle.UI.AutoTalk";
        /// <summary>
        /// Matches View.GroupName, so clearing this group on destroy removes the dialog's UI.
        /// </summary>
        public const string GroupName = "autoTalk";

        #region Variables
        /// <summary>制御.</summary>
        Control control_ = null;
		#endregion

		#region Methods
        /// <summary>シーンを追加します.</summary>
        public static void Create(Argument arg)
        {
            Sys.Scene.Manager.Add(SceneID, arg, null);
        }

		#endregion

		#region Override methods
		/// <summary>シーン初期化処理.</summary>
        public override void OnInitScene()
        {
            this.control_.OnInit();
        }

		/// <summary>シーン開始時処理.</summary>
        public override void OnStartScene()
        {
            this.control_.OnStart();
        }

		/// <summary>シーン操作制御開始.</summary>
        public override void OnStartControl()
        {           
            // Back handling is enabled both when control starts and when it stops.
            this.enableBack = true;
            this.control_.StartControl();
        }

		/// <summary>シーン操作制御終了.</summary>
        public override void OnStopControl()
        {
            this.enableBack = true;
            this.control_.StopControl();
        }

		/// <summary>シーン終了時処理.</summary>		
        public override void OnEndScene()
        {
            this.control_.OnEnd();
        }

        #region シーン廃棄
        /// <summary>シーン廃棄.</summary>
        protected override void OnOverrideDestroyScene()
        {
            TALVORA.uGUI.Manager.ClearGroup(GroupName);
        }
        #endregion

		/// <summary>シーン戻り時処理.</summary>
		public override void OnBackScene()
		{
		}

		/// <summary>次シーン開始.</summary>
		/// <param name="sceneId">シーンID.</param>
		/// <param name="attr">遷移引数.</param>
        public void OnNextScene(string sceneId = null, Peltevex.Sys.Scene.Attribute attr = null)
        {
            // A null or empty id goes back to the previous scene, which is the path Control's
            // close callback uses. Otherwise the scene changes to sceneId with attr.
            if (string.IsNullOrEmpty(sceneId))
            {
                Peltevex.Sys.Scene.Manager.Back(null, null);
            }
            else
            {
                Peltevex.Sys.Scene.Manager.Change(sceneId, attr);
            }
        }

		/// <summary>引数受け取り.</summary>
		private void ReceiveArgument(string prevSceneId, Argument arg)
		{
			base.ReceiveArgument(prevSceneId, arg);
			// The argument goes to Control after the base has received it.
			this.control_.SetArg(arg);
		}
		#endregion
	}
}
}
