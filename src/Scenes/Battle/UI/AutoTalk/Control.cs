/*
 * Drives the auto-talk settings dialog for its scene. OnStart creates the view once, seeded with
 * the current normal and rare talk modes. It wires three callbacks: each toggle change updates the
 * matching AutoMode value and marks a change, and closing saves both values to preferences, only
 * if something changed, before asking the scene to go back. The object is registered for the back
 * key while it exists. A back key press closes the dialog only after its entry animation has
 * finished.
 */
using UnityEngine;
using Peltevex.Common;

namespace Peltevex
{
namespace Scenes.Battle.UI.AutoTalk
{
	/// <summary>
	/// 制御.
	/// </summary>
	public class Control : MonoBehaviour, TALVORA.Scene.IBackKey
	{
		#region Variables
		/// <summary>Sceneスクリプト.</summary>
		Scene scene_ = null;

		/// <summary>View.</summary>
		View view_ = null;

        /// <summary>値の変更があったか.</summary>
        bool isChange_ = false;
		#endregion

		#region Methods
		/// <summary>初期化処理.</summary>
		public void OnInit()
		{
		}

		/// <summary>開始時処理.</summary>
		public void OnStart()
		{
			if (this.view_ == null)
			{
                // The null check keeps a repeated OnStart from building a second view.
                this.view_ = View.Create(this.transform, Model.ChangeModelType(AutoMode.TalkNormal), Model.ChangeModelType(AutoMode.TalkRare));
                this.view_.ClosedFunc = () =>
                {
                    if (this.isChange_)
                    {
                        // Both modes are saved together, even when only one of them changed.
                        Static.setPrefInt(Static.PrefKey.BattleNormalTalkAuto, (int)AutoMode.TalkNormal);
                        Static.setPrefInt(Static.PrefKey.BattleRareTalkAuto, (int)AutoMode.TalkRare);
					}

                    this.scene_.OnNextScene();
				};
                this.view_.NormalChangeFunc = (tglType) =>
                {
                    var type = Model.ChangeTalkAutoType(tglType);
                    // Only a differing mode sets the change flag. Once set, the flag stays set, so
                    // switching away and back still saves.
                    if (AutoMode.TalkNormal != type)
                    {
                        AutoMode.TalkNormal = type;
                        this.isChange_ = true;
                    }
                };
                this.view_.RareChangeFunc = (tglType) =>
                {
                    var type = Model.ChangeTalkAutoType(tglType);
                    if (AutoMode.TalkRare != type)
                    {
                        AutoMode.TalkRare = type;
                        this.isChange_ = true;
                    }
                };
			}
		}

		/// <summary>操作制御開始.</summary>
		public void StartControl()
		{
		}

		/// <summary>操作制御終了.</summary>
		public void StopControl()
		{
		}

		/// <summary>終了時処理.</summary>
		public void OnEnd()
		{
		}

		/// <summary>引数設定.</summary>
		/// <param name="arg">引数情報.</param>
		public void SetArg(Argument arg)
		{
		}

		public void OnBackKey()
		{
            if (this.view_ == null) return;
            // The key is ignored until the entry animation has reported its end.
            if (this.view_.IsEntryEnd)
            {
                this.view_.OnClose();
            }
		}
		#endregion

		#region callback methods
		/// <summary>Awake.</summary>
		void Awake()
		{
            // Registration here is paired with the Unmount in OnDestroy, tying the back-key
            // handler to this object's lifetime.
            TALVORA.Scene.BackKey.Mount(this);
		}

		/// <summary>Start.</summary>
		void Start()
		{
		}

		/// <summary>Update.</summary>
		void Update()
		{
		}

        /// <summary>Destroy.</summary>
        void OnDestroy()
        {
            TALVORA.Scene.BackKey.Unmount(this);
        }
		#endregion
	}
}
}
