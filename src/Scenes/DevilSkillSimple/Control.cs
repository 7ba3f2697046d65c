/*
 * Drives the simple devil-skill popup. OnStart builds the View once from the model's skill and
 * awakened flag. While control is active, the back key is mounted and the view's onClosed is
 * routed to the scene's next-scene step. Back and back-key both ask the view to close, while a
 * forced close destroys the view's object outright. StartControl, OnBack and OnBackKey use view_
 * without a null check, so OnStart must run first.
 */
using UnityEngine;

namespace Peltevex
{
	namespace Scenes
	{
		namespace DevilSkillSimple
		{
			public class Control : MonoBehaviour, TALVORA.Scene.IBackKey
			{
				private enum State
				{
					None,
					Init,
					Wait,
					Term,
				}

				/// <summary>
				/// リソース保有用
				/// </summary>
				private Scene scene_;

				/// <summary>
				/// 受取データ
				/// </summary>
				private Model model_;

				/// <summary>
				/// 表示オブジェクト
				/// </summary>
				private View view_;

				private TALVORA.Common.Mode mode_;

				//--------------------------------------------------------------
				//--------------------------------------------------------------
				//--------------------------------------------------------------
				public void OnInit()
				{
				}
				public void OnStart()
				{
					// The null check keeps the first view when OnStart runs again, rather than
					// stacking a second popup.
					if (view_ == null)
					{
						view_ = View.Create(model_.skill, model_.is_awk);

						mode_.set(State.Wait);
					}
				}

				public void StartControl()
				{
					TALVORA.Scene.BackKey.Mount(this);

					view_.onClosed = () =>
					{
						scene_.OnNextScene();
					};
				}

				public void StopControl()
				{
					// With the callback cleared, a close that finishes while control is stopped no
					// longer moves the scene on.
					view_.onClosed = null;
				}
				public void OnEnd()
				{
				}

				public void OnBack()
				{
					view_.Close();
				}
				public void OnBackKey()
				{
					view_.Close();
				}
				public void OnCloseForce()
				{
					if (view_ != null)
					{
						Destroy(view_.gameObject);
					}
				}

				//--------------------------------------------------------------
				// 初期状態
				private void Init_Init()
				{
				}
				private void Wait_Init()
				{
				}
				private void Wait_Proc()
				{
				}

				private void Term_Init()
				{
					mode_.set(State.None);
				}

				//--------------------------------------------------------------
				//--------------------------------------------------------------
				//--------------------------------------------------------------
				private void Awake()
				{
					// The Mode holder is created here and stepped every frame by Update through
					// proc.
					mode_ = TALVORA.Common.Mode.create<State>(this);

					// 初期状態に設定
					mode_.set(State.None);
				}

				private void Update()
				{
					mode_.proc();
				}

				private void OnDestroy()
				{
					// Pairs with the Mount in StartControl, so the back-key handler is released
					// when this object goes away.
					TALVORA.Scene.BackKey.Unmount(this);
				}
			}
		}
	}
}
