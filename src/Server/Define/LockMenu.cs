/*
 * Assigns each lockable menu or feature an integer code, numbered 1 through 49 without gaps. These
 * codes are separate from those in Facility and Menu: GACHA is 6 here but 1 in Facility and 80 in
 * Menu, so a value from one class cannot stand in for a same-named entry of another.
 */
namespace Peltevex.Server.Define
{
public class LockMenu
{
	// リリースしているもの以外には使わないで下さい。

	public const int MAINMENU_MAP					= 1;
	public const int MAINMENU_COMP					= 2;
	public const int BRIEFING_EDIT					= 3;
	public const int FRIEND							= 4;
	public const int MISSION						= 5;
	public const int GACHA							= 6;
	public const int GACHA_DEVIL_PIECE				= 7;
	public const int SHOP							= 8;
	public const int QUEST_1_2						= 9;
	public const int QUEST_1_7						= 10;
	public const int QUEST_ALL						= 11;
	public const int AUTO_BATTLE					= 12;
	public const int COOP_SELECT					= 13;
	public const int COOP_EDIT						= 14;
	public const int BATTLE_ASSIST					= 15;
	public const int GATE_DUNGEON_TUTORIAL			= 16;	// ※未使用
	public const int GATE_DUNGEON					= 17;
	public const int SPECIAL_DUNGEON_AWAKEN			= 18;
	public const int SPECIAL_DUNGEON_SECRET			= 19;
	public const int SPECIAL_DUNGEON_MAGATAMA		= 20;
	public const int PVP							= 21;
	public const int TOWER							= 22;
	/// <summary>
	/// The FACILITY_ entries here do not follow Facility's numbering. FACILITY_DISPATCH is 35 here
	/// while Facility.DISPATCH is 11, and FACILITY_BLEND is 36 against BLEND at 9.
	/// </summary>
	public const int FACILITY_FUSION				= 23;
	public const int FACILITY_FUSION_MULTI			= 24;
	public const int FACILITY_BUILDUP_EVOLVE		= 25;
	public const int FACILITY_BUILDUP_SKILL			= 26;
	public const int FACILITY_BUILDUP_AWAKEN		= 27;
	public const int FACILITY_BUILDUP_ENHANCE		= 28;
	public const int FACILITY_BUILDUP_MAGATAMA		= 29;
	public const int FACILITY_UPGRADE				= 30;
	public const int FACILITY_GOLD					= 31;
	public const int FACILITY_MAGNETITE				= 32;
	public const int FACILITY_CP					= 33;
	public const int FACILITY_DAILY_SHOP			= 34;
	public const int FACILITY_DISPATCH				= 35;
	public const int FACILITY_BLEND					= 36;
    /// <summary>
    /// Codes from 37 on continue the sequence after the facility block instead of joining it. As a
    /// result, FACILITY_PICTURES at 39 and FACILITY_REPORT at 46 are not contiguous with the other
    /// FACILITY_ codes.
    /// </summary>
    public const int CHALLENGE_TASK                 = 37;
    public const int MISSION_SUMMONER               = 38;
    public const int FACILITY_PICTURES				= 39;
    public const int FAME_SHOP						= 40;
    public const int FAME_RANKUP                    = 41;
    public const int FACILITY_BUILDUP_CARD_SELL     = 42;
    public const int LIMITED_OFFER                  = 43;
    public const int SPECIAL_DUNGEON_ECLIPSE        = 44;
    public const int FACILITY_PICTURES_BROWSE_EXEC  = 45;
    public const int FACILITY_REPORT                = 46;
    public const int SPECIAL_DUNGEON_KIWAMI         = 47;
	public const int PARTY_MULTI					= 48;
	public const int GUILD							= 49;    
}
}
