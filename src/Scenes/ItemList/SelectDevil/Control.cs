/*
 * Drives the devil list used to spend a devil soul item. OnStart opens the party menu; the first
 * time it builds the background, the DevilList view and the back button, and later calls only
 * refresh the sort label, filter state and devils. StartControl wires the view. Sort opens the
 * SortFilter scene, and a long press remembers the devil's index and changes to the Devil scene. A
 * tap runs the use flow: count dialog, confirm dialog, server request through the scene, then a
 * result dialog whose close returns to the previous scene. OnEnd detaches every handler and
 * destroys an open result dialog.
 */
using System;
using UnityEngine;
using Peltevex.Sys;
using Peltevex.Game;
using Peltevex.Common.UI;
using Peltevex.Common.UI.Dialog;
using Peltevex.Common;
using Peltevex.Game.Item;
using NumSelectDialog = Peltevex.Common.UI.NumSelectDialog;

namespace Peltevex.Scenes.ItemList.SelectDevil
{
	using View = Peltevex.Common.UI.Dialog.View;
	using DevilList = Peltevex.Game.DevilList;
	public class Control : MonoBehaviour
	{
		Scene scene_;
		Model model_;

		DevilList.View view_;
		ButtonBack btnBack_;

		View dialog_;

        /// <summary>
        /// Set on tap so the confirm and result dialogs can look up the devil's name.
        /// </summary>
        int select_devil_id;
        ConfirmDialog check_dialog;

		public Control() { }

        public void OnInit()
        {
        }

        public void OnStart()
		{
            Game.MainMenu.Control.Open(Game.MainMenu.Scene.Party, null);

            if (view_ == null)
            {
                Game.Party.BG.Create();
                view_ = DevilList.View.Create(model_.Devils, DevilList.Model.DevilNum, DevilList.Model.DevilMax, 0, model_.SortIndex, model_.SortName, model_.FilterIndex, model_.IsAscend, model_.focusIndex);
                btnBack_ = ButtonBack.Create(view_.transform);
            }
            else
            {
                view_.ChangeSort(model_.SortName);
                view_.EnableFilter(model_.EnableFilter);
                view_.SetupDevil(model_.Devils, DevilList.Model.DevilNum, DevilList.Model.DevilMax, 0, model_.SortIndex, 0);
            }
		}

		public void StartControl()
		{
			// Every handler is reassigned here, so calling this again after a dialog closes
			// restores input.
			btnBack_.onClick = () => { scene_.OnBackScene(); };

			view_.onSort = () =>
			{
                var arg = Scenes.SortFilter.Argument.Create(model_.sortItems, (int)model_.SortIndex, model_.IsAscend,
                                                            (int)model_.FilterType, false, model_.FilterIndex,
                                                            model_.filterItems1, model_.filterTab1, model_.FilterIndex,
                                                            model_.filterItems2, model_.filterTab2, model_.FilterIndex,
                                                            model_.filterItems3, model_.filterTab3, model_.FilterIndex,
                                                            model_.filterItems4, model_.filterTab4, model_.filterMsg,
                                                            0, 0, null);
                scene_.OnAddScene("SortFilter", arg);
			};
			view_.onClick = (devil) =>
            {
                select_devil_id = devil.id;
                CreateSelectNumDialog(devil);
            };
            
            view_.onLongPress = (devil) =>
            {
                // Matches by reference; if the devil is not in model_.Devils, the saved focus
                // stays unchanged.
                int index = Array.FindIndex(model_.Devils, delegate (Http.Devil.SCDevil t) { return t == devil; });
                if (index >= 0)
                {
                    model_.focusIndex = index;
                }
				var attr = Sys.Scene.Attribute.Backable;
				attr.arg = new Scenes.Devil.Argument(devil.uniq, model_.DevilUniqIds, -1, true, default(Http.Tutorial.SCInGameTutorial), false, null, false);
                scene_.OnNextScene("Devil", attr);
            };
		}

		public void StopControl()
		{
		}

		public void OnEnd()
		{
			btnBack_.onClick = null;

			view_.onSort = null;
			view_.onClick = null;
			view_.onLongPress = null;

			if(dialog_ != null)
			{
				UnityEngine.Object.Destroy(dialog_.gameObject);
				dialog_ = null;
			}
		}

		void CreateSelectNumDialog(Http.Devil.SCDevil devil)
		{
            // When more than one is usable, a number dialog picks the count and 0 cancels; e.g.
            // max_num 5 lets the dialog choose up to 5. Otherwise max_num is used directly.
            if(model_.max_num > 1)
            {
                string desc = string.Empty;
                var devil_data = Context.FindDevil(devil.id);
                // Without devil data, the description stays empty.
                if (devil_data != null)
                {
                    desc = TALVORA.Text.Manager.GetText("item_list_dialog_use", TALVORA.Text.Manager.GetText("item_devil_soul", devil_data.name));
                }
                NumSelectDialog.Create(model_.max_num, Game.PlayerInfo.ResourceType.None, desc, (int value) =>
                {
                    if (value != 0)
                    {
                        CreateUseCheckDialog(devil.uniq, value, UseDevilSoul);
                    }
                }, "devil_list");

            }else{
                CreateUseCheckDialog(devil.uniq, model_.max_num, UseDevilSoul);
            }

		}
        /// <summary>
        /// Agree destroys the dialog before calling call_back; close destroys it and restores input
        /// through onCloseDialog(0).
        /// </summary>
        void CreateUseCheckDialog(long uniq_id, int num, Action<long, int> call_back)
        {
            StopControl();
            string desc = string.Empty;
            var devil_data = Context.FindDevil(select_devil_id);
            if (devil_data != null)
            {
                desc = TALVORA.Text.Manager.GetText("item_list_use_soul_check", devil_data.name, num);
            }

            check_dialog = ConfirmDialog.Create(null, 0, desc, num, model_.max_num, false, 0, "devil_list");
            check_dialog.onClickAgree = () =>
            {
                Destroy(check_dialog.gameObject);
                check_dialog = null;
                call_back(uniq_id, num);
            };

            check_dialog.onClickClose = () =>
            {
                Destroy(check_dialog.gameObject);
                check_dialog = null;
                onCloseDialog(0);
            };


        }
        void onCloseDialog(int status)
        {
			if (status == 0)
			{
                StartControl();
			}
        }

        /// <summary>
        /// The scene calls onConnectDevilSoulEnd only when a response arrives.
        /// </summary>
        void UseDevilSoul(long uniq_id, int num)
        {
            scene_.ConnectDevilSoulUse(uniq_id, num, onConnectDevilSoulEnd);
        }
        void onConnectDevilSoulEnd(int num)
        {
            string desc = string.Empty;
            var devil_data = Context.FindDevil(select_devil_id);
            if (devil_data != null)
            {
                desc = TALVORA.Text.Manager.GetText("item_list_use_soul", devil_data.name, num);
            }

            dialog_ = View.Create(string.Empty, desc, onCloseDialogEnd, Size.S, TALVORA.uGUI.Layer.System, new[]{ Button.Close });
        }

        /// <summary>
        /// Status 0 destroys the result dialog and goes back with the scene's result.
        /// </summary>
        void onCloseDialogEnd(int status)
        {
			if (status == 0)
			{
				UnityEngine.Object.Destroy(dialog_.gameObject);
				dialog_ = null;

                scene_.OnNextScene();
			}
        }

    }
}
