/*
 * Turns the guild style and entry codes used by the settings form into localized display text.
 */
using UnityEngine;

namespace Peltevex.Game.Guild
{
    public class Utility
    {
        // 団のスタイルの文字列を取得
        //
        //	@param int
        //	@return string
        //
        public static string GetStyleString(int style)
        {
            // Codes 0, 1 and 2 map to the hard, normal and easy texts in that order; any other
            // code gives an empty string, not null.
            switch (style)
            {
            case 0:
                return TALVORA.Text.Manager.GetText("guild_style_hard");
            case 1:
                return TALVORA.Text.Manager.GetText("guild_style_normal");
            case 2:
                return TALVORA.Text.Manager.GetText("guild_style_easy");
            default:
                break;
            }
            return string.Empty;
        }

        // 団のエントリー条件の文字列を取得
        //
        //	@param int
        //	@return string
        //
        public static string GetEntryString(int entry)
        {
            // 0 maps to "guild_entry_free" and 1 to "guild_entry_require"; any other code gives an
            // empty string.
            switch (entry)
            {
            case 0:
                return TALVORA.Text.Manager.GetText("guild_entry_free");
            case 1:
                return TALVORA.Text.Manager.GetText("guild_entry_require");
            default:
                break;
            }
            return string.Empty;
        }
    }
}
