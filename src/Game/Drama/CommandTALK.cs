/*
 * Shows a character's spoken line. Outside backlog mode, Init gets the actor slot for the line.
 * Proc then shows the portrait, starts its animation, types the text and plays a voice or lip
 * sync. It waits for a reveal tap or the end of typing, then for an advance tap, and plays the
 * skip sound. In backlog mode, Init records the line in history and queues the command instead.
 * The static Load and Unload keep a per-image list so each character image is requested and
 * released once.
 */
using Peltevex.Common.UI;
using Peltevex.Http.Drama;
using Peltevex.Sound;
using Peltevex.Sys.Sound.SE;
using Peltevex.Utility;
using System.Collections;
using UnityEngine;

namespace Peltevex.Game.Drama
{
    public struct CommandTALK : ICommand
    {
        /// <summary>
        /// Extra hold in auto mode after the advance tap.
        /// </summary>
        private const float kAutoWaitTime = 0.75f;
        private SCCommand command_;
        /// <summary>
        /// Stays null unless Init ran outside backlog mode, and Term returns early when it is null.
        /// </summary>
        private DramaActor actor_;
        /// <summary>
        /// Set when an actor is taken. Proc clears it once the actor is no longer voicing, and Term
        /// clears it too.
        /// </summary>
        private bool is_fix_bgm;
        private int pos_idx;
        public CommandTALK(SCCommand command)
        {
            command_ = command;
            actor_ = null;
            is_fix_bgm = false;
            pos_idx = 0;
        }

        public void Init(DramaPlayer drama_player)
        {
            if (drama_player.CheckFlag(DramaPlayer.BACKLOG_MODE))
            {
                drama_player.SetFlag(DramaPlayer.COMMAND_SKIP_RESET);
                int actor_id = command_.getParam1AsInt(0);
                SCText text = drama_player.FindText(command_.getParam0AsInt(0));
                SCChara character = drama_player.FindCharacter(actor_id);
                SCName name = drama_player.FindName(character.name_id);
                drama_player.Last_talk_name = name.name;
                drama_player.Last_talk_text = text.text;
                drama_player.PushTextHistory(character, name, text);
                drama_player.PushPendingCommand(command_);
            }
            else
            {
                // command_ and pos_idx are passed by ref, so GetActor can change both. pos_idx is
                // later given to AnimStart.
                actor_ = drama_player.GetActor(ref command_, ref pos_idx);
                actor_.TextClear();
                actor_.onChange = drama_player.onActorChange;
                is_fix_bgm = true;
            }
        }

        public IEnumerator Proc(DramaPlayer drama_player)
        {
            bool is_wait = false;
            int actorId = command_.getParam1AsInt(0);
            SCText dramaText = drama_player.FindText(command_.getParam0AsInt(0));
            SCChara dramaCharacter = drama_player.FindCharacter(actorId);
            SCName dramaName = drama_player.FindName(dramaCharacter.name_id);
            // These are the values CommandSELECTION passes to DramaSelect.Create, so a menu shows
            // the most recent line.
            drama_player.Last_talk_name = dramaName.name;
            drama_player.Last_talk_text = dramaText.text;
            // When TALK_OUT_HISTORY is set, Proc only updates the last-line values and shows
            // nothing.
            if (!drama_player.CheckFlag(DramaPlayer.TALK_OUT_HISTORY))
            {
                drama_player.PushTextHistory(dramaCharacter, dramaName, dramaText);
                actor_.Create(dramaCharacter, command_.face);
                // is_wait is always false at this point, so exactly one frame passes between
                // creating the portrait and starting its animation.
                if (!is_wait)
                {
                    is_wait = true;
                    yield return null;
                }
                drama_player.AnimStart(pos_idx);
                if (string.IsNullOrEmpty(command_.effect))
                    actor_.StopEffect();
                else
                    actor_.SetEffect();
                actor_.ChangeText(dramaText.text, drama_player.IsAuto(), command_.getPlaceAsInt(), dramaName.name, drama_player.talk_speed);
                if (string.IsNullOrEmpty(command_.voice))
                {
                    int load_count = 0;
                    // Tries lip sync once after each yielded frame, for at most 10 frames. A
                    // success on the third try yields 3 frames. If it never succeeds, it gives up
                    // once load_count reaches 10.
                    do
                    {
                        load_count += 1;
                        yield return null;
                    }
                    while (false == actor_.PlayLipSync(dramaText.text) && load_count < 10);
                }
                else
                {
                    // A voiced line plays its voice only when a Binder is present. Otherwise the
                    // line is shown without sound.
                    if(null != drama_player.Binder)
                        actor_.SetVoiceHca(command_.voice, drama_player.Binder);
                }
                actor_.TextShow(true);
                // Waits for the text box's opening animation. After that, a tap during typing
                // shows the whole line.
                while (true == actor_.TextIsInAnim())
                {
                    yield return null;
                }
                drama_player.Is_touch();
                while (true == actor_.TextIsInUpdate())
                {
                    if (true == drama_player.Get_is_touch())
                    {
                        actor_.TextShowAll();
                        drama_player.Is_touch();
                        break;
                    }
                    yield return null;
                }
                // Waits at least one frame for the advance tap. In the meantime, is_fix_bgm is
                // cleared as soon as the actor stops voicing.
                do
                {
                    if (is_fix_bgm && false == actor_.IsVoice)
                        is_fix_bgm = false;
                    yield return null;
                }
                while (!drama_player.Get_is_touch(true));
                if (drama_player.IsAuto())
                {
                    float time = 0f;
                    while (time < kAutoWaitTime)
                    {
                        time += Time.unscaledDeltaTime;
                        yield return null;
                    }
                }
                // Each advance plays the message-skip sound and hides the next-line arrow.
                Sys.Sound.SE.Player.Play(SE_SYS_CMN.SYS_MSG_SKIP);
                actor_.TextShowNextArrow(false);
            }
        }

        public void Term(DramaPlayer drama_player)
        {
            if (null == actor_)
            {
                return;
            }
            actor_.StopVoice();
            actor_.StopLipSync();
            if (is_fix_bgm)
                is_fix_bgm = false;
            // With PREFETCH_LOADED the actor is deleted. Any other result deletes it only in
            // backlog mode, so otherwise the portrait stays on screen.
            var skip = drama_player.Prefetch();
            switch (skip)
            {
                case DramaPlayer.PREFETCH_LOADED:
                    actor_.DeleteActor();
                    break;
                default:
                    if (drama_player.CheckFlag(DramaPlayer.BACKLOG_MODE))
                    {
                        actor_.DeleteActor();
                    }
                    break;
            }
        }

        public static int Load(SCCommand command, DramaPlayer drama_player)
        {
            int actorId = command.getParam1AsInt(0);
            SCChara character = drama_player.FindCharacter(actorId);
            // An unknown character requests nothing. An image already in the list also returns 0,
            // so a character with many lines is requested once.
            if (null == character)
                return 0;
            if (true == drama_player.IsContainsCharList(character.img))
                return 0;
            drama_player.AddCharList(character.img);
            return DramaResource.requestCharacterImage(character.img);
        }

        public static void Unload(SCCommand command, DramaPlayer drama_player)
        {
            int actorId = command.getParam1AsInt(0);
            SCChara character = drama_player.FindCharacter(actorId);
            // Releases only images this list holds, and removes them from the list so a later Load
            // requests them again.
            if (null == character || false == drama_player.IsContainsCharList(character.img))
                return;
            drama_player.RemoveCharList(character.img);
            DramaResource.unloadCharacter(character.img);
        }
    }
}
