/*
 * Runs the park map. OnStart opens the main menu on the map tab; on first entry it builds the
 * view, resource bar, chat and back button, and later it restarts the existing view. StartControl
 * focuses the initial quest if one is set, wires the view's area, drop-list and time-limit
 * callbacks and the back button, and puts the state machine in Wait. StopControl unhooks the same
 * callbacks, so each sub-flow stops control first and restarts it when done. Changing the level
 * saves it through the Model and reloads the Park scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Peltevex
{
    namespace Scenes
    {
        namespace Park
        {
			public class Control : MonoBehaviour
			{
				private Scene scene_;
				private Model model_;

				/// <summary>
				/// These are the states of mode_, which Update advances every frame; Term_Init
				/// resets it to None.
				/// </summary>
				enum State
				{
					None,
					Init,
					Wait,
					Term
				}

				private TALVORA.Common.Mode mode_;
				private View view_;
				/// <summary>
				/// True while the drop list overlay is open. OnBack, the list's own back button and
				/// the time-limit flow clear it, and that lets DropListProc finish and destroy the
				/// list.
				/// </summary>
				private bool droplist_proc;
				private ResourceView resourceRootView_;

				private Common.UI.ButtonBack btnBack;

				public Control()
				{
				}

				public void OnInit()
				{

				}

				public void OnStart()
				{
					Game.MainMenu.Control.Open(Game.MainMenu.Scene.Map);
					if (view_ == null)
					{
						view_ = View.Create(model_.LimitTime, model_.ParkAreas, model_.SceneBGFile, model_.CurrentLevel, model_.MaxLevel, model_.OpenArea);
						resourceRootView_ = ResourceView.Create();
						Game.PlayerInfo.ResourceView.Create(Game.PlayerInfo.ResourceView.TrsType.Park, resourceRootView_.transform, TALVORA.uGUI.Layer.Overlay);
						Game.Chat.Control.Create(Game.Chat.Scene.Normal);
						view_.onSetLevel = (int lv) =>
						{
							// Picking the current level does nothing. Any other level is saved,
							// then Park is reloaded with NoReturn and a fresh Argument, so no
							// quest is focused.
							if (model_.CurrentLevel != lv)
							{
								var attr = Sys.Scene.Attribute.NoReturn;
								model_.CurrentLevel = lv;
								attr.arg = new Argument();
								scene_.OnNextScene("Park", attr);
							}
						};
						// Tutorial
						if (model_.tutorial_data != null)
						{
							switch (model_.tutorial_data.id)
							{
								// Tutorial 470 prepares the view for the tutorial and creates
								// drama "002", with TutorialEnd passed as its callback.
								case 470:
									view_.OnTutorialSet();
									Game.Drama.ViewOnDrama.Create(model_.tutorial_data, "002", 
										TutorialEnd, null, null, false, TALVORA.uGUI.Layer.Overlay, false);
									break;
								default:
									break;
							}
						}
						// インフォアイコン生成
						Common.UI.InfoView.Create(TALVORA.Text.Manager.GetText("park_info"), "park");

						btnBack = Common.UI.ButtonBack.Create(view_.transform);
					} else
					{
						view_.Restart();
					}
				}

				public void StartControl()
				{
					// InitQuestID is reset to 0 at the end of this method, so this focus happens
					// only on the first StartControl after the ID is set.
					var area = Array.Find(model_.ParkAreas, T1 => Array.Exists(T1.quests, T2 => T2.id == model_.InitQuestID));
					if (area != null)
					{
						FocusQuest(area, model_.CurrentLevel, model_.is_next);
					}

					view_.OnStart();
					view_.onParkArea = (Http.Park.SCParkArea parkArea, int level) =>
					{
						FocusQuest(parkArea, level, true);
					};

					view_.onDrop = OnDrop;

					// タイムアウト
					if (model_.LimitTime < TALVORA.Common.Time.Manager.clientTime)
					{
						OnLimitTime();
						return;
					}
					view_.onLimitTime = OnLimitTime;

					if (btnBack != null)
                    {
						btnBack.onClick = OnBack;
						btnBack.gameObject.SetActive(true);
                    }


					mode_.set(State.Wait);
					model_.InitQuestID = 0;

					Game.Chat.Control.EnableControl();
				}

				public void StopControl()
				{
					if (view_ != null)
					{
						view_.OnStop();
						view_.onParkArea = null;
						view_.onDrop = null;
						view_.onLimitTime = null;
					}

					if (btnBack != null)
					{
						btnBack.onClick = null;
						btnBack.gameObject.SetActive(false);
					}

					Game.Chat.Control.DisableControl();
				}

				public void OnEnd()
				{
				}

				public void OnBack()
				{
					StopControl();

					// While the drop list is open, back closes the list and restarts control
					// instead of leaving the park.
					if (droplist_proc == true)
					{
						droplist_proc = false;
						StartControl();
					}
					else
					{
						scene_.Back();
					}

				}

				public void SetFocus(Http.Park.SCParkArea area)
				{
				}

				public void OnTutorialTap(string tag)
				{
					view_.OnTutorialTap(tag);
				}

				private void OnDrop()
                {
					StopControl();
					// Control stays stopped for as long as the list is open.
					StartCoroutine(DropListProc());
				}

				private IEnumerator DropListProc()
                {
					droplist_proc = true;

					DropListView droplist_view = DropListView.Create(model_.ParkAreas, model_.CurrentLevel);

					droplist_view.onBack = () =>
					{
						droplist_proc = false;
						StartControl();
					};

					// Waits frame by frame until something clears droplist_proc, and only then
					// destroys the list.
					while (droplist_proc == true)
					{
						yield return null;
					}

					Destroy(droplist_view.gameObject);
				}

				public void TutorialEnd(bool is_skip)
                {
					Game.Tutorial.TutorialDramaConnect.InGameTutorialEnd(model_.tutorial_data.id, is_skip, null, null, 0L);
					model_.tutorial_data = null;
				}

				public void OnLimitTime()
				{
					StartCoroutine(LimitTimeProc());
				}

				private IEnumerator LimitTimeProc()
				{
					StopControl();
					bool done = false;

					// 制限時間が超過しました
					// 復旧までしばらくお待ちください
					new Common.UI.Dialog.Control(TALVORA.Text.Manager.GetText("park_limit_time_title"),
						TALVORA.Text.Manager.GetText("park_limit_time_msg"), null, (int idx) =>
						{
							done = true;
						}, Common.UI.Dialog.Size.S, Common.UI.Dialog.Button.Close);

					while (done == false)
					{
						yield return null;
					}

					// Clearing the flag lets any open drop list coroutine end and destroy its
					// view.
					droplist_proc = false;

					scene_.OnClosePark();
				}

				private void FocusQuest(Http.Park.SCParkArea area, int level, bool is_next)
				{
					StopControl();

					view_.Focus(area.id);
					if(is_next)
                    {
						// Adds the quest list over the park. It gets the area, this scene's
						// Argument, the area's three colors, the level, the initial quest ID
						// (cleared only later, in StartControl) and the tutorial data.
						scene_.OnAddScene("Park.QuestList", new Scenes.Park.QuestList.Argument(area, (Argument)scene_.attr.arg,
							view_.GetAreaColor(area.id), view_.GetAreaDescColor(area.id), view_.GetAreaQuestColor(area.id),
							level, model_.InitQuestID, model_.tutorial_data));
						view_.Next();
					}
				}

				private void Init_Init()
				{

				}

				private void Wait_Init()
				{

				}

				private void Term_Init()
				{
					mode_.set(State.None);
				}

				void Awake()
				{
					// Creates the state machine bound to this component; Update calls proc on it
					// every frame.
					mode_ = TALVORA.Common.Mode.create<State>(this);
					mode_.set(State.None);
				}

				// Use this for initialization
				void Start()
				{

				}

				// Update is called once per frame
				void Update()
				{
					mode_.proc();
				}
			}
		}
	}
}
