/*
 * Shows a choice menu built from the options that CommandSELECTIONSET pushed into the shared
 * selection state. It waits for the pick, then sets the command mask to that option's id, adds its
 * text to history and saves the choice. In backlog mode, an empty param0 replays the saved choice
 * instead. A non-empty param0 leaves backlog mode and sets TALK_OUT_HISTORY, so Proc first runs
 * the pending commands and fades to black before opening the menu. Term closes the menu, or clears
 * the options, and restores touch and skip.
 */
using Peltevex.Http.Drama;
using System.Collections;
using UnityEngine;

namespace Peltevex.Game.Drama
{
    /// <summary>
    /// A class rather than a struct, so the onSelect lambda can write select_ on the same object
    /// that Proc polls. A struct's lambda cannot capture this.
    /// </summary>
    public class CommandSELECTION : ICommand
    {
        private SCCommand command_;
        private int select_;
        private DramaSelect dramaSelect_;
        public CommandSELECTION(SCCommand command)
        {
            command_ = command;
        }

        public void Init(DramaPlayer drama_player)
        {
            // An empty param0 chooses the replay path in backlog mode, and a non-empty one ends
            // backlog mode.
            bool backlog = string.IsNullOrEmpty(command_.param0);
            drama_player.SettingSelect();
            if (drama_player.CheckFlag(DramaPlayer.BACKLOG_MODE))
            {
                if (backlog)
                {
                    drama_player.UnsetFlag(DramaPlayer.TALK_OUT_HISTORY);
                    drama_player.SetFlag(DramaPlayer.COMMAND_SKIP_RESET);
                    // param1 is the menu id, used both to look up the saved choice and to save it
                    // again.
                    SCSelect selected = drama_player.GetSelect(command_.getParam1AsInt(0));
                    if (null != selected)
                    {
                        // Replays the saved choice; selected.select is 1-based, so selections_ is
                        // indexed with minus one as in Proc.
                        drama_player.SaveSelect(command_.getParam1AsInt(0), selected.select, drama_player.GetSelectionState().selections_[selected.select - 1].player_attr);
                    }
                    // With no queued options, Init stops here. Otherwise it clears them, with
                    // SetCommandMask(0) before the clear and SetCommandMask(1) after, the same
                    // sequence as Term's fallback.
                    if (drama_player.GetSelectionState().numSelections_ <= 0) { return; }
                    drama_player.SetCommandMask(0);
                    drama_player.GetSelectionState().clear();
                    drama_player.SetCommandMask(1);
                }
                else
                {
                    drama_player.SetFlag(DramaPlayer.TALK_OUT_HISTORY);
                    drama_player.UnsetFlag(DramaPlayer.BACKLOG_MODE);
                }
            }
            else
            {
                // Outside backlog mode, the skip button is turned off only for a non-empty param0.
                // Term turns it back on in every case.
                if (!backlog) { drama_player.EnableButtonSkip(false); }
            }
        }

        public IEnumerator Proc(DramaPlayer drama_player)
        {
            // With no options, Proc ends at once. Because dramaSelect_ stays null, Term then takes
            // its clear-and-reset branch.
            if (drama_player.GetSelectionState().numSelections_ <= 0)
            {
                yield break;
            }
            drama_player.IsEnableTouchArea = false;
            if (drama_player.CheckFlag(DramaPlayer.TALK_OUT_HISTORY))
            {
                // Each queued command gets Init, has its Proc drained with MoveNext without
                // yielding, and gets Term. All of them take effect within this frame, in the order
                // PopPendingCommand returns them.
                SCCommand command = drama_player.PopPendingCommand();
                while (null != command)
                {
                    ICommand cmd = DramaContext.Create(command);
                    cmd.Init(drama_player);
                    var operation = cmd.Proc(drama_player);
                    while (operation.MoveNext()) {  }
                    cmd.Term(drama_player);
                    command = drama_player.PopPendingCommand();
                }
                // Clears the skip-reset flag that the replayed commands set.
                drama_player.UnsetFlag(DramaPlayer.COMMAND_SKIP_RESET);
                //トランジション
                var setFocus = new CommandTRANSITION("bout", "20");
                setFocus.Init(drama_player);
                var itr = setFocus.Proc(drama_player);
                while (itr.MoveNext())
                {
                    yield return null;
                }
                setFocus.Term(drama_player);
            }
            // Starts at -1, and the loop waits until onSelect stores a positive id. An id of 0 or
            // below keeps it waiting.
            select_ = -1;
            drama_player.SetCommandMask(0);
            dramaSelect_ = DramaSelect.Create(command_.getParam1AsInt(0), drama_player.Last_talk_name, drama_player.Last_talk_text, drama_player.GetSelectionState().selections_, drama_player, drama_player.Selection_root_);
            dramaSelect_.isEditor_ = drama_player.IsEditor();
            dramaSelect_.onSelect = (int id) =>
            {
                select_ = id;
            };
            while (select_ <= 0)
            {
                yield return null;
            }
            // Only ids 1 to 4 are used, as indexes 0 to 3 into selections_. A larger id skips the
            // mask, history and save steps, and the options are still cleared.
            if ((1 <= select_) && (select_ <= 4))
            {
                drama_player.SetCommandMask(drama_player.GetSelectionState().selections_[select_ - 1].id_);
                SCText text = drama_player.FindText(drama_player.GetSelectionState().selections_[select_ - 1].textId_);
                drama_player.PushTextHistory(null, null, text, true); 
                drama_player.SaveSelect(command_.getParam1AsInt(0), select_, drama_player.GetSelectionState().selections_[select_ - 1].player_attr);
            }
            // Clears the options after every pick, so the next menu starts from an empty set.
            drama_player.GetSelectionState().clear();
        }

        public void Term(DramaPlayer drama_player)
        {
            if (drama_player.CheckFlag(DramaPlayer.TALK_OUT_HISTORY))
            {
                drama_player.UnsetFlag(DramaPlayer.TALK_OUT_HISTORY);
            }
            drama_player.EnableButtonSkip(true);
            // If Proc created the menu, it is closed here. Otherwise Proc ended before creating
            // it, and the queued options are cleared with the same mask sequence used in Init.
            if (null != dramaSelect_)
            {
                dramaSelect_.Close();
                dramaSelect_ = null;
            }
            else
            {
                drama_player.SetCommandMask(0);
                drama_player.GetSelectionState().clear();
                drama_player.SetCommandMask(1);
            }
            drama_player.IsEnableTouchArea = true;
            drama_player.EndSelect();
        }
    }
}
