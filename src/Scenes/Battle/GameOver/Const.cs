/*
 * Shared keys and timings for the game-over scene: the UI group name, description and voice keys,
 * animator trigger names, and the delay before question buttons are hidden.
 */
using UnityEngine;

namespace Peltevex
{
    namespace Scenes.Battle.GameOver
    {
        public static class Const
        {
            /// <summary>
            /// The UI group Scene clears when the scene is destroyed.
            /// </summary>
            public const string GroupName       = "gameover";

            public const string MasterPrefix    = "master_";

            public const string ContinueDescText01    = "go_entry_000";          // 復活しますか？

            public const string ContinueDescText02    = "go_entry_001";          // プレイヤーが背後に倒れ始める

            public const string ContinueOK      = "go_continue_000";            // プレイヤー復帰

            public const string ContinueDead    = "go_dead_000";            // プレイヤー死亡

            public const string ContinueShort   = "go_short_000";           // 魔石足りない

            public const string AnimationEntry = "entry";

            public const string AnimationOut = "out";

            public const string TextKeyQuetionDeco = "battle_talk_question_deco";

            /// <summary>
            /// Seconds Control waits after hiding the unselected button before it hides all
            /// question buttons.
            /// </summary>
            public const float SelectWaitTime = 0.5f;

            public static class GameOver
            {
                public const string TextKeyMain01 = "battle_game_over_main_text1";
                public const string TextKeyMain02 = "battle_game_over_main_text2";
                public const string TextKeyMain03 = "battle_game_over_main_text3";
                public const string TextKeyMain04 = "battle_game_over_main_text4";
                public const string TextKeyMain05 = "battle_game_over_main_text5";
            }

            /// <summary>
            /// ロード用文字列作成
            /// </summary>
            /// <param name="txtKey"></param>
            /// <returns></returns>
            public static string GetMasterText(string txtKey)
            {
                // EventView passes the same key unprefixed to the voice player, so "go_dead_000"
                // loads the text "master_go_dead_000" and plays the voice "go_dead_000".
                return MasterPrefix + txtKey;
            }
        }
    }
}
