/*
 * Runs the dungeon scene's lifecycle around a Dungeon map component and a View UI built from the
 * Model's floor context. OnStart builds both on first entry; later entries only react to the scene
 * control came from. StartControl and StopControl pair listener registration with resuming or
 * pausing the map and UI. OnEnd hides or stops parts depending on the next scene. Update steps the
 * Mode state machine each frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using TALVORA.Common;
using TALVORA.Http;
using Facebook.Unity;
using Peltevex.Http.Dungeon;

namespace Peltevex
{
	namespace Scenes {
		namespace Dungeon
		{
			//-----------------------------------------------------
			//         ダンジョンシーン
			//-----------------------------------------------------
			public class Control : MonoBehaviour
			{
				private Scene scene_;
				private Model model_;
				private View view_;
				private Mode mode_;
				private Dungeon dungeon_;
				/// <summary>
				/// Set by a fresh OnStart so that the next StartControl skips the resume steps.
				/// StopControl clears it again.
				/// </summary>
				private bool isStartScene = false;

				private enum State {
					None,
					Init,	// 初期化
					Wait,	// 待機
					Term,	// 終了
				}

				#region interface Sceneが実行する
				public void OnInit()
				{
					TALVORA.Common.Singleton<Common.Context>.Instance.SetEnableClearCamera(false);
				}

				public void OnStart(string fromScene)
				{
					Game.MainMenu.Control.Remove();
					// A null view_ marks the first entry, and Restart clears it to force a full
					// rebuild.
					if(view_ == null)
					{
						var sceneObj = GameObject.FindGameObjectWithTag("scene");
						sceneObj.transform.SetParent(transform);
						dungeon_  = sceneObj.GetComponent<Dungeon>();
						// The Dungeon component is fetched first because the view setup below
						// reads its grid_size. Initialize then receives the finished view.
						dungeon_ .scene = scene_;	// シーンオブジェクトから設置する

						View.InitParam viewParam = new View.InitParam();
						viewParam.isTutorial	= model_.floorCtx.dungeon.is_tutorial;
						viewParam.txt_stage		= model_.floorCtx.dungeon.name;
						viewParam.txt_floor		= TALVORA.Text.Manager.GetText("dungeon_floor",model_.currentFloor.ToString());
						viewParam.moon			= model_.floorCtx.moon;
						viewParam.limitTime		= model_.floorCtx.dungeon.end_ts;
						viewParam.skills		= model_.GetDungeonSkills();
						viewParam.summoner_skills = model_.floorCtx.gate_smn_skill_ids;
						// UIの初期化
						view_ = View.Create(viewParam);
						view_.SetGridSize(dungeon_.grid_size);
						view_.SetHLNewsQueue(model_.GetHLNewsQueue());
						view_.SetGKNewsQueue(model_.GetGKNewsQueue());
						view_.SetActionPoint(model_.getActionPoint(), model_.getActionPointMax());

						// マップ初期配置
						dungeon_.Initialize(view_, model_);

						isStartScene = true;
						mode_.set(State.Wait);
					}
					else
					{
						switch(fromScene)
						{
						// On a return from "Devil", the map that OnEnd hid is shown again. Other
						// scene names do nothing here.
						case "Devil":
							dungeon_.Show();
							break;
						}
					}
				}

				/// <summary>
				/// Destroys the UI and drops both references so OnStart takes the first-entry path
				/// again.
				/// </summary>
				public void Restart()
				{
					Destroy(view_.gameObject);
					view_ = null;
					dungeon_ = null;
					this.OnStart(string.Empty);
				}

				public void StartControl(string fromScene)
				{
					// Listeners are added before the early return, so each StartControl needs a
					// matching StopControl to remove them.
					Game.PlayerInfo.Model.AddChangedListener(OnChanged);
					Common.Connect.onClientError += OnErrorDialog;

					if( isStartScene ){
						return;
					}

					// Only on a resume, not on first entry, is the pending close recovered and the
					// UI restarted with a fresh action point display.
					dungeon_.PendingDungeonCloseRecover();

                    switch(fromScene)
                    {
                        case "Dungeon.Floor":
                            break;

                        case "DevilSimple":
                            break;

                        case "Dungeon.Setting":
                            break;
                    }

					view_.Restart();
					view_.SetActionPoint(model_.getActionPoint(), model_.getActionPointMax());
				}

				public void StopControl(string nextScene)
				{
					Game.PlayerInfo.Model.RemoveChangedListener( OnChanged );
					Common.Connect.onClientError -= OnErrorDialog;
					isStartScene = false;

					dungeon_.PendingDungeonClose();
					view_.StopUI();

					// When the next scene is the floor scene and IsPartyAllDead reports true, the
					// party button is enabled again.
					if(nextScene == "Dungeon.Floor")
					{
						var isPartyAllDead = view_.IsPartyAllDead(model_.MainParty, model_.floorCtx.devils);

						if (isPartyAllDead)
						{
							view_.EnablePartyButton();
						}
					}
				}

                public void OnEnd(string nextScene)
				{
					switch(nextScene)
					{
					case "Devil":
						view_.StopUI();
						dungeon_.Hide();
						break;

					case "Dungeon.Floor":
						break;

					default:
						view_.StopUI();
						break;
					}

					// Turns back on the camera clearing that OnInit switched off, whatever the
					// next scene is.
					TALVORA.Common.Singleton<Common.Context>.Instance.SetEnableClearCamera(true);
				}

				#endregion

				/// <summary>
				/// If the view has no back-key handler, the menu opens with the social box count
				/// and maximum. Otherwise the view's handler runs.
				/// </summary>
				public void OnBackKey()
				{
					// バックキー
					if (this.view_.onBackKey == null){
						this.view_.OnClickMenu(model_.floorCtx.social_box_count, model_.floorCtx.social_box_max);
					} else {
						this.view_.onBackKey();
					}
				}

				public void MapUpdate(UpdateUnit[] update)
				{
					dungeon_.MapUpdate(update);
				}

				public IEnumerator TrapEffect(SCSocialTrapInfo info, bool effect)
				{
					yield return dungeon_.TrapEffect(info, effect);
				}

				public void SetTrapInfo(SCNewTrapInfo info)
				{
					dungeon_.SetTrapInfo(info);
				}

				public void SetTrapEffect(SCNewTrapEffect info)
				{
					dungeon_.SetTrapEffect(info);
				}

                public void OnErrorDialog(int resCode, Common.UI.Dialog.View dialog)
                {
                    dungeon_.SetAutoMove(false);
                }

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

				private void OnChanged(Peltevex.Http.User.SCUser user, Game.PlayerInfo.Model.ChangedParam param)
				{
					// Only a null change parameter triggers the action point refresh.
					if(param==null)
					{
						dungeon_.SetActionPoint();
					}
				}

				private void Awake()
				{
					// The state machine is built over State and starts in None. A fresh OnStart
					// moves it to Wait.
					this.mode_ = Mode.create<State>(this);
					this.mode_.set(State.None);
				}

				private void Start()
				{
				}

				private void Update()
				{
					this.mode_.proc ();
				}

				private void OnDestroy()
				{
				}
			}
		}
	}
}
