/*
 * Gives each screen or menu an integer code, grouped loosely by tens: general screens below 20,
 * maps in the 20s, facilities from 30, then fusion, society, buildup, party, gacha, battle and PVP
 * blocks, with later additions from 130 up. The numbers are not contiguous, so gaps such as 15 to
 * 19 have no entry.
 */
namespace Peltevex.Server.Define
{
public class Menu
{
	public const int TITLE						= 1;
	public const int NOTICE						= 2;
	public const int HELP						= 3;
	public const int RULE						= 4;
	public const int ACCOUNT_TRANSFER			= 5;
	public const int FRIEND						= 6;
	public const int PRESENT					= 7;
	public const int PROFILE					= 8;
	public const int SETTING					= 9;
	public const int HOME						= 10;
	public const int MENU						= 11;
	public const int ITEM						= 12;
	public const int PRESENT_SOCIAL				= 13;
	public const int LIMITED_OFFER				= 14;
	
	/// <summary>
	/// Map screens start at 20, but MAP_SP_ECLIPSE and MAP_SP_KIWAMI sit at 140 and 141 instead, so
	/// a check for 20 to 29 misses them.
	/// </summary>
	public const int MAP						= 20;
	public const int MAP_STORY					= 21;
	public const int MAP_SP						= 22;
	public const int MAP_GD						= 23;
	public const int MAP_PVP					= 24;
	public const int MAP_TOWER					= 25;
	public const int MAP_SP_MAGATAMA			= 26;
	public const int MAP_SP_AWAKEN				= 27;
	public const int MAP_SP_SECRET				= 28;
	public const int MAP_SP_HERO				= 29;
	
	/// <summary>
	/// The facility block runs 30 to 42, and its order differs from Facility's. FACILITY_GOLD is 39
	/// here but Facility.GOLD is 7, and FACILITY_SHOP is 38 against SHOP at 6, so the two code sets
	/// cannot be converted by an offset.
	/// </summary>
	public const int FACILITY					= 30;
    public const int FACILITY_SOCIETY			= 31;
    public const int FACILITY_FUSION			= 32;
    public const int FACILITY_BUILDUP			= 33;
    public const int FACILITY_PICTURES            = 34;
    public const int FACILITY_BLEND               = 35;
    public const int FACILITY_DISPATCH            = 36;
    public const int FACILITY_DAILY               = 37;
    public const int FACILITY_SHOP                = 38;
    public const int FACILITY_GOLD                = 39;
    public const int FACILITY_MAGNETITE           = 40;
    public const int FACILITY_CP                  = 41;
    public const int FACILITY_UPGRADE             = 42;
    
    /// <summary>
    /// Fusion screens follow the facility block at 45 and 46 rather than sitting inside it.
    /// </summary>
    public const int FUSION_2						= 45;
    public const int FUSION_MULTI                   = 46;
    
	public const int SOCIETY_MISSION				= 51;
	public const int SOCIETY_RANKUP					= 52;
	public const int SOCIETY_FAMESHOP				= 53;
    /// <summary>
    /// The mission sub-lists start at 55, leaving 54 unassigned between SOCIETY_FAMESHOP and these
    /// entries.
    /// </summary>
    public const int SOCIETY_MISSION_ORDER          = 55; // ご町内社会貢献一覧
    public const int SOCIETY_MISSION_NORMAL         = 56; // ご町内一般ミッション
    public const int SOCIETY_MISSION_DAILY          = 57; // ご町内毎日ミッション
    public const int SOCIETY_MISSION_SUMMONER       = 58; // ご町内召喚士ミッション
    public const int SOCIETY_MISSION_EVENT          = 59; // ご町内イベントミッション
    
    public const int BUILDUP_ENHANCE				= 61;
    public const int BUILDUP_EVOLVE                 = 62;
    public const int BUILDUP_AWAKEN                 = 63;
    public const int BUILDUP_MAGATAMA               = 64;
    public const int BUILDUP_SKILL                  = 65;
    public const int BUILDUP_SKILL_LEARN            = 66; // スキルラーニング
    public const int BUILDUP_SKILL_POINT            = 67; // スキルポイント付け替え
    public const int BUILDUP_CARD_SELL              = 68; // カード放出
    
    public const int PARTY							= 70;
	public const int PARTY_DETAIL					= 71;
    
	public const int DEVIL_LIST						= 72;
	public const int SUMMONER_LIST					= 73;
	public const int COOP_EDIT						= 74;
	public const int SUMMONER_DETAIL				= 75;
    public const int DEVIL_DETAIL                   = 76;
    /// <summary>
    /// PARTY_MULTI at 77 is grouped with the list screens rather than beside PARTY and PARTY_DETAIL
    /// at 70 and 71.
    /// </summary>
    public const int PARTY_MULTI                    = 77;
	
	public const int GACHA							= 80;
	public const int GACHA_RESULT					= 81;
	public const int GACHA_EXCHANGE					= 82;
	
	public const int COOP_SELECT					= 90;
	
	public const int BATTLE							= 100;
	public const int BATTLE_BRIEFING				= 101;
	public const int BATTLE_RESULT					= 102;
	
	public const int GATE_DUNGEON					= 110;
	
	public const int PVP_OPPONENT					= 120;
	public const int PVP_RIVAL						= 121;
	public const int PVP_LOG						= 122;
	public const int PVP_RANKING					= 123;
	public const int PVP_DEFENSE_PARTY				= 124;
	public const int PVP_BATTLE						= 125;
	public const int PVP_BATTLE_RESULT				= 126;
	public const int PVP_BRIEFING					= 127;
	
    public const int DEVIL_REVIEW                   = 130;
    
	public const int MAP_SP_ECLIPSE					= 140;
	
	public const int MAP_SP_KIWAMI					= 141;
	
	public const int FACILITY_PICTURES_BROWSE_EXEC	= 150;

	/// <summary>
	/// The two magatama equip screens are coded 160 and 161, apart from BUILDUP_MAGATAMA at 64.
	/// </summary>
	public const int BUILDUP_MAGATAMA_EQUIP         = 160;	// [勾玉装備] 装備画面（旧仕様）
	public const int BUILDUP_MAGATAMA_LIST          = 161;	// [勾玉] 装備一覧（新仕様）
	
	public const int AR								= 170;
	
	public const int NOAH_OFFER						= 200; // ノアのオファー
	
	/// <summary>
	/// GUILD at 300 is the highest code here, while LockMenu gives the same name 49.
	/// </summary>
	public const int GUILD							= 300;
}
}
