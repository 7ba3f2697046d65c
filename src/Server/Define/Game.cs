/*
 * Defines the integer codes and fixed limits that the server's game logic uses, as public const
 * int fields of one static class. Most fields fall into small groups that share a name prefix,
 * where 0 is often a NONE entry and a closing *_MAX entry is one past the last real value. A few
 * fields are standalone limits, lengths or time spans. The class has no methods and no state.
 * Because the values are compile-time constants, the compiler copies them into every assembly that
 * reads them, so changing a number takes effect only after those assemblies are rebuilt. Different
 * groups reuse the same small numbers, so a bare int does not say which group it belongs to.
 */
namespace Peltevex.Server.Define
{
	/// <summary>
	/// A static class of const ints, not enums, so the compiler lets a value from one group stand
	/// where another group is expected. Two constants with the same value cannot both be case
	/// labels in one switch, since C# rejects duplicate constant cases. PARTY_NO_MAX and
	/// DEFAULT_HELPER_POS, which are both 5, are one such pair.
	/// </summary>
	public static class Game
	{
		/// <summary>
		/// ALL is 0, so an int field that was never assigned reads as the ALL scope rather than the
		/// narrower NAME scope.
		/// </summary>
		public const int NG_WORD_SCOPE_ALL = 0;
		public const int NG_WORD_SCOPE_NAME = 1;
		/// <summary>
		/// A two-value type tag: 0 marks a boolean and 1 an int. A default-initialised field reads
		/// as BOOLEAN.
		/// </summary>
		public const int DATA_TYPE_BOOLEAN = 0;
		public const int DATA_TYPE_INT = 1;
		/// <summary>
		/// Monday through Sunday run 1 to 7, with 0 as NONE. System.DayOfWeek numbers Sunday as 0
		/// and Monday to Saturday as 1 to 6. Casting a DayOfWeek to int therefore matches these
		/// values from Monday to Saturday, but Sunday becomes 0, which is WEEK_NONE, instead of
		/// WEEK_SUNDAY (7). For example, (int)DayOfWeek.Sunday is 0 and must be mapped to 7
		/// explicitly.
		/// </summary>
		public const int WEEK_NONE = 0;
		public const int WEEK_MONDAY = 1;
		public const int WEEK_TUESDAY = 2;
		public const int WEEK_WEDNESDAY = 3;
		public const int WEEK_THURSDAY = 4;
		public const int WEEK_FRIDAY = 5;
		public const int WEEK_SATURDAY = 6;
		public const int WEEK_SUNDAY = 7;
		/// <summary>
		/// Rarity codes 1 to 6, with 0 as NONE. They rise with the digit in the name, so numeric
		/// comparisons such as r &gt;= RARITY_4 select 4, 5 and 6.
		/// </summary>
		public const int RARITY_NONE = 0;
		public const int RARITY_1 = 1;
		public const int RARITY_2 = 2;
		public const int RARITY_3 = 3;
		public const int RARITY_4 = 4;
		public const int RARITY_5 = 5;
		public const int RARITY_6 = 6;
		/// <summary>
		/// A count, not a rarity. An array of length RARITY_MAX has indices 0 to 6, including an
		/// unused slot for NONE. A loop from RARITY_1 while r &lt; RARITY_MAX visits 1 to 6.
		/// </summary>
		public const int RARITY_MAX = 7;
		/// <summary>
		/// Attribute codes 1 to 8, with NONE at 0. SUMMONER_SKILL_TYPE_*_DAMAGE_UP for PHYSICAL to
		/// DARK sits at 18 to 24, which is the attribute value plus 17: FIRE 2 pairs with
		/// FIRE_DAMAGE_UP 19. ALMIGHTY (8) has no matching entry there.
		/// </summary>
		public const int ATTRIBUTE_NONE = 0;
		public const int ATTRIBUTE_PHYSICAL = 1;
		public const int ATTRIBUTE_FIRE = 2;
		public const int ATTRIBUTE_ICE = 3;
		public const int ATTRIBUTE_ELECTRIC = 4;
		public const int ATTRIBUTE_FORCE = 5;
		public const int ATTRIBUTE_LIGHT = 6;
		public const int ATTRIBUTE_DARK = 7;
		public const int ATTRIBUTE_ALMIGHTY = 8;
		/// <summary>
		/// One past ALMIGHTY, so a per-attribute table sized by this has nine slots, with index 0
		/// for NONE.
		/// </summary>
		public const int ATTRIBUTE_MAX = 9;
		/// <summary>
		/// Resistance kinds run 0 to 5 on a scale of their own, separate from the attribute codes
		/// above. WEAK is 1 and ATTRIBUTE_PHYSICAL is also 1, so a table from attribute to
		/// resistance must hold these values, not reuse the attribute numbers.
		/// </summary>
		public const int ATTRIBUTE_RESISTANCE_NONE = 0;
		public const int ATTRIBUTE_RESISTANCE_WEAK = 1;
		public const int ATTRIBUTE_RESISTANCE_STRONG = 2;
		public const int ATTRIBUTE_RESISTANCE_AVOID = 3;
		public const int ATTRIBUTE_RESISTANCE_REPEL = 4;
		public const int ATTRIBUTE_RESISTANCE_DRAIN = 5;
		/// <summary>
		/// NONE is 2, not 0. An unassigned gender field therefore reads as MALE rather than as
		/// having no gender.
		/// </summary>
		public const int GENDER_MALE = 0;
		public const int GENDER_FEMALE = 1;
		public const int GENDER_NONE = 2;
		/// <summary>
		/// Only CHARACTER (0) comes before MAX (1), so a loop up to CARD_TYPE_MAX runs exactly
		/// once.
		/// </summary>
		public const int CARD_TYPE_CHARACTER = 0;
		public const int CARD_TYPE_MAX = 1;
		/// <summary>
		/// BASIC is 0 and the group has no NONE. MAX is 4, one past MONEY (3).
		/// </summary>
		public const int CHARACTER_TYPE_BASIC = 0;
		public const int CHARACTER_TYPE_GROWTH = 1;
		public const int CHARACTER_TYPE_EVOLVE = 2;
		public const int CHARACTER_TYPE_MONEY = 3;
		public const int CHARACTER_TYPE_MAX = 4;
		/// <summary>
		/// Unit codes 0 to 5 with NONE at 0 and no closing MAX. POINT (5) is the highest named
		/// value.
		/// </summary>
		public const int ITEM_UNIT_NONE = 0;
		public const int ITEM_UNIT_GOLD = 1;
		public const int ITEM_UNIT_KO = 2;
		public const int ITEM_UNIT_MAI = 3;
		public const int ITEM_UNIT_TAI = 4;
		public const int ITEM_UNIT_POINT = 5;
		/// <summary>
		/// Item categories 0 to 7 and the ITEM_LIST_TYPE values below are separate scales. They
		/// agree on 2 for the battle entries, but the devil entries differ: category 4 against list
		/// type 3 for DEVIL_SOUL_ITEM. A value cannot be moved from one group to the other
		/// unchanged.
		/// </summary>
		public const int ITEM_CATEGORY_NONE = 0;
		public const int ITEM_CATEGORY_ITEM = 1;
		public const int ITEM_CATEGORY_BATTLE = 2;
		public const int ITEM_CATEGORY_AWAKEN = 3;
		public const int ITEM_CATEGORY_DEVIL = 4;
		public const int ITEM_CATEGORY_TALK = 5;
		public const int ITEM_CATEGORY_BATTLE_BOOK = 6;
		public const int ITEM_CATEGORY_BUILDUP_BOOK = 7;
		public const int ITEM_LIST_TYPE_NONE = 0;
		public const int ITEM_LIST_TYPE_USE_ITEM = 1;
		public const int ITEM_LIST_TYPE_BATTLE_ITEM = 2;
		public const int ITEM_LIST_TYPE_DEVIL_SOUL_ITEM = 3;
		public const int ITEM_LIST_TYPE_MATERIAL_ITEM = 4;
		public const int ITEM_LIST_TYPE_RESOURCE_ITEM = 5;
		/// <summary>
		/// Item effect codes run 0 to 22 with no gaps and no MAX entry. They do not line up with
		/// SHOP_EFFECT_*: ITEM_EFFECT_RESOURCE and SHOP_EFFECT_ITEM are both 1.
		/// </summary>
		public const int ITEM_EFFECT_NONE = 0;
		public const int ITEM_EFFECT_RESOURCE = 1;
		public const int ITEM_EFFECT_STAMINA = 2;
		public const int ITEM_EFFECT_PVP_STAMINA = 3;
		public const int ITEM_EFFECT_GD_STAMINA = 4;
		public const int ITEM_EFFECT_SKILL_POINT_DEVIL = 5;
		public const int ITEM_EFFECT_EXP_DEVIL = 6;
		public const int ITEM_EFFECT_EVOLVE_DEVIL = 7;
		public const int ITEM_EFFECT_AWAKEN_MATERIAL = 8;
		public const int ITEM_EFFECT_GACHA = 9;
		public const int ITEM_EFFECT_EXP_BOOST = 10;
		public const int ITEM_EFFECT_GOLD_BOOST = 11;
		public const int ITEM_EFFECT_MAGATAMA_FREE = 12;
		public const int ITEM_EFFECT_MAGATAMA_ENHANCE = 13;
		public const int ITEM_EFFECT_SUMMONER_SKILL_RESET = 14;
		public const int ITEM_EFFECT_AWAKEN_BOOST = 15;
		public const int ITEM_EFFECT_AWAKEN_IMMEDIATE = 16;
		public const int ITEM_EFFECT_TALK_ITEM = 17;
		public const int ITEM_EFFECT_BATTLE = 18;
		public const int ITEM_EFFECT_BOX = 19;
		public const int ITEM_EFFECT_SKILL_LEVELUP_DEVIL = 20;
		public const int ITEM_EFFECT_TALK_BOOST = 21;
		public const int ITEM_EFFECT_SKILL_LEARN_DEVIL = 22;
		/// <summary>
		/// Shop effect codes 0 to 9. ITEM (1) and CHARACTER (6) are the generic grant kinds; the
		/// others name a specific recovery or capacity action.
		/// </summary>
		public const int SHOP_EFFECT_NONE = 0;
		public const int SHOP_EFFECT_ITEM = 1;
		public const int SHOP_EFFECT_CARD_CAPACITY_UP = 2;
		public const int SHOP_EFFECT_RECOVER_STAMINA = 3;
		public const int SHOP_EFFECT_RECOVER_POWER = 4;
		public const int SHOP_EFFECT_CONTINUE = 5;
		public const int SHOP_EFFECT_CHARACTER = 6;
		public const int SHOP_EFFECT_PRIZEPACK = 7;
		public const int SHOP_EFFECT_RECOVER_GD_PARTY = 8;
		public const int SHOP_EFFECT_RECOVER_GATE_KEY = 9;
		/// <summary>
		/// 0 means no purchase limit. USER_COUNT (1) and ALL_USER_SUM (2) name which count a limit
		/// is checked against.
		/// </summary>
		public const int SHOPITEM_BUY_LIMIT_CONDITION_NONE = 0;
		public const int SHOPITEM_BUY_LIMIT_CONDITION_USER_COUNT = 1;
		public const int SHOPITEM_BUY_LIMIT_CONDITION_ALL_USER_SUM = 2;
		/// <summary>
		/// Ways a CP purchase bonus is added, 0 to 4, with NONE at 0. FIRST_IN_CAMPAIGN (3) and
		/// FIRST_FROM_BEGIN (4) are distinct values despite the shared word FIRST.
		/// </summary>
		public const int CP_BUY_PRIZE_ADD_TYPE_NONE = 0;
		public const int CP_BUY_PRIZE_ADD_TYPE_ALWAYS = 1;
		public const int CP_BUY_PRIZE_ADD_TYPE_DAILY = 2;
		public const int CP_BUY_PRIZE_ADD_TYPE_FIRST_IN_CAMPAIGN = 3;
		public const int CP_BUY_PRIZE_ADD_TYPE_FIRST_FROM_BEGIN = 4;
		/// <summary>
		/// LIGHT is 0 and there is no NONE. LAW, NEUTRAL and CHAOS are 2, 3 and 4 here, but
		/// LNC_TYPE orders them NEUTRAL 0, CHAOS 1, LAW 2. The two groups differ in both order and
		/// offset.
		/// </summary>
		public const int AWAKEN_MATERIAL_TYPE_LIGHT = 0;
		public const int AWAKEN_MATERIAL_TYPE_DARK = 1;
		public const int AWAKEN_MATERIAL_TYPE_LAW = 2;
		public const int AWAKEN_MATERIAL_TYPE_NEUTRAL = 3;
		public const int AWAKEN_MATERIAL_TYPE_CHAOS = 4;
		/// <summary>
		/// Cause codes 1 to 8 with NONE at 0. They resemble BATTLE_RESULT_DROP_* but do not match
		/// it. DEVIL_TALK is 3 here while BATTLE_RESULT_DROP_TALK is 1, and RARE is 2 in both. From
		/// MOON onward each cause is the drop value plus one, e.g. MOON 4 against 3 and
		/// REWARD_EVENT 8 against 7.
		/// </summary>
		public const int ITEM_ADD_CAUSE_NONE = 0;
		public const int ITEM_ADD_CAUSE_BATTLE_DROP = 1;
		public const int ITEM_ADD_CAUSE_RARE_DEVIL_DROP = 2;
		public const int ITEM_ADD_CAUSE_DEVIL_TALK = 3;
		public const int ITEM_ADD_CAUSE_MOON_BONUS_DROP = 4;
		public const int ITEM_ADD_CAUSE_AWAKEN_MATERIAL_EVENT = 5;
		public const int ITEM_ADD_CAUSE_MAG_EVENT = 6;
		public const int ITEM_ADD_CAUSE_PVP_COIN_UP_EVENT = 7;
		public const int ITEM_ADD_CAUSE_REWARD_EVENT = 8;
		/// <summary>
		/// A plain limit of 10, not a closing sentinel like GACHA_CATEGORY_MAX. No enumeration ends
		/// before it.
		/// </summary>
		public const int GACHA_MULTI_EXEC_MAX = 10;
		/// <summary>
		/// Point kinds 0 to 3. FREE is 1, not 0; 0 is NONE.
		/// </summary>
		public const int GACHA_POINT_TYPE_NONE = 0;
		public const int GACHA_POINT_TYPE_FREE = 1;
		public const int GACHA_POINT_TYPE_ITEM = 2;
		public const int GACHA_POINT_TYPE_CP = 3;
		/// <summary>
		/// Discount schedule kinds: NONE 0, ONCE 1, DAILY 2.
		/// </summary>
		public const int GACHA_DISCOUNT_TYPE_NONE = 0;
		public const int GACHA_DISCOUNT_TYPE_ONCE = 1;
		public const int GACHA_DISCOUNT_TYPE_DAILY = 2;
		/// <summary>
		/// Gacha types 0 to 5. SKILL_CARD appears both here as 5 and in GACHA_CATEGORY as 4, so the
		/// two fields need separate constants.
		/// </summary>
		public const int GACHA_TYPE_NONE = 0;
		public const int GACHA_TYPE_NORMAL = 1;
		public const int GACHA_TYPE_RARE = 2;
		public const int GACHA_TYPE_FES = 3;
		public const int GACHA_TYPE_LIMITED_OFFER = 4;
		public const int GACHA_TYPE_SKILL_CARD = 5;
		/// <summary>
		/// Categories 0 to 4, closed by MAX 5. PREMIUM is 1 and FREE is 2, while in
		/// GACHA_POINT_TYPE FREE is 1.
		/// </summary>
		public const int GACHA_CATEGORY_NONE = 0;
		public const int GACHA_CATEGORY_PREMIUM = 1;
		public const int GACHA_CATEGORY_FREE = 2;
		public const int GACHA_CATEGORY_EXCHANGE = 3;
		public const int GACHA_CATEGORY_SKILL_CARD = 4;
		/// <summary>
		/// One past SKILL_CARD (4). It counts the categories including NONE.
		/// </summary>
		public const int GACHA_CATEGORY_MAX = 5;
		/// <summary>
		/// Three display kinds, spelled as they stand: NONE 0, RANDUM 1, MUST 2.
		/// </summary>
		public const int LINEUP_DISPLAY_TYPE_NONE = 0;
		public const int LINEUP_DISPLAY_TYPE_RANDUM = 1;
		public const int LINEUP_DISPLAY_TYPE_MUST = 2;
		/// <summary>
		/// Flyer kinds 0 to 8. The SET_* entries take 6, 7 and 8 in the order listed, so the values
		/// do not follow any sorting of the suffixes.
		/// </summary>
		public const int GACHA_FLYER_TYPE_NONE = 0;
		public const int GACHA_FLYER_TYPE_LIMIT = 1;
		public const int GACHA_FLYER_TYPE_SEAL = 2;
		public const int GACHA_FLYER_TYPE_BONUS = 3;
		public const int GACHA_FLYER_TYPE_EVENT = 4;
		public const int GACHA_FLYER_TYPE_UP = 5;
		public const int GACHA_FLYER_TYPE_SET_R4C1 = 6;
		public const int GACHA_FLYER_TYPE_SET_R5C1 = 7;
		public const int GACHA_FLYER_TYPE_SET_R4C2 = 8;
		/// <summary>
		/// NORMAL is 0, so an unassigned status reads as NORMAL. LOCK, USED and SOLD follow as 1 to
		/// 3.
		/// </summary>
		public const int CARD_STATUS_NORMAL = 0;
		public const int CARD_STATUS_LOCK = 1;
		public const int CARD_STATUS_USED = 2;
		public const int CARD_STATUS_SOLD = 3;
		/// <summary>
		/// Prize kinds 1 to 18 with NONE at 0. DEVIL (1), ITEM (2) and CP (3) come first, and OPEN
		/// (18) is last.
		/// </summary>
		public const int PRIZE_TYPE_NONE = 0;
		public const int PRIZE_TYPE_DEVIL = 1;
		public const int PRIZE_TYPE_ITEM = 2;
		public const int PRIZE_TYPE_CP = 3;
		public const int PRIZE_TYPE_EVENT_POINT = 4;
		public const int PRIZE_TYPE_SUMMONER = 5;
		public const int PRIZE_TYPE_MAGATAMA = 6;
		public const int PRIZE_TYPE_AWAKEN_SET_CATEGORY = 7;
		public const int PRIZE_TYPE_AWAKEN_SET_RARITY = 8;
		public const int PRIZE_TYPE_DEVIL_SOUL = 9;
		public const int PRIZE_TYPE_DEVIL_PIECE = 10;
		public const int PRIZE_TYPE_STAMINA = 11;
		public const int PRIZE_TYPE_ACTIVITY = 12;
		public const int PRIZE_TYPE_PRIZE_DEVIL = 13;
		public const int PRIZE_TYPE_EVENT_ITEM = 14;
		public const int PRIZE_TYPE_PRIZE_EFFECT = 15;
		public const int PRIZE_TYPE_GD_POINT_MAX = 16;
		public const int PRIZE_TYPE_SKILL_CARD = 17;
		public const int PRIZE_TYPE_OPEN = 18;
		/// <summary>
		/// One past OPEN (18). A per-type table sized by it has 19 slots.
		/// </summary>
		public const int PRIZE_TYPE_MAX = 19;
		/// <summary>
		/// Acquisition routes run 0 to 47 with no gaps, UNKNOWN at 0, and no MAX. The
		/// PRIZE_USE_ROUTE group shares several names at other numbers: SHOP is 26 here and 1
		/// there, GACHA is 22 and 8, SELL is 37 and 28. A stored route must be read together with
		/// whether it records a gain or a spend.
		/// </summary>
		public const int PRIZE_GET_ROUTE_UNKNOWN = 0;
		public const int PRIZE_GET_ROUTE_HOTEN = 1;
		public const int PRIZE_GET_ROUTE_NOAH = 2;
		public const int PRIZE_GET_ROUTE_ATOM = 3;
		public const int PRIZE_GET_ROUTE_PLAYBIT = 4;
		public const int PRIZE_GET_ROUTE_TUTORIAL = 5;
		public const int PRIZE_GET_ROUTE_LOGIN_BONUS = 6;
		public const int PRIZE_GET_ROUTE_QUEST_CLEAR = 7;
		public const int PRIZE_GET_ROUTE_MISSION_CLEAR = 8;
		public const int PRIZE_GET_ROUTE_ACTIVITY = 9;
		public const int PRIZE_GET_ROUTE_BATTLE = 10;
		public const int PRIZE_GET_ROUTE_BATTLE_ASSIST_THANK = 11;
		public const int PRIZE_GET_ROUTE_BATTLE_DROP = 12;
		public const int PRIZE_GET_ROUTE_SUPPORTER = 13;
		public const int PRIZE_GET_ROUTE_PVP = 14;
		public const int PRIZE_GET_ROUTE_MAGATAMA_SELL = 15;
		public const int PRIZE_GET_ROUTE_CARD_SELL = 16;
		public const int PRIZE_GET_ROUTE_PIECE_SELL = 17;
		public const int PRIZE_GET_ROUTE_FUSION = 18;
		public const int PRIZE_GET_ROUTE_FAME_RANKUP = 19;
		public const int PRIZE_GET_ROUTE_FACILITY_HARVEST = 20;
		public const int PRIZE_GET_ROUTE_DISPATCH_MISSION_CLEAR = 21;
		public const int PRIZE_GET_ROUTE_GACHA = 22;
		public const int PRIZE_GET_ROUTE_PIECE_EXCHANGE = 23;
		public const int PRIZE_GET_ROUTE_DAILY_SHOP = 24;
		public const int PRIZE_GET_ROUTE_DAILY_SHOP_DAILY_REWARD = 25;
		public const int PRIZE_GET_ROUTE_SHOP = 26;
		public const int PRIZE_GET_ROUTE_GD_DROP = 27;
		public const int PRIZE_GET_ROUTE_GD_TREASURE = 28;
		public const int PRIZE_GET_ROUTE_GD_SOCIAL_BATTLE = 29;
		public const int PRIZE_GET_ROUTE_GD_GATE_KEEPER = 30;
		public const int PRIZE_GET_ROUTE_TOWER_MISSION_CLEAR = 31;
		public const int PRIZE_GET_ROUTE_PRESENT_BOX = 32;
		public const int PRIZE_GET_ROUTE_JOIN_SUMMONER = 33;
		public const int PRIZE_GET_ROUTE_DEFAULT_CARD = 34;
		public const int PRIZE_GET_ROUTE_PICTURES = 35;
		public const int PRIZE_GET_ROUTE_BLEND = 36;
		public const int PRIZE_GET_ROUTE_SELL = 37;
		public const int PRIZE_GET_ROUTE_USER_HOTEN = 38;
		public const int PRIZE_GET_ROUTE_HOTEN_ALL = 39;
		public const int PRIZE_GET_ROUTE_HOTEN_MULTI = 40;
		public const int PRIZE_GET_ROUTE_GD_FLOOR_CLEAR = 41;
		public const int PRIZE_GET_ROUTE_REWARD_EVENT_SHOP = 42;
		public const int PRIZE_GET_ROUTE_REWARD_EVENT_MISSION = 43;
		public const int PRIZE_GET_ROUTE_BOX_MAGATAMA = 44;
		public const int PRIZE_GET_ROUTE_REWARD_EVENT_REWARD = 45;
		public const int PRIZE_GET_ROUTE_SHOP_HOTEN_PERSONAL = 46;
		public const int PRIZE_GET_ROUTE_GACHA_BONUS = 47;
		/// <summary>
		/// Spending routes run 0 to 37 with no gaps and UNKNOWN at 0. This is a separate scale from
		/// the gain routes above.
		/// </summary>
		public const int PRIZE_USE_ROUTE_UNKNOWN = 0;
		public const int PRIZE_USE_ROUTE_SHOP = 1;
		public const int PRIZE_USE_ROUTE_LIMITED_OFFER = 2;
		public const int PRIZE_USE_ROUTE_DAILY_SHOP = 3;
		public const int PRIZE_USE_ROUTE_DAILY_SHOP_UPDATE = 4;
		public const int PRIZE_USE_ROUTE_FAME_SHOP = 5;
		public const int PRIZE_USE_ROUTE_PVP_SHOP = 6;
		public const int PRIZE_USE_ROUTE_CARD_CAPACITY_UP = 7;
		public const int PRIZE_USE_ROUTE_GACHA = 8;
		public const int PRIZE_USE_ROUTE_ENHANCE = 9;
		public const int PRIZE_USE_ROUTE_EVOLVE = 10;
		public const int PRIZE_USE_ROUTE_AWAKEN = 11;
		public const int PRIZE_USE_ROUTE_LEARN_POINT_GET = 12;
		public const int PRIZE_USE_ROUTE_FUSION = 13;
		public const int PRIZE_USE_ROUTE_MAGATAMA_ENHANCE = 14;
		public const int PRIZE_USE_ROUTE_MAGATAMA_REMOVE = 15;
		public const int PRIZE_USE_ROUTE_PICTURES = 16;
		public const int PRIZE_USE_ROUTE_BLEND = 17;
		public const int PRIZE_USE_ROUTE_FACILITY_LEVELUP = 18;
		public const int PRIZE_USE_ROUTE_BATTLE = 19;
		public const int PRIZE_USE_ROUTE_RECOVER_AP = 20;
		public const int PRIZE_USE_ROUTE_RECOVER_PP = 21;
		public const int PRIZE_USE_ROUTE_CONTINUE = 22;
		public const int PRIZE_USE_ROUTE_GD_TREASURE = 23;
		public const int PRIZE_USE_ROUTE_GD_HEALSPOT = 24;
		public const int PRIZE_USE_ROUTE_GD_HEAL_PARTY = 25;
		public const int PRIZE_USE_ROUTE_PVP_LIST = 26;
		public const int PRIZE_USE_ROUTE_BOOST = 27;
		public const int PRIZE_USE_ROUTE_SELL = 28;
		public const int PRIZE_USE_ROUTE_SUMMONER_SKILL_RESET = 29;
		public const int PRIZE_USE_ROUTE_EXCHANGE = 30;
		public const int PRIZE_USE_ROUTE_EXCHANGE_SELL = 31;
		public const int PRIZE_USE_ROUTE_SOUL = 32;
		public const int PRIZE_USE_ROUTE_TALK = 33;
		public const int PRIZE_USE_ROUTE_REWARD_EVENT_SHOP = 34;
		public const int PRIZE_USE_ROUTE_BOX_MAGATAMA = 35;
		public const int PRIZE_USE_ROUTE_SKILL_LEARN = 36;
		public const int PRIZE_USE_ROUTE_RECOVER_GD_POINT = 37;
		/// <summary>
		/// TOTAL is 0, so an unassigned CP type reads as the combined total. BUY and FREE are 1 and
		/// 2.
		/// </summary>
		public const int CP_TYPE_TOTAL = 0;
		public const int CP_TYPE_BUY = 1;
		public const int CP_TYPE_FREE = 2;
		/// <summary>
		/// What a prize's extra value means, 0 to 4. INIT_LEVEL is 1 and INIT_RARITY is 4, and
		/// LOGIN_BONUS (3) sits between them.
		/// </summary>
		public const int PRIZE_VALUE_TYPE_NONE = 0;
		public const int PRIZE_VALUE_TYPE_INIT_LEVEL = 1;
		public const int PRIZE_VALUE_TYPE_INIT_ABILITY_SLOT = 2;
		public const int PRIZE_VALUE_TYPE_LOGIN_BONUS = 3;
		public const int PRIZE_VALUE_TYPE_INIT_RARITY = 4;
		/// <summary>
		/// EXP_UP, GOLD_UP and MAG_UP are 1 to 3 here. The same names are 14 to 16 in EVENT_TYPE
		/// and 13 to 15 in NOTIFICATION_TYPE. GATE_DUNGEON_MOON_EFFECT also uses EXP_UP 1 and
		/// MAG_UP 3, but names its 2 MACCA_UP.
		/// </summary>
		public const int PRIZE_EFFECT_NONE = 0;
		public const int PRIZE_EFFECT_EXP_UP = 1;
		public const int PRIZE_EFFECT_GOLD_UP = 2;
		public const int PRIZE_EFFECT_MAG_UP = 3;
		/// <summary>
		/// Price currencies 0 to 9. FREE is 7, not 0; 0 is NONE. A zero price type and a free price
		/// are therefore different values.
		/// </summary>
		public const int SHOP_PRICE_TYPE_NONE = 0;
		public const int SHOP_PRICE_TYPE_CP = 1;
		public const int SHOP_PRICE_TYPE_GOLD = 2;
		public const int SHOP_PRICE_TYPE_MAGNETITE = 3;
		public const int SHOP_PRICE_TYPE_FAME_POINT = 4;
		public const int SHOP_PRICE_TYPE_PVP_POINT = 5;
		public const int SHOP_PRICE_TYPE_CASH = 6;
		public const int SHOP_PRICE_TYPE_FREE = 7;
		public const int SHOP_PRICE_TYPE_EVENT_ITEM = 8;
		public const int SHOP_PRICE_TYPE_GOOGLE_REWARD = 9;
		/// <summary>
		/// Pack kinds 0 to 3, with NONE at 0.
		/// </summary>
		public const int CP_SHOP_PACK_TYPE_NONE = 0;
		public const int CP_SHOP_PACK_TYPE_SHOP_PACK = 1;
		public const int CP_SHOP_PACK_TYPE_LIMITED_OFFER = 2;
		public const int CP_SHOP_PACK_TYPE_REWARD = 3;
		/// <summary>
		/// Reset schedules 0 to 5, spelled as they stand. SPECIFY (4) and SPECIFY_HOUR (5) are
		/// separate entries.
		/// </summary>
		public const int SHOP_RESET_TYPE_NONE = 0;
		public const int SHOP_RESET_TYPE_MONTHRY = 1;
		public const int SHOP_RESET_TYPE_WEEKLY = 2;
		public const int SHOP_RESET_TYPE_DAYLY = 3;
		public const int SHOP_RESET_TYPE_SPECIFY = 4;
		public const int SHOP_RESET_TYPE_SPECIFY_HOUR = 5;
		/// <summary>
		/// Icon kinds 0 to 8. They share names with SHOP_PRICE_TYPE but not numbers beyond CP: GOLD
		/// is 5 here and 2 there, MAGNETITE is 6 and 3.
		/// </summary>
		public const int SHOP_ICON_TYPE_NONE = 0;
		public const int SHOP_ICON_TYPE_CP = 1;
		public const int SHOP_ICON_TYPE_PACKAGE = 2;
		public const int SHOP_ICON_TYPE_TRAINING_ITEM = 3;
		public const int SHOP_ICON_TYPE_ENHANCE_ITEM = 4;
		public const int SHOP_ICON_TYPE_GOLD = 5;
		public const int SHOP_ICON_TYPE_MAGNETITE = 6;
		public const int SHOP_ICON_TYPE_ITEM = 7;
		public const int SHOP_ICON_TYPE_MEDAL = 8;
		/// <summary>
		/// PACK_2 is 2 and PACK_1 is 4, so ordering categories by value lists PACK_2 before PACK_1.
		/// </summary>
		public const int SHOP_CATEGORY_NONE = 0;
		public const int SHOP_CATEGORY_FAME = 1;
		public const int SHOP_CATEGORY_PACK_2 = 2;
		public const int SHOP_CATEGORY_ITEM = 3;
		public const int SHOP_CATEGORY_PACK_1 = 4;
		public const int SHOP_CATEGORY_CAPACITY_UP = 5;
		public const int SHOP_CATEGORY_PVP = 6;
		public const int SHOP_CATEGORY_REWARD_EVENT = 7;
		/// <summary>
		/// Tag kinds 0 to 6, with NONE at 0. REMAINING_TIME (4) and REMAINING_DAY (5) are separate
		/// tags.
		/// </summary>
		public const int SHOP_TAG_TYPE_NONE = 0;
		public const int SHOP_TAG_TYPE_POPULAR = 1;
		public const int SHOP_TAG_TYPE_RECOMMEND = 2;
		public const int SHOP_TAG_TYPE_DISCOUNT = 3;
		public const int SHOP_TAG_TYPE_REMAINING_TIME = 4;
		public const int SHOP_TAG_TYPE_REMAINING_DAY = 5;
		public const int SHOP_TAG_TYPE_BUY_LIMIT = 6;
		/// <summary>
		/// GACHA is 0 and the group has no NONE, so an unassigned offer type reads as GACHA. The
		/// kinds run to COMEBACK_LOGIN_BONUS (7).
		/// </summary>
		public const int LIMITED_OFFER_TYPE_GACHA = 0;
		public const int LIMITED_OFFER_TYPE_QUEST = 1;
		public const int LIMITED_OFFER_TYPE_PLAYER_LEVELUP = 2;
		public const int LIMITED_OFFER_TYPE_TUTORIAL_END = 3;
		public const int LIMITED_OFFER_TYPE_BUY_PACK = 4;
		public const int LIMITED_OFFER_TYPE_NO_PURCHASE_PERIOD = 5;
		public const int LIMITED_OFFER_TYPE_FUSION = 6;
		public const int LIMITED_OFFER_TYPE_COMEBACK_LOGIN_BONUS = 7;
		/// <summary>
		/// PRIZEPACK is 0. TRIGGER (2) comes between GACHA (1) and FULLPACK (3).
		/// </summary>
		public const int LIMITED_OFFER_ITEM_TYPE_PRIZEPACK = 0;
		public const int LIMITED_OFFER_ITEM_TYPE_GACHA = 1;
		public const int LIMITED_OFFER_ITEM_TYPE_TRIGGER = 2;
		public const int LIMITED_OFFER_ITEM_TYPE_FULLPACK = 3;
		/// <summary>
		/// TODAY is 0, so a zero expiry type is the same-day expiry. NO_EXPIRY is 5, not 0.
		/// </summary>
		public const int LIMITED_OFFER_EXPIRE_TYPE_TODAY = 0;
		public const int LIMITED_OFFER_EXPIRE_TYPE_10_DAYS = 1;
		public const int LIMITED_OFFER_EXPIRE_TYPE_TODAY_DIV_3 = 2;
		public const int LIMITED_OFFER_EXPIRE_TYPE_CUSTOM_DAYS = 3;
		public const int LIMITED_OFFER_EXPIRE_TYPE_CUSTOM_HOUR = 4;
		public const int LIMITED_OFFER_EXPIRE_TYPE_NO_EXPIRY = 5;
		/// <summary>
		/// Where a limited offer can be bought: DIALOG_ONLY 0, HOME 1, SHOP 2.
		/// </summary>
		public const int LIMITED_OFFER_BUY_TYPE_DIALOG_ONLY = 0;
		public const int LIMITED_OFFER_BUY_TYPE_HOME = 1;
		public const int LIMITED_OFFER_BUY_TYPE_SHOP = 2;
		/// <summary>
		/// Present kinds 1 and 2, with NONE at 0 and MAX 3 closing the group.
		/// </summary>
		public const int PRESENT_TYPE_NONE = 0;
		public const int PRESENT_TYPE_HELPER = 1;
		public const int PRESENT_TYPE_ACTIVITY = 2;
		public const int PRESENT_TYPE_MAX = 3;
		/// <summary>
		/// Area types 1 to 7, with NONE at 0 and MAX 8. SPECIAL is 3 here. AREA_ID_SPECIAL (100) is
		/// a separate area identifier, not a type, so the two must not be compared with each other.
		/// </summary>
		public const int AREA_TYPE_NONE = 0;
		public const int AREA_TYPE_ALL = 1;
		public const int AREA_TYPE_STORY = 2;
		public const int AREA_TYPE_SPECIAL = 3;
		public const int AREA_TYPE_GATE = 4;
		public const int AREA_TYPE_PVP = 5;
		public const int AREA_TYPE_TOWER = 6;
		public const int AREA_TYPE_EVENT = 7;
		public const int AREA_TYPE_MAX = 8;
		/// <summary>
		/// STORY is 0 and there is no NONE. The names overlap with QUEST_TYPE but the numbers do
		/// not: TOWER is 6 here and 7 there, EVENT is 7 and 5, KIWAMI is 10 and 11.
		/// </summary>
		public const int DUNGEON_TYPE_STORY = 0;
		public const int DUNGEON_TYPE_AWAKEN = 1;
		public const int DUNGEON_TYPE_MAGATAMA = 2;
		public const int DUNGEON_TYPE_SECRET = 3;
		public const int DUNGEON_TYPE_HERO = 4;
		public const int DUNGEON_TYPE_GATE = 5;
		public const int DUNGEON_TYPE_TOWER = 6;
		public const int DUNGEON_TYPE_EVENT = 7;
		public const int DUNGEON_TYPE_ECLIPSE = 8;
		public const int DUNGEON_TYPE_SUMMONER = 9;
		public const int DUNGEON_TYPE_KIWAMI = 10;
		/// <summary>
		/// Dungeon opening conditions: NONE 0, QUEST 1, GAME_STEP 2.
		/// </summary>
		public const int DUNGEON_OPEN_COND_NONE = 0;
		public const int DUNGEON_OPEN_COND_QUEST = 1;
		public const int DUNGEON_OPEN_COND_GAME_STEP = 2;
		/// <summary>
		/// A single area identifier, kept apart from the AREA_TYPE_* codes.
		/// </summary>
		public const int AREA_ID_SPECIAL = 100;
		/// <summary>
		/// A standalone limit of 16 for the quest devil ranking.
		/// </summary>
		public const int QUEST_DEVIL_RANKING_MAX = 16;
		/// <summary>
		/// Quest types 1 to 11 with NONE at 0. MAX is 12.
		/// </summary>
		public const int QUEST_TYPE_NONE = 0;
		public const int QUEST_TYPE_MAIN = 1;
		public const int QUEST_TYPE_FREE = 2;
		public const int QUEST_TYPE_SUMMONER = 3;
		public const int QUEST_TYPE_SECRET = 4;
		public const int QUEST_TYPE_EVENT = 5;
		public const int QUEST_TYPE_TUTORIAL = 6;
		public const int QUEST_TYPE_TOWER = 7;
		public const int QUEST_TYPE_LIMITED_SECRET = 8;
		public const int QUEST_TYPE_HERO = 9;
		public const int QUEST_TYPE_ECLIPSE = 10;
		public const int QUEST_TYPE_KIWAMI = 11;
		public const int QUEST_TYPE_MAX = 12;
		/// <summary>
		/// NORMAL 0, WIN 1, LOSE 2. BATTLE_RESULT uses 0 for LOSE and 1 for WIN, so a pattern and a
		/// battle result with the same number can mean opposite outcomes.
		/// </summary>
		public const int QUEST_PATTERN_NORMAL = 0;
		public const int QUEST_PATTERN_WIN = 1;
		public const int QUEST_PATTERN_LOSE = 2;
		/// <summary>
		/// Levels rise 1 to 3 with NONE at 0. A check such as level &gt;= QUEST_LEVEL_HARD selects
		/// HARD and INFERNO.
		/// </summary>
		public const int QUEST_LEVEL_NONE = 0;
		public const int QUEST_LEVEL_NORMAL = 1;
		public const int QUEST_LEVEL_HARD = 2;
		public const int QUEST_LEVEL_INFERNO = 3;
		/// <summary>
		/// Quest categories 0 to 16 with no gaps and no MAX entry.
		/// </summary>
		public const int QUEST_CATEGORY_NONE = 0;
		public const int QUEST_CATEGORY_STORY_MAIN = 1;
		public const int QUEST_CATEGORY_STORY_SUB = 2;
		public const int QUEST_CATEGORY_STORY_CHARA = 3;
		public const int QUEST_CATEGORY_STORY_EVENT = 4;
		public const int QUEST_CATEGORY_SP_MAGATAMA = 5;
		public const int QUEST_CATEGORY_SP_AWAKEN = 6;
		public const int QUEST_CATEGORY_SP_SECRET = 7;
		public const int QUEST_CATEGORY_SP_HERO = 8;
		public const int QUEST_CATEGORY_TOWER = 9;
		public const int QUEST_CATEGORY_DRAMA = 10;
		public const int QUEST_CATEGORY_LEVELING = 11;
		public const int QUEST_CATEGORY_ECLIPSE = 12;
		public const int QUEST_CATEGORY_EVENT_DRAMA_OP_ED = 13;
		public const int QUEST_CATEGORY_EVENT_DRAMA = 14;
		public const int QUEST_CATEGORY_STORY_CHARA_DRAMA = 15;
		public const int QUEST_CATEGORY_KIWAMI = 16;
		/// <summary>
		/// Slot numbers 1 to 10 with NONE at 0. MAX is 11, so a table sized by it spans indices 0
		/// to 10.
		/// </summary>
		public const int DROP_RATIO_NO_NONE = 0;
		public const int DROP_RATIO_NO_1 = 1;
		public const int DROP_RATIO_NO_2 = 2;
		public const int DROP_RATIO_NO_3 = 3;
		public const int DROP_RATIO_NO_4 = 4;
		public const int DROP_RATIO_NO_5 = 5;
		public const int DROP_RATIO_NO_6 = 6;
		public const int DROP_RATIO_NO_7 = 7;
		public const int DROP_RATIO_NO_8 = 8;
		public const int DROP_RATIO_NO_9 = 9;
		public const int DROP_RATIO_NO_10 = 10;
		public const int DROP_RATIO_NO_MAX = 11;
		/// <summary>
		/// EVENT is 0 and MAIN is 1. DRAMA_SCENARIO_TYPE uses MAIN_STORY 1 and EVENT 5, so the two
		/// scenario fields cannot share constants.
		/// </summary>
		public const int SCENARIO_TYPE_EVENT = 0;
		public const int SCENARIO_TYPE_MAIN = 1;
		/// <summary>
		/// Standalone quest tuning numbers, not members of a code group.
		/// </summary>
		public const int QUEST_TREASURE_COMPLETE_NUM = 4;
		public const int QUEST_TIME_BONUS_BORDER = 10;
		public const int QUEST_HELP_BONUS = 10;
		public const int QUEST_HELP_BONUS_FRIEND = 25;
		public const int QUEST_QUICK_NUM = 3;
		/// <summary>
		/// Box grades rise from NORMAL 1 to GOLD 3, with NONE at 0.
		/// </summary>
		public const int BOX_TYPE_NONE = 0;
		public const int BOX_TYPE_NORMAL = 1;
		public const int BOX_TYPE_SILVER = 2;
		public const int BOX_TYPE_GOLD = 3;
		/// <summary>
		/// Entry restrictions 0 to 4. The SUMMONER entries come as a DENY and ALLOW pair, 1 and 2.
		/// </summary>
		public const int QUEST_LIMIT_TYPE_NONE = 0;
		public const int QUEST_LIMIT_TYPE_SUMMONER_DENY = 1;
		public const int QUEST_LIMIT_TYPE_SUMMONER_ALLOW = 2;
		public const int QUEST_LIMIT_TYPE_RACE_ALLOW = 3;
		public const int QUEST_LIMIT_TYPE_GRADE_LOWER_ALLOW = 4;
		/// <summary>
		/// Stop reasons for repeated play, 0 to 7. LEVEL_ALL_MAX (6) and LEVEL_SINGLE_MAX (7) are
		/// distinct.
		/// </summary>
		public const int QUEST_REPEAT_AUTO_END_TYPE_NONE = 0;
		public const int QUEST_REPEAT_AUTO_END_TYPE_AP_LESS = 1;
		public const int QUEST_REPEAT_AUTO_END_TYPE_EVENT_END = 2;
		public const int QUEST_REPEAT_AUTO_END_TYPE_LOSE = 3;
		public const int QUEST_REPEAT_AUTO_END_TYPE_DEVIL_FULL = 4;
		public const int QUEST_REPEAT_AUTO_END_TYPE_MAGATAMA_FULL = 5;
		public const int QUEST_REPEAT_AUTO_END_TYPE_LEVEL_ALL_MAX = 6;
		public const int QUEST_REPEAT_AUTO_END_TYPE_LEVEL_SINGLE_MAX = 7;
		/// <summary>
		/// Standalone user limits. If the length limits are checked against string.Length, they
		/// count UTF-16 code units, so a character outside the Basic Multilingual Plane uses two of
		/// the eight allowed for a name.
		/// </summary>
		public const int USER_DEFAULT_NAME_NUM = 100;
		public const int USER_NAME_LENGTH_MAX = 8;
		/// <summary>
		/// The card ceiling of 500 is separate from CARD_SELL_TARGET_MAX_NUM (100), which limits a
		/// single sale.
		/// </summary>
		public const int CARD_MAX_LIMIT = 500;
		public const int USER_COMMENT_LENGTH_MAX = 32;
		public const int USER_ACTIVITY_MESSAGE_LENGTH_MAX = 24;
		/// <summary>
		/// NEUTRAL is 0, so an unassigned value reads as NEUTRAL. CHAOS is 1 and LAW is 2.
		/// </summary>
		public const int LNC_TYPE_NEUTRAL = 0;
		public const int LNC_TYPE_CHAOS = 1;
		public const int LNC_TYPE_LAW = 2;
		/// <summary>
		/// Tutorial kinds 1 to 3, with NONE at 0.
		/// </summary>
		public const int TUTORIAL_TYPE_NONE = 0;
		public const int TUTORIAL_TYPE_NEW_GAME = 1;
		public const int TUTORIAL_TYPE_IN_GAME = 2;
		public const int TUTORIAL_TYPE_DUNGEON = 3;
		/// <summary>
		/// States rise from NONE 0 through PLAYING 1 to END 2.
		/// </summary>
		public const int TUTORIAL_STATE_NONE = 0;
		public const int TUTORIAL_STATE_PLAYING = 1;
		public const int TUTORIAL_STATE_END = 2;
		/// <summary>
		/// Trigger conditions run 0 to 17 with no gaps. NEW_GAME is 0 and there is no NONE, so an
		/// unassigned condition reads as NEW_GAME.
		/// </summary>
		public const int TUTORIAL_COND_TYPE_NEW_GAME = 0;
		public const int TUTORIAL_COND_TYPE_QUEST_START = 1;
		public const int TUTORIAL_COND_TYPE_QUEST_CLEAR = 2;
		public const int TUTORIAL_COND_TYPE_SEQUENCE = 3;
		public const int TUTORIAL_COND_TYPE_SEQUENCE_NEED_MENU = 4;
		public const int TUTORIAL_COND_TYPE_SEQUENCE_NEED_QUEST_CLEAR = 5;
		public const int TUTORIAL_COND_TYPE_SEQUENCE_GOTO_QUEST = 6;
		public const int TUTORIAL_COND_TYPE_DROP = 7;
		public const int TUTORIAL_COND_TYPE_ORDER_CLEAR_NOW = 8;
		public const int TUTORIAL_COND_TYPE_GATE_DUNGEON_TUTORIAL = 9;
		public const int TUTORIAL_COND_TYPE_GATE_DUNGEON_EVENT = 10;
		public const int TUTORIAL_COND_TYPE_TUTORIAL_END = 11;
		public const int TUTORIAL_COND_TYPE_QUEST_TYPE_START = 12;
		public const int TUTORIAL_COND_TYPE_SECRET_QUEST_APPEAR = 13;
		public const int TUTORIAL_COND_TYPE_GD_LIMIT_OPEN = 14;
		public const int TUTORIAL_COND_TYPE_CUSTOM_CASE = 15;
		public const int TUTORIAL_COND_TYPE_CLIENT = 16;
		public const int TUTORIAL_COND_TYPE_QUEST_CLEAR_AND_TUTORIAL_NOT_END = 17;
		/// <summary>
		/// Unlock conditions 0 to 6. NEWGAME_TUTORIAL_CLEAR is 0 and there is no NONE.
		/// </summary>
		public const int MENU_UNLOCK_COND_TYPE_NEWGAME_TUTORIAL_CLEAR = 0;
		public const int MENU_UNLOCK_COND_TYPE_ORDER_CLEAR = 1;
		public const int MENU_UNLOCK_COND_TYPE_INGAME_TUTORIAL_CLEAR = 2;
		public const int MENU_UNLOCK_COND_TYPE_FACILITY_UPGRADE = 3;
		public const int MENU_UNLOCK_COND_TYPE_FAME_OVER = 4;
		public const int MENU_UNLOCK_COND_TYPE_QUEST_CLEAR = 5;
		public const int MENU_UNLOCK_COND_TYPE_ROM_UPDATE = 6;
		/// <summary>
		/// SYSTEM is 0 and OTHER is 7. There is no NONE entry.
		/// </summary>
		public const int MENU_TYPE_SYSTEM = 0;
		public const int MENU_TYPE_MAINMENU = 1;
		public const int MENU_TYPE_QUEST = 2;
		public const int MENU_TYPE_MAP = 3;
		public const int MENU_TYPE_FACILITY = 4;
		public const int MENU_TYPE_PARTY = 5;
		public const int MENU_TYPE_BATTLE = 6;
		public const int MENU_TYPE_OTHER = 7;
		/// <summary>
		/// Main menu codes 0 to 6 have the same values as BADGE_ID_MENU_* (HOME 1 through OTHER 6),
		/// but only the badge group has a closing MAX.
		/// </summary>
		public const int MAIN_MENU_NONE = 0;
		public const int MAIN_MENU_HOME = 1;
		public const int MAIN_MENU_FACILITY = 2;
		public const int MAIN_MENU_COMP = 3;
		public const int MAIN_MENU_GACHA = 4;
		public const int MAIN_MENU_MAP = 5;
		public const int MAIN_MENU_OTHER = 6;
		/// <summary>
		/// Badge ids 1 to 6 with NONE at 0. MAX is 7.
		/// </summary>
		public const int BADGE_ID_NONE = 0;
		public const int BADGE_ID_MENU_HOME = 1;
		public const int BADGE_ID_MENU_FACILITY = 2;
		public const int BADGE_ID_MENU_COMP = 3;
		public const int BADGE_ID_MENU_GACHA = 4;
		public const int BADGE_ID_MENU_MAP = 5;
		public const int BADGE_ID_MENU_OTHER = 6;
		public const int BADGE_ID_MAX = 7;
		/// <summary>
		/// NONE 0, NEW 1, with MAX 2 closing the group.
		/// </summary>
		public const int BADGE_STATE_NONE = 0;
		public const int BADGE_STATE_NEW = 1;
		public const int BADGE_STATE_MAX = 2;
		/// <summary>
		/// 604800 equals 7 × 86400, the number of seconds in one week. The unit itself is not
		/// stated here.
		/// </summary>
		public const int ITEM_EXP_UP_TIME = 604800;
		public const int ITEM_EXP_UP_FATE = 1200;
		/// <summary>
		/// 3600 and 86400 are the number of seconds in one hour and in one day (24 × 3600). Like
		/// the value above, their unit is not stated here.
		/// </summary>
		public const int FRIEND_RECYCLE_TIME = 3600;
		public const int FRIEND_HELPER_LAST_TIME = 86400;
		/// <summary>
		/// Friend codes are eight long. The offer routes that follow run 0 to 8, with UNKNOWN at 0.
		/// </summary>
		public const int FRIEND_CODE_LENGTH = 8;
		public const int FRIEND_OFFER_ROUTE_UNKNOWN = 0;
		public const int FRIEND_OFFER_ROUTE_SEARCH = 1;
		public const int FRIEND_OFFER_ROUTE_ACTIVITY = 2;
		public const int FRIEND_OFFER_ROUTE_RECOMMEND = 3;
		public const int FRIEND_OFFER_ROUTE_DEVIL_REVIEW = 4;
		public const int FRIEND_OFFER_ROUTE_CHAT = 5;
		public const int FRIEND_OFFER_ROUTE_BATTLE_RESULT = 6;
		public const int FRIEND_OFFER_ROUTE_GATE_KEEPER_RANKING = 7;
		public const int FRIEND_OFFER_ROUTE_GUILD = 8;
		/// <summary>
		/// A single help type at 0.
		/// </summary>
		public const int HELP_TYPE_BATTLE_ENTRY = 0;
		/// <summary>
		/// Party numbers run 1 to 4 with NONE at 0, and MAX is 5. The PARTY_MAIN_* entries below
		/// count from 0 instead, so PARTY_NO_1 is 1 while PARTY_MAIN_1st is 0.
		/// </summary>
		public const int PARTY_NO_NONE = 0;
		public const int PARTY_NO_1 = 1;
		public const int PARTY_NO_2 = 2;
		public const int PARTY_NO_3 = 3;
		public const int PARTY_NO_4 = 4;
		public const int PARTY_NO_MAX = 5;
		/// <summary>
		/// Standalone party positions and sizes. DEFAULT_HELPER_POS has the same value as
		/// PARTY_NO_MAX (5), and PARTY_MAX has the same value as PARTY_MAIN_MAX (4).
		/// </summary>
		public const int PARTY_LEADER_DEF = 0;
		public const int DEFAULT_HELPER_POS = 5;
		public const int PARTY_MAX = 4;
		/// <summary>
		/// Main slots 0 to 3, closed by MAX 4.
		/// </summary>
		public const int PARTY_MAIN_1st = 0;
		public const int PARTY_MAIN_2nd = 1;
		public const int PARTY_MAIN_3rd = 2;
		public const int PARTY_MAIN_4th = 3;
		public const int PARTY_MAIN_MAX = 4;
		/// <summary>
		/// EMPTY is -1 and GUEST is 0. An unassigned state therefore reads as GUEST, not EMPTY, and
		/// -1 cannot be used as an array index.
		/// </summary>
		public const int PARTY_STATE_EMPTY = -1;
		public const int PARTY_STATE_GUEST = 0;
		/// <summary>
		/// STONE 0, ITEM 1, with MAX 2 closing the group.
		/// </summary>
		public const int CONSUME_TYPE_STONE = 0;
		public const int CONSUME_TYPE_ITEM = 1;
		public const int CONSUME_TYPE_MAX = 2;
		/// <summary>
		/// Asset kinds 1 to 8 with NONE at 0. CHARA_REINFORCE (2) and CHARA_LIMIT_BREAK (8) are not
		/// next to each other.
		/// </summary>
		public const int ASSET_TYPE_NONE = 0;
		public const int ASSET_TYPE_CHARA = 1;
		public const int ASSET_TYPE_CHARA_REINFORCE = 2;
		public const int ASSET_TYPE_ITEM = 3;
		public const int ASSET_TYPE_STONE = 4;
		public const int ASSET_TYPE_EVENT_POINT = 5;
		public const int ASSET_TYPE_GOLD = 6;
		public const int ASSET_TYPE_RING = 7;
		public const int ASSET_TYPE_CHARA_LIMIT_BREAK = 8;
		/// <summary>
		/// Per-action material and target limits. CARD_COMBINE_MATERIAL_MAX_NUM is 10, while
		/// COMBINE_MATERIAL_MAX further down is 5, so the two are not interchangeable.
		/// </summary>
		public const int CARD_COMBINE_MATERIAL_MAX_NUM = 10;
		public const int CARD_EVOLVE_MATERIAL_MAX_NUM = 5;
		public const int CARD_SELL_TARGET_MAX_NUM = 100;
		public const int CARD_LEARN_MATERIAL_MAX_NUM = 5;
		/// <summary>
		/// FAIL is 0, so an unassigned result reads as a failure. BIG_SUCCESS is 2.
		/// </summary>
		public const int CARD_COMBINE_RESULT_FAIL = 0;
		public const int CARD_COMBINE_RESULT_SUCCESS = 1;
		public const int CARD_COMBINE_RESULT_BIG_SUCCESS = 2;
		/// <summary>
		/// Standalone cost bases. Evolve (5000) is fifty times the reinforce base (100), and the
		/// weapon reinforce base is 1000.
		/// </summary>
		public const int COMBINE_EVOLVE_COST_BASE = 5000;
		public const int COMBINE_REINFORCE_COST_BASE = 100;
		public const int COMBINE_WEAPON_REINFORCE_COST_BASE = 1000;
		/// <summary>
		/// MONTHLY is 0 and there is no NONE. The kinds run to NO_LOGIN_AFTER_DATE (9).
		/// </summary>
		public const int LOGIN_BONUS_TYPE_MONTHLY = 0;
		public const int LOGIN_BONUS_TYPE_REPEAT = 1;
		public const int LOGIN_BONUS_TYPE_ONETIME = 2;
		public const int LOGIN_BONUS_TYPE_SWITCHING = 3;
		public const int LOGIN_BONUS_TYPE_COMEBACK = 4;
		public const int LOGIN_BONUS_TYPE_STARTUP = 5;
		public const int LOGIN_BONUS_TYPE_EVOLVE_BONUS = 6;
		public const int LOGIN_BONUS_TYPE_PACK_BONUS = 7;
		public const int LOGIN_BONUS_TYPE_ROOKIE = 8;
		public const int LOGIN_BONUS_TYPE_NO_LOGIN_AFTER_DATE = 9;
		/// <summary>
		/// The present box holds up to 200 entries and the log up to 99. The tabs below are NORMAL
		/// 0 and SOCIAL 1.
		/// </summary>
		public const int PRESENT_BOX_MAX_SIZE = 200;
		public const int PRESENT_LOG_MAX_SIZE = 99;
		public const int PRESENT_BOX_TAB_NORMAL = 0;
		public const int PRESENT_BOX_TAB_SOCIAL = 1;
		/// <summary>
		/// Campaign kinds 1 to 4, with NONE at 0.
		/// </summary>
		public const int CAMPAIGN_TYPE_NONE = 0;
		public const int CAMPAIGN_TYPE_TUTORIAL_PRIZE = 1;
		public const int CAMPAIGN_TYPE_BATTLE_DROP_UP = 2;
		public const int CAMPAIGN_TYPE_BATTLE_EXP_UP = 3;
		public const int CAMPAIGN_TYPE_COMBINE_BIGSUCCESS_UP = 4;
		/// <summary>
		/// Book types start at 1 and have no 0 entry, so an unassigned book type matches none of
		/// them.
		/// </summary>
		public const int BOOK_TYPE_MAIN = 1;
		public const int BOOK_TYPE_CHRONICLE = 2;
		public const int BOOK_TYPE_EVENT = 3;
		public const int BOOK_TYPE_COLLABO = 4;
		public const int BOOK_TYPE_FREE = 5;
		/// <summary>
		/// MATCHED 0, NOT_MATCHED 1, PARTY_ALL 2.
		/// </summary>
		public const int ADD_BONUS_TARGET_MATCHED = 0;
		public const int ADD_BONUS_TARGET_NOT_MATCHED = 1;
		public const int ADD_BONUS_TARGET_PARTY_ALL = 2;
		/// <summary>
		/// RARITY is 0 and there is no NONE. The other condition kinds are WTYPE 1, CID 2 and JOB
		/// 3.
		/// </summary>
		public const int CONDITIONS_TYPE_RARITY = 0;
		public const int CONDITIONS_TYPE_WTYPE = 1;
		public const int CONDITIONS_TYPE_CID = 2;
		public const int CONDITIONS_TYPE_JOB = 3;
		/// <summary>
		/// NONE 0, NORMAL 1, GREAT 2, rising in that order.
		/// </summary>
		public const int FEVER_TYPE_NONE = 0;
		public const int FEVER_TYPE_NORMAL = 1;
		public const int FEVER_TYPE_GREAT = 2;
		/// <summary>
		/// ORDER is 0 and there is no NONE. The types run to REWARD_EVENT_DAILY (7), closed by MAX
		/// 8.
		/// </summary>
		public const int MISSION_TYPE_ORDER = 0;
		public const int MISSION_TYPE_DAILY = 1;
		public const int MISSION_TYPE_NORMAL = 2;
		public const int MISSION_TYPE_SUMMONER = 3;
		public const int MISSION_TYPE_CHALLENGE_TASK = 4;
		public const int MISSION_TYPE_EVENT = 5;
		public const int MISSION_TYPE_REWARD_EVENT_ONLY = 6;
		public const int MISSION_TYPE_REWARD_EVENT_DAILY = 7;
		public const int MISSION_TYPE_MAX = 8;
		/// <summary>
		/// Mission categories 0 to 15 with no gaps and no MAX entry.
		/// </summary>
		public const int MISSION_CATEGORY_NONE = 0;
		public const int MISSION_CATEGORY_USER_PARAM = 1;
		public const int MISSION_CATEGORY_FAME = 2;
		public const int MISSION_CATEGORY_SUMMONER = 3;
		public const int MISSION_CATEGORY_QUEST = 4;
		public const int MISSION_CATEGORY_GATE_DUNGEON = 5;
		public const int MISSION_CATEGORY_ARENA = 6;
		public const int MISSION_CATEGORY_FACILITY = 7;
		public const int MISSION_CATEGORY_BUILDUP = 8;
		public const int MISSION_CATEGORY_FUSION = 9;
		public const int MISSION_CATEGORY_FRIEND = 10;
		public const int MISSION_CATEGORY_GACHA = 11;
		public const int MISSION_CATEGORY_PARTY = 12;
		public const int MISSION_CATEGORY_STORY = 13;
		public const int MISSION_CATEGORY_SP_DUNGEON = 14;
		public const int MISSION_CATEGORY_PARK = 15;
		/// <summary>
		/// PROGRESS 0, ACHIEVED 1, RECEIVED 2. EVENT_POINT_REWARD_STATE uses the same three
		/// numbers, and SUMMONER_AWAKEN_STATUS adds LOCKED at 3.
		/// </summary>
		public const int MISSION_STATE_PROGRESS = 0;
		public const int MISSION_STATE_ACHIEVED = 1;
		public const int MISSION_STATE_RECEIVED = 2;
		/// <summary>
		/// Condition kinds run 0 to 128 with no gaps, each one greater than the line before. MAX is
		/// 129, so a table with one entry per kind needs 129 slots. Names are spelled as they
		/// stand; for example ENAHNCE_EXEC is 5.
		/// </summary>
		public const int MISSION_COND_TYPE_MOVE_SCENE = 0;
		public const int MISSION_COND_TYPE_QUEST_CLEAR = 1;
		public const int MISSION_COND_TYPE_GACHA_ANY = 2;
		public const int MISSION_COND_TYPE_PARTY_EDIT_MEMBER = 3;
		public const int MISSION_COND_TYPE_FUSION_DOUBLE_EXEC = 4;
		public const int MISSION_COND_TYPE_ENAHNCE_EXEC = 5;
		public const int MISSION_COND_TYPE_EVOLVE_EXEC = 6;
		public const int MISSION_COND_TYPE_AWAKEN_EXEC = 7;
		public const int MISSION_COND_TYPE_SKILL_LEARN_EXEC = 8;
		public const int MISSION_COND_TYPE_MAGATAMA_GET_ANY = 9;
		public const int MISSION_COND_TYPE_MAGATAMA_SET_ANY = 10;
		public const int MISSION_COND_TYPE_FACILITY_LEVELUP_ANY = 11;
		public const int MISSION_COND_TYPE_GATE_DUNGEON_FLOOR_CLEAR_ANY = 12;
		public const int MISSION_COND_TYPE_HELPER_SET = 13;
		public const int MISSION_COND_TYPE_DAY_OF_WEEK_DUNGEON_CLEAR = 14;
		public const int MISSION_COND_TYPE_FACILITY_HARVEST_EXEC_ANY = 15;
		public const int MISSION_COND_TYPE_INGAME_TUTORIAL_CLEAR = 16;
		public const int MISSION_COND_TYPE_CHALLENGE_TASK_ACTIVE_ALL_CLEAR = 17;
		public const int MISSION_COND_TYPE_PARTY_EDIT_EXEC = 18;
		public const int MISSION_COND_TYPE_PVP_PLAY = 19;
		public const int MISSION_COND_TYPE_TOWER_PLAY = 20;
		public const int MISSION_COND_TYPE_MAIN_STORY_CLEAR = 21;
		public const int MISSION_COND_TYPE_TOTAL_STORY_QUEST_CLEAR_ANY = 22;
		public const int MISSION_COND_TYPE_TOTAL_GACHA_ANY = 23;
		public const int MISSION_COND_TYPE_TOTAL_ITEM_COUNT = 24;
		public const int MISSION_COND_TYPE_TOTAL_FUSION_2_COUNT = 25;
		public const int MISSION_COND_TYPE_TOTAL_FUSION_MULTI_COUNT = 26;
		public const int MISSION_COND_TYPE_TOTAL_ENHANCE_COUNT = 27;
		public const int MISSION_COND_TYPE_TOTAL_EVOLVE_COUNT = 28;
		public const int MISSION_COND_TYPE_TOTAL_AWAKEN_COUNT = 29;
		public const int MISSION_COND_TYPE_TOTAL_LEARN_COUNT = 30;
		public const int MISSION_COND_TYPE_TALK_EXEC = 31;
		public const int MISSION_COND_TYPE_TOTAL_TALK_COUNT = 32;
		public const int MISSION_COND_TYPE_GACHA_PREMIUM = 33;
		public const int MISSION_COND_TYPE_GACHA_FREE = 34;
		public const int MISSION_COND_TYPE_EXCHANGE_EXEC = 35;
		public const int MISSION_COND_TYPE_TOTAL_GACHA_PREMIUM = 36;
		public const int MISSION_COND_TYPE_TOTAL_GACHA_FREE = 37;
		public const int MISSION_COND_TYPE_TOTAL_EXCHANGE_EXEC = 38;
		public const int MISSION_COND_TYPE_TOWER_AREA_CLEAR = 39;
		public const int MISSION_COND_TYPE_TOTAL_TOWER_QUEST_CLEAR = 40;
		public const int MISSION_COND_TYPE_TOTAL_PVP_WIN = 41;
		public const int MISSION_COND_TYPE_PVP_RIVAL_WIN = 42;
		public const int MISSION_COND_TYPE_TOTAL_MAGATAMA_GET = 43;
		public const int MISSION_COND_TYPE_TOTAL_MAGATAMA_ENHANCE = 44;
		public const int MISSION_COND_TYPE_TOTAL_JACKPOT = 45;
		public const int MISSION_COND_TYPE_TOTAL_SOCIAL_BATTLE_WIN = 46;
		public const int MISSION_COND_TYPE_TOTAL_SOCIAL_TRAP_WIN = 47;
		public const int MISSION_COND_TYPE_TOTAL_FACILITY_LEVEL = 48;
		public const int MISSION_COND_TYPE_TODAY_DAILY_MISSION_ALL_CLEAR = 49;
		public const int MISSION_COND_TYPE_TOTAL_ASSIST = 50;
		public const int MISSION_COND_TYPE_TOTAL_SUMMONER_WIN_QUEST = 51;
		public const int MISSION_COND_TYPE_TOTAL_SUMMONER_WIN_GATE = 52;
		public const int MISSION_COND_TYPE_TOTAL_SUMMONER_WIN_PVP = 53;
		public const int MISSION_COND_TYPE_TOTAL_MAGATAMA_QUEST_WIN = 54;
		public const int MISSION_COND_TYPE_TOTAL_AWAKEN_QUEST_WIN = 55;
		public const int MISSION_COND_TYPE_TOTAL_SECRET_QUEST = 56;
		public const int MISSION_COND_TYPE_TOTAL_HARD_QUEST_WIN = 57;
		public const int MISSION_COND_TYPE_TOTAL_INFERNO_QUEST_WIN = 58;
		public const int MISSION_COND_TYPE_TOTAL_DEVIL_GET = 59;
		public const int MISSION_COND_TYPE_TOTAL_DEVIL_REVIEW = 60;
		public const int MISSION_COND_TYPE_TOTAL_HARVEST_MACCA = 61;
		public const int MISSION_COND_TYPE_TOTAL_HARVEST_MAG = 62;
		public const int MISSION_COND_TYPE_TOTAL_HARVEST_CP = 63;
		public const int MISSION_COND_TYPE_TOTAL_HARVEST_COUNT = 64;
		public const int MISSION_COND_TYPE_TOTAL_DAILY_MISSION_ALL_CLEAR = 65;
		public const int MISSION_COND_TYPE_TOTAL_MISSION_CLEAR = 66;
		public const int MISSION_COND_TYPE_CHAT_TALK = 67;
		public const int MISSION_COND_TYPE_DEVIL_SALE_EXEC = 68;
		public const int MISSION_COND_TYPE_GET_WELCOME_BONUS = 69;
		public const int MISSION_COND_TYPE_USE_SUPPORTER_FRIEND = 70;
		public const int MISSION_COND_TYPE_USE_BATTLE_ITEM = 71;
		public const int MISSION_COND_TYPE_TOTAL_FRIEND_NUM = 72;
		public const int MISSION_COND_TYPE_TOTAL_EDIT_PROFILE = 73;
		public const int MISSION_COND_TYPE_TOTAL_MAGATAMA_TRUE_ENHANCE = 74;
		public const int MISSION_COND_TYPE_TOTAL_BLEND_ANY = 75;
		public const int MISSION_COND_TYPE_TOTAL_DISPATCH_MISSION_CLEAR = 76;
		public const int MISSION_COND_TYPE_TOTAL_GATE_DUNGEON_FLOOR_ARRIVAL = 77;
		public const int MISSION_COND_TYPE_MAGATAMA_TRUE_ENHANCE = 78;
		public const int MISSION_COND_TYPE_MAGATAMA_QUEST_WIN = 79;
		public const int MISSION_COND_TYPE_ASSIST = 80;
		public const int MISSION_COND_TYPE_MAGATAMA_ENHANCE = 81;
		public const int MISSION_COND_TYPE_TOWER_QUEST_CLEAR = 82;
		public const int MISSION_COND_TYPE_FUSION_MULTI_COUNT = 83;
		public const int MISSION_COND_TYPE_QUEST_CLEAR_COUNT = 84;
		public const int MISSION_COND_TYPE_ITEM_GET = 85;
		public const int MISSION_COND_TYPE_SKILL_LEARN_EXEC_BY_ID = 86;
		public const int MISSION_COND_TYPE_MAGATAMA_SET = 87;
		public const int MISSION_COND_TYPE_MAGATAMA_SET_EFFECT = 88;
		public const int MISSION_COND_TYPE_FUSION_EXEC_BY_RARITY = 89;
		public const int MISSION_COND_TYPE_FUSION_EXEC_BY_DEVIL = 90;
		public const int MISSION_COND_TYPE_STAMINA_USE_COUNT = 91;
		public const int MISSION_COND_TYPE_ITEM_USE_COUNT = 92;
		public const int MISSION_COND_TYPE_SKILL_LEVELUP = 93;
		public const int MISSION_COND_TYPE_TOTAL_DEVIL_LEVELUP = 94;
		public const int MISSION_COND_TYPE_CHALLENGE_TASK_ACTIVE_ALL_CLEAR_FOR_ORDER = 95;
		public const int MISSION_COND_TYPE_EVENT_MISSION_ACTIVE_ALL_CLEAR = 96;
		public const int MISSION_COND_TYPE_EVENT_MISSION_COND_ACTIVE_ALL_CLEAR = 97;
		public const int MISSION_COND_TYPE_MISSION_GROUP_ALL_CLEAR = 98;
		public const int MISSION_COND_TYPE_QUEST_CATEGORY_CLEAR_COUNT = 99;
		public const int MISSION_COND_TYPE_HARD_QUEST_WIN = 100;
		public const int MISSION_COND_TYPE_INFERNO_QUEST_WIN = 101;
		public const int MISSION_COND_TYPE_TOTAL_PLAYER_LEVEL = 102;
		public const int MISSION_COND_TYPE_GATE_DUNGEON_PLAY_COUNT = 103;
		public const int MISSION_COND_TYPE_PVP_WIN_COUNT = 104;
		public const int MISSION_COND_TYPE_MAGATAMA_LEVEL_ANY = 105;
		public const int MISSION_COND_TYPE_MAGATAMA_SET_EFFECT_MULTI = 106;
		public const int MISSION_COND_TYPE_EVOLVE_EXEC_RARITY = 107;
		public const int MISSION_COND_TYPE_FUSION_EXEC_AT_ARCHETYPE_RARITY = 108;
		public const int MISSION_COND_TYPE_TODAY_DAILY_MISSION_ALL_CLEAR_FOR_REWARD_EVENT = 109;
		public const int MISSION_COND_TYPE_TODAY_DAILY_MISSION_ALL_CLEAR_FOR_REWARD_EVENT_COUNT = 110;
		public const int MISSION_COND_TYPE_LOGIN = 111;
		public const int MISSION_COND_TYPE_TOTAL_GATE_DUNGEON_FLOOR_CLEAR = 112;
		public const int MISSION_COND_TYPE_TOTAL_ECLIPSE_QUEST_WIN = 113;
		public const int MISSION_COND_TYPE_ENEMY_DEFEAT_COUNT = 114;
		public const int MISSION_COND_TYPE_SUMMONER_QUEST_WIN_COUNT = 115;
		public const int MISSION_COND_TYPE_SUMMONER_TALK_SUCCESS_COUNT = 116;
		public const int MISSION_COND_TYPE_SUMMONER_ENEMY_DEFEAT_COUNT = 117;
		public const int MISSION_COND_TYPE_SUMMONER_PVP_WIN_COUNT = 118;
		public const int MISSION_COND_TYPE_SUMMONER_GATE_KEEPER_BATTLE_COUNT = 119;
		public const int MISSION_COND_TYPE_SUMMONER_GATE_DUNGEON_BATTLE_WIN_COUNT = 120;
		public const int MISSION_COND_TYPE_SUMMONER_ITEM_GET_BY_BATTLE = 121;
		public const int MISSION_COND_TYPE_LEARN_POINT_GET_EXEC_COUNT = 122;
		public const int MISSION_COND_TYPE_DEVIL_LEVEL_MAX_RARITY_LOWER = 123;
		public const int MISSION_COND_TYPE_TOTAL_SUMMONER_AWAKEN_ANY = 124;
		public const int MISSION_COND_TYPE_TOTAL_DEVIL_LEVEL_MAX_RARITY_LOWER = 125;
		public const int MISSION_COND_TYPE_QUEST_AREA_PLAY_COUNT = 126;
		public const int MISSION_COND_TYPE_SOCIAL_REACTION_COUNT = 127;
		public const int MISSION_COND_TYPE_TRANSFER = 128;
		/// <summary>
		/// One past TRANSFER (128). It counts the condition kinds.
		/// </summary>
		public const int MISSION_COND_TYPE_MAX = 129;
		/// <summary>
		/// Unlock conditions 1 to 5 with NONE at 0.
		/// </summary>
		public const int MISSION_UNLOCK_COND_NONE = 0;
		public const int MISSION_UNLOCK_COND_MISSION_CLEAR = 1;
		public const int MISSION_UNLOCK_COND_FIRST_FRIEND_GET = 2;
		public const int MISSION_UNLOCK_COND_TUTORIAL_FINISH = 3;
		public const int MISSION_UNLOCK_COND_QUEST_CLEAR = 4;
		public const int MISSION_UNLOCK_COND_CUSTOM_MAGATAMA_ORDER = 5;
		public const int PRESENT_CLOSED_TIME = 7;
		/// <summary>
		/// Event types run 0 to 22. NOTIFICATION_TYPE has matching names one lower from
		/// ALL_AWAKEN_QUEST_OPEN (7, against 6) through MAG_UP (16, against 15).
		/// ALL_QUEST_STAMINA_OFF (17) has no notification, so TALK_OPEN_UP (18) maps to
		/// notification 16, two lower.
		/// </summary>
		public const int EVENT_TYPE_NONE = 0;
		public const int EVENT_TYPE_COMBINE_COUP_RATEUP = 1;
		public const int EVENT_TYPE_CP_SHOP = 2;
		public const int EVENT_TYPE_QUEST = 3;
		public const int EVENT_TYPE_STAMINA_RECOVER_RATEUP = 4;
		public const int EVENT_TYPE_LIMITED_SECRET_QUEST_OPEN = 5;
		public const int EVENT_TYPE_HERO_MISSION_OPEN = 6;
		public const int EVENT_TYPE_ALL_AWAKEN_QUEST_OPEN = 7;
		public const int EVENT_TYPE_AWAKEN_MATERIAL_DROP_UP = 8;
		public const int EVENT_TYPE_SECRET_QUEST_OPEN = 9;
		public const int EVENT_TYPE_MAGATAMA_RELEASE = 10;
		public const int EVENT_TYPE_MAGATAMA_DISCOUNT = 11;
		public const int EVENT_TYPE_PVP_COIN_UP = 12;
		public const int EVENT_TYPE_GD_STAMINA_UP = 13;
		public const int EVENT_TYPE_EXP_UP = 14;
		public const int EVENT_TYPE_GOLD_UP = 15;
		public const int EVENT_TYPE_MAG_UP = 16;
		public const int EVENT_TYPE_ALL_QUEST_STAMINA_OFF = 17;
		public const int EVENT_TYPE_TALK_OPEN_UP = 18;
		public const int EVENT_TYPE_PVP_RANKING = 19;
		public const int EVENT_TYPE_TOWER = 20;
		public const int EVENT_TYPE_REWARD_EVENT = 21;
		public const int EVENT_TYPE_TGS_2018_AR = 22;
		/// <summary>
		/// The same three-state numbering as MISSION_STATE.
		/// </summary>
		public const int EVENT_POINT_REWARD_STATE_PROGRESS = 0;
		public const int EVENT_POINT_REWARD_STATE_ACHIEVED = 1;
		public const int EVENT_POINT_REWARD_STATE_RECEIVED = 2;
		/// <summary>
		/// BOSS is 0, CHARACTER 1, TREASURE 2. There is no NONE.
		/// </summary>
		public const int MAP_PLACE_POPUP_ICON_TYPE_BOSS = 0;
		public const int MAP_PLACE_POPUP_ICON_TYPE_CHARACTER = 1;
		public const int MAP_PLACE_POPUP_ICON_TYPE_TREASURE = 2;
		/// <summary>
		/// Card drops use 1 to 6 and item drops 11 to 16, each item code being the card code plus
		/// 10; CARD_SR 4 pairs with ITEM_SR 14. The values 7 to 10 are unused. UNKNOWN is 99.
		/// </summary>
		public const int DROP_TYPE_NONE = 0;
		public const int DROP_TYPE_CARD_N = 1;
		public const int DROP_TYPE_CARD_HN = 2;
		public const int DROP_TYPE_CARD_R = 3;
		public const int DROP_TYPE_CARD_SR = 4;
		public const int DROP_TYPE_CARD_SSR = 5;
		public const int DROP_TYPE_CARD_UR = 6;
		public const int DROP_TYPE_ITEM_N = 11;
		public const int DROP_TYPE_ITEM_HN = 12;
		public const int DROP_TYPE_ITEM_R = 13;
		public const int DROP_TYPE_ITEM_SR = 14;
		public const int DROP_TYPE_ITEM_SSR = 15;
		public const int DROP_TYPE_ITEM_UR = 16;
		public const int DROP_TYPE_UNKNOWN = 99;
		/// <summary>
		/// AP is 0 and ITEM is 1. The recovery kinds below are STEP 0 and FULL 1.
		/// </summary>
		public const int STAMINA_TYPE_AP = 0;
		public const int STAMINA_TYPE_ITEM = 1;
		public const int STAMINA_RECOVER_TYPE_STEP = 0;
		public const int STAMINA_RECOVER_TYPE_FULL = 1;
		/// <summary>
		/// CHAPTER_CLEAR 0, NEXT_MAP 1, QUEST_ALL_END 2.
		/// </summary>
		public const int RESULT_EVENT_CHAPTER_CLEAR = 0;
		public const int RESULT_EVENT_NEXT_MAP = 1;
		public const int RESULT_EVENT_QUEST_ALL_END = 2;
		/// <summary>
		/// Status codes 1 to 11 with NONE at 0, and MAX is 12. HP through LUCK (1 to 7) have the
		/// same numbers as SUMMONER_SKILL_TYPE HP_UP through LUCK_UP. The attack and defence
		/// entries run PHY_ATK, MAG_ATK, PHY_DEF, MAG_DEF here, which is not the order used in
		/// MAGATAMA_EFFECT.
		/// </summary>
		public const int STATUS_NONE = 0;
		public const int STATUS_HP = 1;
		public const int STATUS_MP = 2;
		public const int STATUS_STRENGTH = 3;
		public const int STATUS_MAGIC = 4;
		public const int STATUS_VITALITY = 5;
		public const int STATUS_AGILITY = 6;
		public const int STATUS_LUCK = 7;
		public const int STATUS_PHY_ATK = 8;
		public const int STATUS_MAG_ATK = 9;
		public const int STATUS_PHY_DEF = 10;
		public const int STATUS_MAG_DEF = 11;
		public const int STATUS_MAX = 12;
		/// <summary>
		/// Bad status codes 1 to 6 with NONE at 0, closed by MAX 7. The order is POISON, BIND,
		/// CHARM, CLOSE, CURSE, INFIRMITY.
		/// </summary>
		public const int BAD_STATUS_NONE = 0;
		public const int BAD_STATUS_POISON = 1;
		public const int BAD_STATUS_BIND = 2;
		public const int BAD_STATUS_CHARM = 3;
		public const int BAD_STATUS_CLOSE = 4;
		public const int BAD_STATUS_CURSE = 5;
		public const int BAD_STATUS_INFIRMITY = 6;
		public const int BAD_STATUS_MAX = 7;
		/// <summary>
		/// Good status codes 1 to 9 with NONE at 0, closed by MAX 10. COND_DAMAGE_TYPE lists the
		/// same nine in the same order at 13 to 21, the good status value plus 12. COND_ATTACK_TYPE
		/// lists them at 11 to 19, plus 10. BARRIER 7 thus appears as 19 and 17.
		/// </summary>
		public const int GOOD_STATUS_NONE = 0;
		public const int GOOD_STATUS_REPEL_PHYSICAL = 1;
		public const int GOOD_STATUS_REPEL_MAGIC = 2;
		public const int GOOD_STATUS_AVOID_DEATH = 3;
		public const int GOOD_STATUS_CHARGE_PHYSICAL = 4;
		public const int GOOD_STATUS_CHARGE_MAGIC = 5;
		public const int GOOD_STATUS_FORCE_CRITICAL = 6;
		public const int GOOD_STATUS_BARRIER = 7;
		public const int GOOD_STATUS_REDIA = 8;
		public const int GOOD_STATUS_REPEL_MAGIC_ALMIGHTY = 9;
		public const int GOOD_STATUS_MAX = 10;
		/// <summary>
		/// Ranks rise from C 0 to S 3, closed by MAX 4. Larger values mean higher letters in the
		/// order C, B, A, S.
		/// </summary>
		public const int SKILL_RANK_C = 0;
		public const int SKILL_RANK_B = 1;
		public const int SKILL_RANK_A = 2;
		public const int SKILL_RANK_S = 3;
		public const int SKILL_RANK_MAX = 4;
		/// <summary>
		/// Skill effect kinds 1 to 7, with NONE at 0.
		/// </summary>
		public const int SKILL_TYPE_NONE = 0;
		public const int SKILL_TYPE_DAMAGE = 1;
		public const int SKILL_TYPE_HEAL = 2;
		public const int SKILL_TYPE_BUFF = 3;
		public const int SKILL_TYPE_DEBUFF = 4;
		public const int SKILL_TYPE_GOOD_STATUS = 5;
		public const int SKILL_TYPE_BAD_STATUS = 6;
		public const int SKILL_TYPE_OTHER = 7;
		/// <summary>
		/// PHYSICAL 1 and MAGIC 2. ATTRIBUTE_PHYSICAL is also 1, but ATTRIBUTE 2 is FIRE, so the
		/// categories and attributes only coincide at 1.
		/// </summary>
		public const int SKILL_CATEGORY_NONE = 0;
		public const int SKILL_CATEGORY_PHYSICAL = 1;
		public const int SKILL_CATEGORY_MAGIC = 2;
		/// <summary>
		/// The enemy and party forms of SINGLE, ALL and RANDOM are 0 to 2 and 3 to 5, each party
		/// value being the enemy value plus 3. ENEMY_SOMEONE (8) and PARTY_SOMEONE (9) differ by
		/// only 1, so the plus-3 rule stops at RANDOM. MAX is 10.
		/// </summary>
		public const int TARGET_TYPE_ENEMY_SINGLE = 0;
		public const int TARGET_TYPE_ENEMY_ALL = 1;
		public const int TARGET_TYPE_ENEMY_RANDOM = 2;
		public const int TARGET_TYPE_PARTY_SINGLE = 3;
		public const int TARGET_TYPE_PARTY_ALL = 4;
		public const int TARGET_TYPE_PARTY_RANDOM = 5;
		public const int TARGET_TYPE_OWN = 6;
		public const int TARGET_TYPE_ATTACK_TARGET = 7;
		public const int TARGET_TYPE_ENEMY_SOMEONE = 8;
		public const int TARGET_TYPE_PARTY_SOMEONE = 9;
		public const int TARGET_TYPE_MAX = 10;
		/// <summary>
		/// The percentage costs are the flat costs plus 2: MP 1 pairs with MP_PERCENT 3, and HP 2
		/// with HP_PERCENT 4.
		/// </summary>
		public const int SKILL_COST_TYPE_NONE = 0;
		public const int SKILL_COST_TYPE_MP = 1;
		public const int SKILL_COST_TYPE_HP = 2;
		public const int SKILL_COST_TYPE_MP_PERCENT = 3;
		public const int SKILL_COST_TYPE_HP_PERCENT = 4;
		/// <summary>
		/// Level effects 1 to 7 with NONE at 0, closed by MAX 8.
		/// </summary>
		public const int SKILL_LEVEL_AFFECT_NONE = 0;
		public const int SKILL_LEVEL_AFFECT_DAMAGE_UP = 1;
		public const int SKILL_LEVEL_AFFECT_MP_RETURN = 2;
		public const int SKILL_LEVEL_AFFECT_BAD_STATUS_ADD_RATE = 3;
		public const int SKILL_LEVEL_AFFECT_HEAL_UP = 4;
		public const int SKILL_LEVEL_AFFECT_HIT_RATE_UP = 5;
		public const int SKILL_LEVEL_AFFECT_MP_REDUCE = 6;
		public const int SKILL_LEVEL_AFFECT_OTHER_SKILL = 7;
		public const int SKILL_LEVEL_AFFECT_MAX = 8;
		/// <summary>
		/// The ENEMY_REPEL_PHYSICAL through ENEMY_REPEL_MAGIC_ALMIGHTY entries follow GOOD_STATUS
		/// order at value plus 10. The bad status entries do not follow BAD_STATUS order: POISON,
		/// CHARM, BIND, CLOSE take 4 to 7, HP_30_LESS takes 8, then CURSE 9 and INFIRMITY 10. No
		/// single offset relates them to BAD_STATUS.
		/// </summary>
		public const int COND_ATTACK_TYPE_NONE = 0;
		public const int COND_ATTACK_TYPE_HIT = 1;
		public const int COND_ATTACK_TYPE_CRITICAL = 2;
		public const int COND_ATTACK_TYPE_WEAK_POINT = 3;
		public const int COND_ATTACK_TYPE_ENEMY_POISON = 4;
		public const int COND_ATTACK_TYPE_ENEMY_CHARM = 5;
		public const int COND_ATTACK_TYPE_ENEMY_BIND = 6;
		public const int COND_ATTACK_TYPE_ENEMY_CLOSE = 7;
		public const int COND_ATTACK_TYPE_HP_30_LESS = 8;
		public const int COND_ATTACK_TYPE_ENEMY_CURSE = 9;
		public const int COND_ATTACK_TYPE_ENEMY_INFIRMITY = 10;
		public const int COND_ATTACK_TYPE_ENEMY_REPEL_PHYSICAL = 11;
		public const int COND_ATTACK_TYPE_ENEMY_REPEL_MAGIC = 12;
		public const int COND_ATTACK_TYPE_ENEMY_AVOID_DEATH = 13;
		public const int COND_ATTACK_TYPE_ENEMY_CHARGE_PHYSICAL = 14;
		public const int COND_ATTACK_TYPE_ENEMY_CHARGE_MAGIC = 15;
		public const int COND_ATTACK_TYPE_ENEMY_FORCE_CRITICAL = 16;
		public const int COND_ATTACK_TYPE_ENEMY_BARRIER = 17;
		public const int COND_ATTACK_TYPE_ENEMY_REDIA = 18;
		public const int COND_ATTACK_TYPE_ENEMY_REPEL_MAGIC_ALMIGHTY = 19;
		/// <summary>
		/// The ENEMY_POISON through ENEMY_INFIRMITY entries, at 7 to 12, are the BAD_STATUS value
		/// plus 6 in the same order; BAD_STATUS_CHARM 3 pairs with ENEMY_CHARM 9. The good status
		/// entries at 13 to 21 are the GOOD_STATUS value plus 12.
		/// </summary>
		public const int COND_DAMAGE_TYPE_NONE = 0;
		public const int COND_DAMAGE_TYPE_DAMAGE = 1;
		public const int COND_DAMAGE_TYPE_NORMAL_ATTACK = 2;
		public const int COND_DAMAGE_TYPE_MAGIC_ATTACK = 3;
		public const int COND_DAMAGE_TYPE_CRITICAL = 4;
		public const int COND_DAMAGE_TYPE_WEAK_POINT = 5;
		public const int COND_DAMAGE_TYPE_AVOID = 6;
		public const int COND_DAMAGE_TYPE_ENEMY_POISON = 7;
		public const int COND_DAMAGE_TYPE_ENEMY_BIND = 8;
		public const int COND_DAMAGE_TYPE_ENEMY_CHARM = 9;
		public const int COND_DAMAGE_TYPE_ENEMY_CLOSE = 10;
		public const int COND_DAMAGE_TYPE_ENEMY_CURSE = 11;
		public const int COND_DAMAGE_TYPE_ENEMY_INFIRMITY = 12;
		public const int COND_DAMAGE_TYPE_ENEMY_REPEL_PHYSICAL = 13;
		public const int COND_DAMAGE_TYPE_ENEMY_REPEL_MAGIC = 14;
		public const int COND_DAMAGE_TYPE_ENEMY_AVOID_DEATH = 15;
		public const int COND_DAMAGE_TYPE_ENEMY_CHARGE_PHYSICAL = 16;
		public const int COND_DAMAGE_TYPE_ENEMY_CHARGE_MAGIC = 17;
		public const int COND_DAMAGE_TYPE_ENEMY_FORCE_CRITICAL = 18;
		public const int COND_DAMAGE_TYPE_ENEMY_BARRIER = 19;
		public const int COND_DAMAGE_TYPE_ENEMY_REDIA = 20;
		public const int COND_DAMAGE_TYPE_ENEMY_REPEL_MAGIC_ALMIGHTY = 21;
		/// <summary>
		/// Trigger timings 1 to 9 with NONE at 0, closed by MAX 10. TURN1_FIRST and TURN1_SECOND
		/// follow TURN1.
		/// </summary>
		public const int COND_TIMING_TYPE_NONE = 0;
		public const int COND_TIMING_TYPE_TURN1 = 1;
		public const int COND_TIMING_TYPE_TURN1_FIRST = 2;
		public const int COND_TIMING_TYPE_TURN1_SECOND = 3;
		public const int COND_TIMING_TYPE_BATTLE_START = 4;
		public const int COND_TIMING_TYPE_BOSS_TURN1 = 5;
		public const int COND_TIMING_TYPE_WAVE = 6;
		public const int COND_TIMING_TYPE_MY_TURN = 7;
		public const int COND_TIMING_TYPE_SUPPORT_SKILL = 8;
		public const int COND_TIMING_TYPE_SPECIFIC_CONDITION = 9;
		public const int COND_TIMING_TYPE_MAX = 10;
		/// <summary>
		/// Targets PARTY 1, ENEMY 2 and SELF 3, with NONE at 0 and MAX 4.
		/// </summary>
		public const int COND_TIMING_TARGET_NONE = 0;
		public const int COND_TIMING_TARGET_PARTY = 1;
		public const int COND_TIMING_TARGET_ENEMY = 2;
		public const int COND_TIMING_TARGET_SELF = 3;
		public const int COND_TIMING_TARGET_MAX = 4;
		/// <summary>
		/// Trigger conditions 1 to 31 with NONE at 0, closed by MAX 32. Their numbers are
		/// independent of BAD_STATUS: POISON is 8 here and 1 there. Some names also differ, such as
		/// TIGHT_BINDING here against BIND there.
		/// </summary>
		public const int COND_TIMING_CONDITIONS_NONE = 0;
		public const int COND_TIMING_CONDITIONS_GOOD_STATUS = 1;
		public const int COND_TIMING_CONDITIONS_REBELLION = 2;
		public const int COND_TIMING_CONDITIONS_CHARGE = 3;
		public const int COND_TIMING_CONDITIONS_CONCENTRATE = 4;
		public const int COND_TIMING_CONDITIONS_BARRIER = 5;
		public const int COND_TIMING_CONDITIONS_REDIA = 6;
		public const int COND_TIMING_CONDITIONS_BAD_STATUS = 7;
		public const int COND_TIMING_CONDITIONS_POISON = 8;
		public const int COND_TIMING_CONDITIONS_TIGHT_BINDING = 9;
		public const int COND_TIMING_CONDITIONS_CHARM = 10;
		public const int COND_TIMING_CONDITIONS_ENAMEL = 11;
		public const int COND_TIMING_CONDITIONS_MAGIC_SEALING = 12;
		public const int COND_TIMING_CONDITIONS_INFIRMITY = 13;
		public const int COND_TIMING_CONDITIONS_ANNIHILATION = 14;
		public const int COND_TIMING_CONDITIONS_CRITICAL = 15;
		public const int COND_TIMING_CONDITIONS_WEAK_POINT = 16;
		public const int COND_TIMING_CONDITIONS_MISS = 17;
		public const int COND_TIMING_CONDITIONS_REFLECTION = 18;
		public const int COND_TIMING_CONDITIONS_ABSORPTION = 19;
		public const int COND_TIMING_CONDITIONS_INVALIDATION = 20;
		public const int COND_TIMING_CONDITIONS_HIT_MAXIMUM = 21;
		public const int COND_TIMING_CONDITIONS_MAKARA_KARN = 22;
		public const int COND_TIMING_CONDITIONS_TETRA_KARN = 23;
		public const int COND_TIMING_CONDITIONS_PASS = 24;
		public const int COND_TIMING_CONDITIONS_DEFEAT = 25;
		public const int COND_TIMING_CONDITIONS_MAGIC_DAMAGE = 26;
		public const int COND_TIMING_CONDITIONS_REVIVE = 27;
		public const int COND_TIMING_CONDITIONS_PRESS_BREAK = 28;
		public const int COND_TIMING_CONDITIONS_AVOID_DEATH = 29;
		public const int COND_TIMING_CONDITIONS_RANDOM_ATTACK = 30;
		public const int COND_TIMING_CONDITIONS_RANDOM_WIN = 31;
		public const int COND_TIMING_CONDITIONS_MAX = 32;
		/// <summary>
		/// Animation kinds 1 to 4, with NONE at 0.
		/// </summary>
		public const int ANIMATION_TYPE_NONE = 0;
		public const int ANIMATION_TYPE_PHYSICS = 1;
		public const int ANIMATION_TYPE_MAGIC = 2;
		public const int ANIMATION_TYPE_BREATH = 3;
		public const int ANIMATION_TYPE_UNIQUE = 4;
		/// <summary>
		/// The three ADD_EFFECT_* groups each use 0 for NONE. In the damage group, ENEMY_POISON,
		/// CHARM, BIND and CLOSE take 2 to 5. That is the same order as COND_ATTACK_TYPE, two lower
		/// than its 4 to 7.
		/// </summary>
		public const int ADD_EFFECT_ATTACK_NONE = 0;
		public const int ADD_EFFECT_ATTACK_DAMAGE_UP = 1;
		public const int ADD_EFFECT_ATTACK_PRESSTURN_KEEP = 2;
		public const int ADD_EFFECT_DAMAGE_NONE = 0;
		public const int ADD_EFFECT_DAMAGE_DAMAGE_DOWN = 1;
		public const int ADD_EFFECT_DAMAGE_ENEMY_POISON = 2;
		public const int ADD_EFFECT_DAMAGE_ENEMY_CHARM = 3;
		public const int ADD_EFFECT_DAMAGE_ENEMY_BIND = 4;
		public const int ADD_EFFECT_DAMAGE_ENEMY_CLOSE = 5;
		public const int ADD_EFFECT_TIMING_NONE = 0;
		public const int ADD_EFFECT_TIMING_ACTIVE_SKILL = 1;
		public const int ADD_EFFECT_TIMING_MAGIC_COUNTER = 2;
		/// <summary>
		/// Bonus targets 1 to 3, with NONE at 0. ALL_SINGLE (3) is a separate value, not ALL and
		/// SINGLE combined by bits, since 1 | 2 = 3 only by coincidence of these small numbers.
		/// </summary>
		public const int DAMAGE_BONUS_TARGET_NONE = 0;
		public const int DAMAGE_BONUS_TARGET_ALL = 1;
		public const int DAMAGE_BONUS_TARGET_SINGLE = 2;
		public const int DAMAGE_BONUS_TARGET_ALL_SINGLE = 3;
		/// <summary>
		/// Two bonus groups, each with NONE at 0 and two kinds at 1 and 2.
		/// </summary>
		public const int PRESS_TURN_BONUS_TYPE_NONE = 0;
		public const int PRESS_TURN_BONUS_TYPE_PARTY_BONUS = 1;
		public const int PRESS_TURN_BONUS_TYPE_ENEMY_DECREASE = 2;
		public const int CRITICAL_BONUS_TYPE_NONE = 0;
		public const int CRITICAL_BONUS_TYPE_OWN_HIT_RATE_UP = 1;
		public const int CRITICAL_BONUS_TYPE_ENEMY_HIT_RATE_DOWN = 2;
		/// <summary>
		/// PERSONAL 0 and FIELD 1.
		/// </summary>
		public const int HIT_EFFECT_TYPE_PERSONAL = 0;
		public const int HIT_EFFECT_TYPE_FIELD = 1;
		/// <summary>
		/// RANDOM is 0, so an unassigned target rule reads as random. WEEKNESS is 1 and HP_LOWER is
		/// 2.
		/// </summary>
		public const int AI_TARGET_TYPE_RANDOM = 0;
		public const int AI_TARGET_TYPE_WEEKNESS = 1;
		public const int AI_TARGET_TYPE_HP_LOWER = 2;
		/// <summary>
		/// Display kinds 1 and 2, with NONE at 0 and MAX 3.
		/// </summary>
		public const int SCREEN_DISPLAY_TYPE_NONE = 0;
		public const int SCREEN_DISPLAY_TYPE_INVOCATION = 1;
		public const int SCREEN_DISPLAY_TYPE_BATTLE_START = 2;
		public const int SCREEN_DISPLAY_TYPE_MAX = 3;
		/// <summary>
		/// LOW through HIGHEST rise from 1 to 5, and MUST is 6. The *_TIMES entries are 7, 8 and 9,
		/// not 2, 3 and 5, so the value cannot be used directly as a repeat count.
		/// </summary>
		public const int AI_SKILL_PRIORITY_NONE = 0;
		public const int AI_SKILL_PRIORITY_LOW = 1;
		public const int AI_SKILL_PRIORITY_MIDDLE = 2;
		public const int AI_SKILL_PRIORITY_HIGH = 3;
		public const int AI_SKILL_PRIORITY_HIGHER = 4;
		public const int AI_SKILL_PRIORITY_HIGHEST = 5;
		public const int AI_SKILL_PRIORITY_MUST = 6;
		public const int AI_SKILL_PRIORITY_2_TIMES = 7;
		public const int AI_SKILL_PRIORITY_3_TIMES = 8;
		public const int AI_SKILL_PRIORITY_5_TIMES = 9;
		/// <summary>
		/// The HP entries are state codes, not percentages: HP_80_OR_LESS is 3. The bad status
		/// entries at 8 to 11 follow the POISON, CHARM, BIND, CLOSE order of COND_ATTACK_TYPE, not
		/// BAD_STATUS order.
		/// </summary>
		public const int AI_SKILL_STATE_NONE = 0;
		public const int AI_SKILL_STATE_HP_100 = 1;
		public const int AI_SKILL_STATE_HP_100_UNDER = 2;
		public const int AI_SKILL_STATE_HP_80_OR_LESS = 3;
		public const int AI_SKILL_STATE_HP_60_OR_LESS = 4;
		public const int AI_SKILL_STATE_HP_40_OR_LESS = 5;
		public const int AI_SKILL_STATE_BATTLE_START = 6;
		public const int AI_SKILL_STATE_TURN_START = 7;
		public const int AI_SKILL_STATE_BAD_STATUS_POISON = 8;
		public const int AI_SKILL_STATE_BAD_STATUS_CHARM = 9;
		public const int AI_SKILL_STATE_BAD_STATUS_BIND = 10;
		public const int AI_SKILL_STATE_BAD_STATUS_CLOSE = 11;
		public const int AI_SKILL_STATE_MEMBER_DEAD = 12;
		public const int AI_SKILL_STATE_TURN_2_START = 13;
		public const int AI_SKILL_STATE_TURN_3_START = 14;
		public const int AI_SKILL_STATE_TURN_4_START = 15;
		/// <summary>
		/// NORMAL is 0 in both AI_TYPE and ENEMY_TYPE. BOSS_ALONE (3) is separate from BOSS (1).
		/// </summary>
		public const int AI_TYPE_NORMAL = 0;
		public const int AI_TYPE_AI_AUTO = 1;
		public const int AI_TYPE_AI_MEDIUM = 2;
		public const int ENEMY_TYPE_NORMAL = 0;
		public const int ENEMY_TYPE_BOSS = 1;
		public const int ENEMY_TYPE_GATE_KEEPER = 2;
		public const int ENEMY_TYPE_BOSS_ALONE = 3;
		/// <summary>
		/// Each entry equals the count in its name, 0 to 6.
		/// </summary>
		public const int CARD_SKILL_NUM_NONE = 0;
		public const int CARD_SKILL_NUM_1 = 1;
		public const int CARD_SKILL_NUM_2 = 2;
		public const int CARD_SKILL_NUM_3 = 3;
		public const int CARD_SKILL_NUM_4 = 4;
		public const int CARD_SKILL_NUM_5 = 5;
		public const int CARD_SKILL_NUM_6 = 6;
		/// <summary>
		/// Extra active-skill effects 1 to 11, with NONE at 0. PASSIVE_SKILL_OTHER is a separate
		/// scale; both use 1, for DRAIN_HP here and PNT_ATTR there.
		/// </summary>
		public const int ACTIVE_SKILL_OTHER_NONE = 0;
		public const int ACTIVE_SKILL_OTHER_DRAIN_HP = 1;
		public const int ACTIVE_SKILL_OTHER_DRAIN_MP = 2;
		public const int ACTIVE_SKILL_OTHER_DEATH = 3;
		public const int ACTIVE_SKILL_OTHER_FORCE_ASSIST = 4;
		public const int ACTIVE_SKILL_OTHER_PRESSTURN_BONUS = 5;
		public const int ACTIVE_SKILL_OTHER_PRESSTURN_DAMAGE = 6;
		public const int ACTIVE_SKILL_OTHER_SELF_DAMAGE = 7;
		public const int ACTIVE_SKILL_OTHER_ANALYZE_OPEN = 8;
		public const int ACTIVE_SKILL_OTHER_ANALYZE_ONE_OPEN = 9;
		public const int ACTIVE_SKILL_OTHER_TURN_SKIP = 10;
		public const int ACTIVE_SKILL_OTHER_MP_DAMAGE = 11;
		/// <summary>
		/// Extra passive-skill effects run 1 to 17 with NONE at 0. The CRITICAL_BONUS and
		/// PRESS_TURN_BONUS entries each come as a TYPE and RATE pair, and PRESS_TURN adds VALUE.
		/// </summary>
		public const int PASSIVE_SKILL_OTHER_NONE = 0;
		public const int PASSIVE_SKILL_OTHER_PNT_ATTR = 1;
		public const int PASSIVE_SKILL_OTHER_AVOID_RATE = 2;
		public const int PASSIVE_SKILL_OTHER_RESSURECT = 3;
		public const int PASSIVE_SKILL_OTHER_AUTO_HP = 4;
		public const int PASSIVE_SKILL_OTHER_AUTO_MP = 5;
		public const int PASSIVE_SKILL_OTHER_LIGHTEN_MP = 6;
		public const int PASSIVE_SKILL_OTHER_TURN_RECOVER_MP = 7;
		public const int PASSIVE_SKILL_OTHER_MUL_SPD = 8;
		public const int PASSIVE_SKILL_OTHER_CRITICAL_BONUS_TYPE = 9;
		public const int PASSIVE_SKILL_OTHER_CRITICAL_BONUS_RATE = 10;
		public const int PASSIVE_SKILL_OTHER_PRESS_TURN_BONUS_TYPE = 11;
		public const int PASSIVE_SKILL_OTHER_PRESS_TURN_BONUS_RATE = 12;
		public const int PASSIVE_SKILL_OTHER_PRESS_TURN_BONUS_VALUE = 13;
		public const int PASSIVE_SKILL_OTHER_PHY_ATK_ATTRIBUTE = 14;
		public const int PASSIVE_SKILL_OTHER_COUNTER = 15;
		public const int PASSIVE_SKILL_OTHER_COUNTER_POWER = 16;
		public const int PASSIVE_SKILL_OTHER_ALIVE_PASSIVE = 17;
		/// <summary>
		/// Talk start kinds 1 to 4 with NONE at 0, closed by MAX 5.
		/// </summary>
		public const int TALK_START_TYPE_NONE = 0;
		public const int TALK_START_TYPE_NORMAL = 1;
		public const int TALK_START_TYPE_FORCE = 2;
		public const int TALK_START_TYPE_SURRENDER = 3;
		public const int TALK_START_TYPE_RESPECT = 4;
		public const int TALK_START_TYPE_MAX = 5;
		/// <summary>
		/// Steps rise from START 0 to RESULT 6, closed by MAX 7. Adding 1 to 3RD_NEGOTIATION (5)
		/// gives RESULT.
		/// </summary>
		public const int TALK_SEQ_START = 0;
		public const int TALK_SEQ_1ST_QUESTION = 1;
		public const int TALK_SEQ_2ND_QUESTION = 2;
		public const int TALK_SEQ_1ST_NEGOTIATION = 3;
		public const int TALK_SEQ_2ND_NEGOTIATION = 4;
		public const int TALK_SEQ_3RD_NEGOTIATION = 5;
		public const int TALK_SEQ_RESULT = 6;
		public const int TALK_SEQ_MAX = 7;
		/// <summary>
		/// The three success results are 1 to 3 (SUCCESS, GREAT_SUCCESS, CONTRACT_SUCCESS). The
		/// other outcomes follow at 4 to 8, and NONE is 0.
		/// </summary>
		public const int TALK_RESULT_NONE = 0;
		public const int TALK_RESULT_SUCCESS = 1;
		public const int TALK_RESULT_GREAT_SUCCESS = 2;
		public const int TALK_RESULT_CONTRACT_SUCCESS = 3;
		public const int TALK_RESULT_FAIL = 4;
		public const int TALK_RESULT_DEVIL_MAX = 5;
		public const int TALK_RESULT_ESCAPE = 6;
		public const int TALK_RESULT_END = 7;
		public const int TALK_RESULT_DEAD = 8;
		/// <summary>
		/// Topic kinds 1 to 4, with NONE at 0.
		/// </summary>
		public const int TALK_TOPIC_TYPE_NONE = 0;
		public const int TALK_TOPIC_TYPE_COMMON = 1;
		public const int TALK_TOPIC_TYPE_FIRST = 2;
		public const int TALK_TOPIC_TYPE_SECOND = 3;
		public const int TALK_TOPIC_TYPE_CONNECT = 4;
		/// <summary>
		/// Talk system messages run 0 to 15. Several come as ACCEPT and REFUSE pairs on adjacent
		/// numbers: ITEM_SELECT 8 and 9, SACRIFICE_SELECT 12 and 13, SURRENDER 14 and 15.
		/// </summary>
		public const int TALK_SYSTEM_NONE = 0;
		public const int TALK_SYSTEM_ITEM_LESS = 1;
		public const int TALK_SYSTEM_ITEM_GET = 2;
		public const int TALK_SYSTEM_HP_RECOVER = 3;
		public const int TALK_SYSTEM_HP_DAMAGE = 4;
		public const int TALK_SYSTEM_REQ_CHEAT = 5;
		public const int TALK_SYSTEM_REQ_CHEAT_SUCCESS = 6;
		public const int TALK_SYSTEM_REQ_CHEAT_FAILURE = 7;
		public const int TALK_SYSTEM_ITEM_SELECT_ACCEPT = 8;
		public const int TALK_SYSTEM_ITEM_SELECT_REFUSE = 9;
		public const int TALK_SYSTEM_ITEM_SELECT_CHEAT = 10;
		public const int TALK_SYSTEM_ITEM_SELECT_ITEM_LESS = 11;
		public const int TALK_SYSTEM_SACRIFICE_SELECT_ACCEPT = 12;
		public const int TALK_SYSTEM_SACRIFICE_SELECT_REFUSE = 13;
		public const int TALK_SYSTEM_SURRENDER_ACCEPT = 14;
		public const int TALK_SYSTEM_SURRENDER_REFUSE = 15;
		/// <summary>
		/// Common line kinds run 0 to 36. REQ_HP_1 through REQ_HP_ALL (21 to 25) are
		/// TALK_SACRIFICE_1 through TALK_SACRIFICE_ALL plus 20, so SACRIFICE_3 (3) pairs with
		/// REQ_HP_3 (23).
		/// </summary>
		public const int TALK_COMMON_NONE = 0;
		public const int TALK_COMMON_FORCE_TALK = 1;
		public const int TALK_COMMON_REQ_ITEM = 2;
		public const int TALK_COMMON_REQ_ITEM_PRE_INTRO = 3;
		public const int TALK_COMMON_REQ_ITEM_INTRO = 4;
		public const int TALK_COMMON_REQ_ITEM_SUCCESS = 5;
		public const int TALK_COMMON_SUCCESS = 6;
		public const int TALK_COMMON_SUCCESS_GREETING = 7;
		public const int TALK_COMMON_STOCK_FULL = 8;
		public const int TALK_COMMON_SATISFY = 9;
		public const int TALK_COMMON_REQ_REFUSE = 10;
		public const int TALK_COMMON_STINGINESS = 11;
		public const int TALK_COMMON_RETRY_FAILURE = 12;
		public const int TALK_COMMON_CHEAT_FAILURE = 13;
		public const int TALK_COMMON_ITEM_LESS = 14;
		public const int TALK_COMMON_REFUSE_SUCCESS = 15;
		public const int TALK_COMMON_ITEM_LESS_SUCCESS = 16;
		public const int TALK_COMMON_SURRENDER_INTRO = 17;
		public const int TALK_COMMON_SURRENDER_ACCEPT = 18;
		public const int TALK_COMMON_SURRENDER_REFUSE = 19;
		public const int TALK_COMMON_USE_CONTRACT = 20;
		public const int TALK_COMMON_REQ_HP_1 = 21;
		public const int TALK_COMMON_REQ_HP_2 = 22;
		public const int TALK_COMMON_REQ_HP_3 = 23;
		public const int TALK_COMMON_REQ_HP_4 = 24;
		public const int TALK_COMMON_REQ_HP_ALL = 25;
		public const int TALK_COMMON_REQ_OTHER_QUESTION = 26;
		public const int TALK_COMMON_REQ_OTHER_ACCEPT = 27;
		public const int TALK_COMMON_REQ_OTHER_REFUSE = 28;
		public const int TALK_COMMON_REQ_OTHER_1 = 29;
		public const int TALK_COMMON_REQ_OTHER_RESULT_1 = 30;
		public const int TALK_COMMON_REQ_OTHER_2 = 31;
		public const int TALK_COMMON_REQ_OTHER_RESULT_2 = 32;
		public const int TALK_COMMON_REQ_OTHER_REFUSE_RESULT = 33;
		public const int TALK_COMMON_FAILURE = 34;
		public const int TALK_COMMON_BOREDOM = 35;
		public const int TALK_COMMON_RESPECT_INTRO = 36;
		/// <summary>
		/// Request kinds ITEM 1, SACRIFICE 2 and OTHER 3, with NONE at 0.
		/// </summary>
		public const int TALK_REQ_NONE = 0;
		public const int TALK_REQ_ITEM = 1;
		public const int TALK_REQ_SACRIFICE = 2;
		public const int TALK_REQ_OTHER = 3;
		/// <summary>
		/// Counts 1 to 4 with NONE at 0. ALL is 5, one past 4, not a count.
		/// </summary>
		public const int TALK_SACRIFICE_NONE = 0;
		public const int TALK_SACRIFICE_1 = 1;
		public const int TALK_SACRIFICE_2 = 2;
		public const int TALK_SACRIFICE_3 = 3;
		public const int TALK_SACRIFICE_4 = 4;
		public const int TALK_SACRIFICE_ALL = 5;
		/// <summary>
		/// Check outcomes 1 to 5, with NONE at 0.
		/// </summary>
		public const int TALK_REQ_CHECK_NONE = 0;
		public const int TALK_REQ_CHECK_REFUSE = 1;
		public const int TALK_REQ_CHECK_CHEAT = 2;
		public const int TALK_REQ_CHECK_RETRY = 3;
		public const int TALK_REQ_CHECK_ITEM_LESS = 4;
		public const int TALK_REQ_CHECK_STINGINESS = 5;
		/// <summary>
		/// Phase kinds 1 to 3, with NONE at 0. The effect kinds below are GET_ITEM 1 and HP_RECOVER
		/// 2.
		/// </summary>
		public const int TALK_PHASE_TYPE_NONE = 0;
		public const int TALK_PHASE_TYPE_QUESTION = 1;
		public const int TALK_PHASE_TYPE_SELECT = 2;
		public const int TALK_PHASE_TYPE_REACTION = 3;
		public const int TALK_EFFECT_NONE = 0;
		public const int TALK_EFFECT_GET_ITEM = 1;
		public const int TALK_EFFECT_HP_RECOVER = 2;
		/// <summary>
		/// S, M and L rise from 0 to 2, closed by MAX 3. There is no NONE, so an unassigned size
		/// reads as S.
		/// </summary>
		public const int DEVIL_SIZE_S = 0;
		public const int DEVIL_SIZE_M = 1;
		public const int DEVIL_SIZE_L = 2;
		public const int DEVIL_SIZE_MAX = 3;
		/// <summary>
		/// Races 1 to 33 with NONE at 0, closed by MAX 34. A per-race table sized by MAX has 34
		/// slots, including index 0.
		/// </summary>
		public const int DEVIL_RACE_NONE = 0;
		public const int DEVIL_RACE_HERALD = 1;
		public const int DEVIL_RACE_MEGAMI = 2;
		public const int DEVIL_RACE_DEITY = 3;
		public const int DEVIL_RACE_AVATAR = 4;
		public const int DEVIL_RACE_HOLY = 5;
		public const int DEVIL_RACE_GENMA = 6;
		public const int DEVIL_RACE_FURY = 7;
		public const int DEVIL_RACE_LADY = 8;
		public const int DEVIL_RACE_KISHIN = 9;
		public const int DEVIL_RACE_DIVINE = 10;
		public const int DEVIL_RACE_YOMA = 11;
		public const int DEVIL_RACE_SNAKE = 12;
		public const int DEVIL_RACE_BEAST = 13;
		public const int DEVIL_RACE_FAIRY = 14;
		public const int DEVIL_RACE_FALLEN = 15;
		public const int DEVIL_RACE_BRUTE = 16;
		public const int DEVIL_RACE_FEMME = 17;
		public const int DEVIL_RACE_NIGHT = 18;
		public const int DEVIL_RACE_VILE = 19;
		public const int DEVIL_RACE_WILDER = 20;
		public const int DEVIL_RACE_FOUL = 21;
		public const int DEVIL_RACE_TYRANT = 22;
		public const int DEVIL_RACE_HAUNT = 23;
		public const int DEVIL_RACE_FIEND = 24;
		public const int DEVIL_RACE_FAMED = 25;
		public const int DEVIL_RACE_SPIRIT = 26;
		public const int DEVIL_RACE_FOOD = 27;
		public const int DEVIL_RACE_ENIGMA = 28;
		public const int DEVIL_RACE_BIRD = 29;
		public const int DEVIL_RACE_ZEALOT = 30;
		public const int DEVIL_RACE_ENTITY = 31;
		public const int DEVIL_RACE_DRAGON = 32;
		public const int DEVIL_RACE_JAKI = 33;
		public const int DEVIL_RACE_MAX = 34;
		/// <summary>
		/// A standalone count of 5. The archetypes below start with BASIC at 0 and have no NONE.
		/// </summary>
		public const int DEVIL_DETAIL_SERIF_NUM = 5;
		public const int DEVIL_ARCHETYPE_BASIC = 0;
		public const int DEVIL_ARCHETYPE_STR = 1;
		public const int DEVIL_ARCHETYPE_INT = 2;
		public const int DEVIL_ARCHETYPE_DEX = 3;
		public const int DEVIL_ARCHETYPE_CON = 4;
		/// <summary>
		/// Condition and advice type numbers are close but not equal. LEVEL_UP, EVOLVE,
		/// MAGATAMA_EQUIP, MAGATAMA_SET_EFFECT and MAGATAMA_RARITY are one higher in
		/// DEVIL_ADVICE_TYPE, e.g. EVOLVE 3 against 4. AWAKE (1) has two advice entries, 1 and 2.
		/// ENHANCE_LEVEL (6) and ENHANCE_MAX (7) both differ from MAGATAMA_ENHANCE (7) in name.
		/// </summary>
		public const int DEVIL_ADVICE_COND_NONE = 0;
		public const int DEVIL_ADVICE_COND_AWAKE = 1;
		public const int DEVIL_ADVICE_COND_LEVEL_UP = 2;
		public const int DEVIL_ADVICE_COND_EVOLVE = 3;
		public const int DEVIL_ADVICE_COND_MAGATAMA_EQUIP = 4;
		public const int DEVIL_ADVICE_COND_MAGATAMA_SET_EFFECT = 5;
		public const int DEVIL_ADVICE_COND_MAGATAMA_ENHANCE_LEVEL = 6;
		public const int DEVIL_ADVICE_COND_MAGATAMA_ENHANCE_MAX = 7;
		public const int DEVIL_ADVICE_COND_SKILL = 8;
		public const int DEVIL_ADVICE_COND_MAGATAMA_RARITY = 9;
		public const int DEVIL_ADVICE_TYPE_NONE = 0;
		public const int DEVIL_ADVICE_TYPE_AWAKE_INPOSSIBLE = 1;
		public const int DEVIL_ADVICE_TYPE_AWAKE_POSSIBLE = 2;
		public const int DEVIL_ADVICE_TYPE_LEVEL_UP = 3;
		public const int DEVIL_ADVICE_TYPE_EVOLVE = 4;
		public const int DEVIL_ADVICE_TYPE_MAGATAMA_EQUIP = 5;
		public const int DEVIL_ADVICE_TYPE_MAGATAMA_SET_EFFECT = 6;
		public const int DEVIL_ADVICE_TYPE_MAGATAMA_ENHANCE = 7;
		public const int DEVIL_ADVICE_TYPE_SKILL_POINT = 8;
		public const int DEVIL_ADVICE_TYPE_SKILL_LEARN = 9;
		public const int DEVIL_ADVICE_TYPE_MAGATAMA_RARITY = 10;
		/// <summary>
		/// NONE 0, ENABLE 1, DISABLE 2.
		/// </summary>
		public const int DEVIL_ADVICE_TRNS_NONE = 0;
		public const int DEVIL_ADVICE_TRNS_ENABLE = 1;
		public const int DEVIL_ADVICE_TRNS_DISABLE = 2;
		/// <summary>
		/// INVALID (-99) and NONE (-1) are negative. MAX (4) counts only LOSE through TIMEUP (0 to
		/// 3), so an array sized by MAX cannot be indexed with the two negative results.
		/// </summary>
		public const int BATTLE_RESULT_INVALID = -99;
		public const int BATTLE_RESULT_NONE = -1;
		public const int BATTLE_RESULT_LOSE = 0;
		public const int BATTLE_RESULT_WIN = 1;
		public const int BATTLE_RESULT_WITHDRAW = 2;
		public const int BATTLE_RESULT_TIMEUP = 3;
		public const int BATTLE_RESULT_MAX = 4;
		/// <summary>
		/// QUEST is 0 and there is no NONE, so an unassigned battle type reads as QUEST. The types
		/// run to PVP_DEFENSE_TEST (8).
		/// </summary>
		public const int BATTLE_TYPE_QUEST = 0;
		public const int BATTLE_TYPE_PVP = 1;
		public const int BATTLE_TYPE_PVP_RIVAL = 2;
		public const int BATTLE_TYPE_GATE_DUNGEON = 3;
		public const int BATTLE_TYPE_GATE_KEEPER = 4;
		public const int BATTLE_TYPE_GATE_DUNGEON_SOCIAL = 5;
		public const int BATTLE_TYPE_SECRET = 6;
		public const int BATTLE_TYPE_TOWER = 7;
		public const int BATTLE_TYPE_PVP_DEFENSE_TEST = 8;
		/// <summary>
		/// Assist action kinds: NONE 0, SKILL 1, YEAL 2.
		/// </summary>
		public const int BATTLE_ASSIST_ACTION_TYPE_NONE = 0;
		public const int BATTLE_ASSIST_ACTION_TYPE_SKILL = 1;
		public const int BATTLE_ASSIST_ACTION_TYPE_YEAL = 2;
		/// <summary>
		/// KILL 1 and TALK 2, with NONE at 0.
		/// </summary>
		public const int ENEMY_DEFEAT_TYPE_NONE = 0;
		public const int ENEMY_DEFEAT_TYPE_KILL = 1;
		public const int ENEMY_DEFEAT_TYPE_TALK = 2;
		/// <summary>
		/// ATTACKER is 0, HEALER 1 and SUPPORTER 2, closed by MAX 3.
		/// </summary>
		public const int AIAUTO_TYPE_ATTACKER = 0;
		public const int AIAUTO_TYPE_HEALER = 1;
		public const int AIAUTO_TYPE_SUPPORTER = 2;
		public const int AIAUTO_TYPE_MAX = 3;
		/// <summary>
		/// The HP entries are condition codes, not thresholds: TARGET_HP_LESS_30 is 5 and
		/// TARGET_HP_LESS_70 is 7.
		/// </summary>
		public const int AIAUTO_POINT_CONDITION_NONE = 0;
		public const int AIAUTO_POINT_CONDITION_TARGET_SINGLE = 1;
		public const int AIAUTO_POINT_CONDITION_TARGET_MULTI = 2;
		public const int AIAUTO_POINT_CONDITION_FIRST_TURN = 3;
		public const int AIAUTO_POINT_CONDITION_LAST_WAVE = 4;
		public const int AIAUTO_POINT_CONDITION_TARGET_HP_LESS_30 = 5;
		public const int AIAUTO_POINT_CONDITION_TARGET_HP_LESS_50 = 6;
		public const int AIAUTO_POINT_CONDITION_TARGET_HP_LESS_70 = 7;
		public const int AIAUTO_POINT_CONDITION_TARGET_RANDOM = 8;
		/// <summary>
		/// Scoring references run 0 to 48 with no gaps and no NONE, so an unassigned reference
		/// reads as INC_PRESS_TURN. The REMOVE_*_NUM entries at 5 to 10 and the *_PROBABILITY
		/// entries at 14 to 19 both follow BAD_STATUS order, at that value plus 4 and plus 13.
		/// </summary>
		public const int AIAUTO_POINT_REFERENCE_INC_PRESS_TURN = 0;
		public const int AIAUTO_POINT_REFERENCE_DEC_PRESS_TURN = 1;
		public const int AIAUTO_POINT_REFERENCE_KILLED_NUM = 2;
		public const int AIAUTO_POINT_REFERENCE_SINGLE_DAMAGE_RATIO = 3;
		public const int AIAUTO_POINT_REFERENCE_TOTAL_DAMAGE_RATIO = 4;
		public const int AIAUTO_POINT_REFERENCE_REMOVE_POISON_NUM = 5;
		public const int AIAUTO_POINT_REFERENCE_REMOVE_BIND_NUM = 6;
		public const int AIAUTO_POINT_REFERENCE_REMOVE_CHARM_NUM = 7;
		public const int AIAUTO_POINT_REFERENCE_REMOVE_CLOSE_NUM = 8;
		public const int AIAUTO_POINT_REFERENCE_REMOVE_CURSE_NUM = 9;
		public const int AIAUTO_POINT_REFERENCE_REMOVE_INFIRMITY_NUM = 10;
		public const int AIAUTO_POINT_REFERENCE_SINGLE_RECOVERY_RATIO = 11;
		public const int AIAUTO_POINT_REFERENCE_TOTAL_RECOVERY_RATIO = 12;
		public const int AIAUTO_POINT_REFERENCE_RESSURECTION_NUM = 13;
		public const int AIAUTO_POINT_REFERENCE_POISON_PROBABILITY = 14;
		public const int AIAUTO_POINT_REFERENCE_BIND_PROBABILITY = 15;
		public const int AIAUTO_POINT_REFERENCE_CHARM_PROBABILITY = 16;
		public const int AIAUTO_POINT_REFERENCE_CLOSE_PROBABILITY = 17;
		public const int AIAUTO_POINT_REFERENCE_CURSE_PROBABILITY = 18;
		public const int AIAUTO_POINT_REFERENCE_INFIRMITY_PROBABILITY = 19;
		public const int AIAUTO_POINT_REFERENCE_BUFF = 20;
		public const int AIAUTO_POINT_REFERENCE_DEBUFF = 21;
		public const int AIAUTO_POINT_REFERENCE_PHYSICAL_CHARGE = 22;
		public const int AIAUTO_POINT_REFERENCE_MAGIC_CHARGE = 23;
		public const int AIAUTO_POINT_REFERENCE_DRAINED = 24;
		public const int AIAUTO_POINT_REFERENCE_REPELED = 25;
		public const int AIAUTO_POINT_REFERENCE_ENEMY_TOTAL_RECOVERTY_RATIO = 26;
		public const int AIAUTO_POINT_REFERENCE_BARRIER_SUCCESS = 27;
		public const int AIAUTO_POINT_REFERENCE_REDIA_SUCCESS = 28;
		public const int AIAUTO_POINT_REFERENCE_PHYSICAL_CHARGE_REMOVE = 29;
		public const int AIAUTO_POINT_REFERENCE_MAGIC_CHARGE_REMOVE = 30;
		public const int AIAUTO_POINT_REFERENCE_BARRIER_REMOVE = 31;
		public const int AIAUTO_POINT_REFERENCE_REDIA_REMOVE = 32;
		public const int AIAUTO_POINT_REFERENCE_PARTY_DAMAGE_RATIO = 33;
		public const int AIAUTO_POINT_REFERENCE_PARTY_DEAD_NUM = 34;
		public const int AIAUTO_POINT_REFERENCE_PARTY_BUFF_DOWN = 35;
		public const int AIAUTO_POINT_REFERENCE_ANALYZE_OPEN = 36;
		public const int AIAUTO_POINT_REFERENCE_MP_COST = 37;
		public const int AIAUTO_POINT_REFERENCE_REBELLION_SUCCESS = 38;
		public const int AIAUTO_POINT_REFERENCE_REPEL_PHYSICAL_SUCCESS = 39;
		public const int AIAUTO_POINT_REFERENCE_REPEL_MAGIC_SUCCESS = 40;
		public const int AIAUTO_POINT_REFERENCE_REBELLION_REMOVE = 41;
		public const int AIAUTO_POINT_REFERENCE_REPEL_PHYSICAL_REMOVE = 42;
		public const int AIAUTO_POINT_REFERENCE_REPEL_MAGIC_REMOVE = 43;
		public const int AIAUTO_POINT_REFERENCE_AVOID = 44;
		public const int AIAUTO_POINT_REFERENCE_AVOID_DEATH_SUCCESS = 45;
		public const int AIAUTO_POINT_REFERENCE_AVOID_DEATH_REMOVE = 46;
		public const int AIAUTO_POINT_REFERENCE_ENEMY_BUFF_REMOVE = 47;
		public const int AIAUTO_POINT_REFERENCE_PARTY_DEBUFF_REMOVE = 48;
		/// <summary>
		/// ADD 0, SUB 1, MUL 2, DIV 3. If DIV is applied with int operands, a zero divisor throws
		/// DivideByZeroException; with double operands it yields infinity or NaN instead.
		/// </summary>
		public const int AIAUTO_POINT_OPERATOR_ADD = 0;
		public const int AIAUTO_POINT_OPERATOR_SUB = 1;
		public const int AIAUTO_POINT_OPERATOR_MUL = 2;
		public const int AIAUTO_POINT_OPERATOR_DIV = 3;
		/// <summary>
		/// Drop sources 1 to 7, with NONE at 0. See ITEM_ADD_CAUSE for how these numbers differ
		/// from the add-cause codes.
		/// </summary>
		public const int BATTLE_RESULT_DROP_NONE = 0;
		public const int BATTLE_RESULT_DROP_TALK = 1;
		public const int BATTLE_RESULT_DROP_RARE = 2;
		public const int BATTLE_RESULT_DROP_MOON = 3;
		public const int BATTLE_RESULT_DROP_AWAKEN_MATERIAL_EVENT = 4;
		public const int BATTLE_RESULT_DROP_MAG_EVENT = 5;
		public const int BATTLE_RESULT_DROP_PVP_COIN_UP_EVENT = 6;
		public const int BATTLE_RESULT_DROP_REWARD_EVENT = 7;
		/// <summary>
		/// UNKNOWN is 0, so an unassigned change type is not read as NO_CHANGE (1).
		/// </summary>
		public const int BATTLE_SUMMONER_CHANGE_TYPE_UNKNOWN = 0;
		public const int BATTLE_SUMMONER_CHANGE_TYPE_NO_CHANGE = 1;
		public const int BATTLE_SUMMONER_CHANGE_TYPE_MANUAL = 2;
		public const int BATTLE_SUMMONER_CHANGE_TYPE_AUTO = 3;
		/// <summary>
		/// A limit of 5, half of CARD_COMBINE_MATERIAL_MAX_NUM (10).
		/// </summary>
		public const int COMBINE_MATERIAL_MAX = 5;
		/// <summary>
		/// Gimmick kinds 1 to 6, with NONE at 0.
		/// </summary>
		public const int BATTLE_GIMMICK_TYPE_NONE = 0;
		public const int BATTLE_GIMMICK_TYPE_AFTER_HP_RECOVER = 1;
		public const int BATTLE_GIMMICK_TYPE_LOW_GRADE_STRONG = 2;
		public const int BATTLE_GIMMICK_TYPE_EACH_TURN_DAMAGE = 3;
		public const int BATTLE_GIMMICK_TYPE_RANDOM_SKILL_HIT_DOUBLE = 4;
		public const int BATTLE_GIMMICK_TYPE_TURN_INTERVAL_DAMAGE = 5;
		public const int BATTLE_GIMMICK_TYPE_SELF_DAMAGE_UP = 6;
		/// <summary>
		/// Summoner skill kinds run 0 to 69 with no gaps and no MAX entry. HP_UP through LUCK_UP (1
		/// to 7) share numbers with STATUS_*. PHYSICAL_DAMAGE_UP through DARK_DAMAGE_UP (18 to 24)
		/// are ATTRIBUTE_* plus 17.
		/// </summary>
		public const int SUMMONER_SKILL_TYPE_NONE = 0;
		public const int SUMMONER_SKILL_TYPE_HP_UP = 1;
		public const int SUMMONER_SKILL_TYPE_MP_UP = 2;
		public const int SUMMONER_SKILL_TYPE_STRENGTH_UP = 3;
		public const int SUMMONER_SKILL_TYPE_MAGIC_UP = 4;
		public const int SUMMONER_SKILL_TYPE_VITALITY_UP = 5;
		public const int SUMMONER_SKILL_TYPE_AGILITY_UP = 6;
		public const int SUMMONER_SKILL_TYPE_LUCK_UP = 7;
		public const int SUMMONER_SKILL_TYPE_EXP_UP = 8;
		public const int SUMMONER_SKILL_TYPE_MACCA_UP = 9;
		public const int SUMMONER_SKILL_TYPE_REPEL_DAMAGE_UP = 10;
		public const int SUMMONER_SKILL_TYPE_DRAIN_RECOVER_UP = 11;
		public const int SUMMONER_SKILL_TYPE_MP_RECOVER_UP = 12;
		public const int SUMMONER_SKILL_TYPE_PRESS_TURN_PLUS = 13;
		public const int SUMMONER_SKILL_TYPE_TALK_SUCCUESS_UP = 14;
		public const int SUMMONER_SKILL_TYPE_TALK_START_UP = 15;
		public const int SUMMONER_SKILL_TYPE_TALK_INOCHIGOI_UP = 16;
		public const int SUMMONER_SKILL_TYPE_DROP_LIMIT_PLUS = 17;
		public const int SUMMONER_SKILL_TYPE_PHYSICAL_DAMAGE_UP = 18;
		public const int SUMMONER_SKILL_TYPE_FIRE_DAMAGE_UP = 19;
		public const int SUMMONER_SKILL_TYPE_ICE_DAMAGE_UP = 20;
		public const int SUMMONER_SKILL_TYPE_ELECTRIC_DAMAGE_UP = 21;
		public const int SUMMONER_SKILL_TYPE_FORCE_DAMAGE_UP = 22;
		public const int SUMMONER_SKILL_TYPE_LIGHT_DAMAGE_UP = 23;
		public const int SUMMONER_SKILL_TYPE_DARK_DAMAGE_UP = 24;
		public const int SUMMONER_SKILL_TYPE_POISON_DAMAGE_UP = 25;
		public const int SUMMONER_SKILL_TYPE_CHARM_DAMAGE_UP = 26;
		public const int SUMMONER_SKILL_TYPE_BIND_DAMAGE_UP = 27;
		public const int SUMMONER_SKILL_TYPE_CLOSE_RECOVER_DOWN = 28;
		public const int SUMMONER_SKILL_TYPE_CHARGE_PHYSICAL_DAMAGE_UP = 29;
		public const int SUMMONER_SKILL_TYPE_CHARGE_MAGIC_DAMAGE_UP = 30;
		public const int SUMMONER_SKILL_TYPE_TURN_START_REVIVE = 31;
		public const int SUMMONER_SKILL_TYPE_DEAD_DAMAGE_UP = 32;
		public const int SUMMONER_SKILL_TYPE_ALL_DAMAGE_UP = 33;
		public const int SUMMONER_SKILL_TYPE_HEAL_UP = 34;
		public const int SUMMONER_SKILL_TYPE_WAVE_HP_PERCENT_RECOVER = 35;
		public const int SUMMONER_SKILL_TYPE_WAVE_MP_RECOVER = 36;
		public const int SUMMONER_SKILL_TYPE_ASSIST_EFFECT_UP = 37;
		public const int SUMMONER_SKILL_TYPE_SUPPORT_GIVEN_DAMAGES_UP = 38;
		public const int SUMMONER_SKILL_TYPE_PENETRATE_DAMAGE_UP = 39;
		public const int SUMMONER_SKILL_TYPE_SKILL_USE_NO_MP = 40;
		public const int SUMMONER_SKILL_TYPE_ICON_COST_CONTROL = 41;
		public const int SUMMONER_SKILL_TYPE_WEAK_POINT_ICON_COST_NONE = 42;
		public const int SUMMONER_SKILL_TYPE_ITEM_USE_ICON_COST_HALF = 43;
		public const int SUMMONER_SKILL_TYPE_PASS_ICON_COST_NONE = 44;
		public const int SUMMONER_SKILL_TYPE_FIRST_FORCE_CRITICAL_UP = 45;
		public const int SUMMONER_SKILL_TYPE_WAVE_START_FIRST_ROB = 46;
		public const int SUMMONER_SKILL_TYPE_AFTER_ATTACK_WEAK_POINT_DAMAGED_CUT = 47;
		public const int SUMMONER_SKILL_TYPE_ENEMIES_KILLED_DAMAGE_UP = 48;
		public const int SUMMONER_SKILL_TYPE_LAST_ONE_FIGHTING_SPIRIT = 49;
		public const int SUMMONER_SKILL_TYPE_COUNTER_ATTACK_DAMAGE_UP = 50;
		public const int SUMMONER_SKILL_TYPE_GENERAL_PURPOSE_SKILL = 51;
		public const int SUMMONER_SKILL_TYPE_GATE_DUNGEON_MAP_OPEN = 52;
		public const int SUMMONER_SKILL_TYPE_GATE_DUNGEON_LIGHTEN_MP = 53;
		public const int SUMMONER_SKILL_TYPE_AVOID_DEATH = 54;
		public const int SUMMONER_SKILL_TYPE_BAD_STATUS_RESIST = 55;
		public const int SUMMONER_SKILL_TYPE_BUFF_ATTACK_EXTENSION = 56;
		public const int SUMMONER_SKILL_TYPE_BUFF_DEFENSE_EXTENSION = 57;
		public const int SUMMONER_SKILL_TYPE_BUFF_AGILITY_EXTENSION = 58;
		public const int SUMMONER_SKILL_TYPE_DEBUFF_ATTACK_EXTENSION = 59;
		public const int SUMMONER_SKILL_TYPE_DEBUFF_DEFENSE_EXTENSION = 60;
		public const int SUMMONER_SKILL_TYPE_DEBUFF_AGILITY_EXTENSION = 61;
		public const int SUMMONER_SKILL_TYPE_SUPPORT_RATE_UP = 62;
		public const int SUMMONER_SKILL_TYPE_TALK_SCORE_UP = 63;
		public const int SUMMONER_SKILL_TYPE_TALK_SAFETY_FAIL = 64;
		public const int SUMMONER_SKILL_TYPE_MP_FREE = 65;
		public const int SUMMONER_SKILL_TYPE_RANDOM_MIN_UP = 66;
		public const int SUMMONER_SKILL_TYPE_CURSE_EFFECT_UP = 67;
		public const int SUMMONER_SKILL_TYPE_PRESS_UP_DEAD_NUM = 68;
		public const int SUMMONER_SKILL_TYPE_COUNTER_ATTACK_RATE_UP = 69;
		/// <summary>
		/// Icon kinds AWAKEN 1 and SUPPORT 2, with NONE at 0.
		/// </summary>
		public const int SUMMONER_SKILL_ICON_TYPE_NONE = 0;
		public const int SUMMONER_SKILL_ICON_TYPE_AWAKEN = 1;
		public const int SUMMONER_SKILL_ICON_TYPE_SUPPORT = 2;
		/// <summary>
		/// Facility kinds 1 to 10, with NONE at 0.
		/// </summary>
		public const int FACILITY_TYPE_NONE = 0;
		public const int FACILITY_TYPE_GACHA = 1;
		public const int FACILITY_TYPE_BUILDUP = 2;
		public const int FACILITY_TYPE_FUSION = 3;
		public const int FACILITY_TYPE_SOCIETY = 4;
		public const int FACILITY_TYPE_PICTURES = 5;
		public const int FACILITY_TYPE_SHOP = 6;
		public const int FACILITY_TYPE_HARVEST = 7;
		public const int FACILITY_TYPE_BLEND = 8;
		public const int FACILITY_TYPE_DISPATCH = 9;
		public const int FACILITY_TYPE_DAILY_SHOP = 10;
		/// <summary>
		/// POWER_UP through MAGATAMA (2 to 7) are the BUILDUP_MENU value plus 1:
		/// BUILDUP_MENU_AWAKEN 3 pairs with FACILITY_COST_TYPE_AWAKEN 4. FUSION_2 (1) has no menu
		/// counterpart. ELOLVE is spelled as it stands.
		/// </summary>
		public const int FACILITY_COST_TYPE_NONE = 0;
		public const int FACILITY_COST_TYPE_FUSION_2 = 1;
		public const int FACILITY_COST_TYPE_POWER_UP = 2;
		public const int FACILITY_COST_TYPE_ELOLVE = 3;
		public const int FACILITY_COST_TYPE_AWAKEN = 4;
		public const int FACILITY_COST_TYPE_SKILL_LEARN = 5;
		public const int FACILITY_COST_TYPE_SKILL_POINT = 6;
		public const int FACILITY_COST_TYPE_MAGATAMA = 7;
		/// <summary>
		/// Level bonus kinds 1 to 7, with NONE at 0. The two fusion discounts name rarities 4 and
		/// 5, but their values are 5 and 6.
		/// </summary>
		public const int FACILITY_LEVEL_BONUS_TYPE_NONE = 0;
		public const int FACILITY_LEVEL_BONUS_TYPE_FUSION_RECIPE = 1;
		public const int FACILITY_LEVEL_BONUS_TYPE_FUSION_EXP = 2;
		public const int FACILITY_LEVEL_BONUS_TYPE_ENHANCE_EXP = 3;
		public const int FACILITY_LEVEL_BONUS_TYPE_SHOP_LINEUP = 4;
		public const int FACILITY_LEVEL_BONUS_TYPE_FUSION_DISCOUNT_RARITY_4 = 5;
		public const int FACILITY_LEVEL_BONUS_TYPE_FUSION_DISCOUNT_RARITY_5 = 6;
		public const int FACILITY_LEVEL_BONUS_TYPE_MAGATAMA_SELL_BONUS = 7;
		/// <summary>
		/// Build-up menus 1 to 6, with NONE at 0.
		/// </summary>
		public const int BUILDUP_MENU_NONE = 0;
		public const int BUILDUP_MENU_POWER_UP = 1;
		public const int BUILDUP_MENU_EVOLVE = 2;
		public const int BUILDUP_MENU_AWAKEN = 3;
		public const int BUILDUP_MENU_SKILL_LEARN = 4;
		public const int BUILDUP_MENU_SKILL_POINT = 5;
		public const int BUILDUP_MENU_MAGATAMA = 6;
		/// <summary>
		/// NONE 0 and MISSION_ARCHIEVED 1.
		/// </summary>
		public const int SOCIETY_OWNER_TALK_COND_NONE = 0;
		public const int SOCIETY_OWNER_TALK_COND_MISSION_ARCHIEVED = 1;
		/// <summary>
		/// FORBIDDEN is 0, so an unassigned limit reads as forbidden. The unlock kinds run 1 to 3.
		/// </summary>
		public const int FUSION_LIMIT_TYPE_FORBIDDEN = 0;
		public const int FUSION_LIMIT_TYPE_QUEST_CLEAR = 1;
		public const int FUSION_LIMIT_TYPE_GD_FLOOR_CLEAR = 2;
		public const int FUSION_LIMIT_TYPE_PICTURES_COUNT = 3;
		/// <summary>
		/// TWO is 0 and MULTI is 1.
		/// </summary>
		public const int FUSION_TYPE_TWO = 0;
		public const int FUSION_TYPE_MULTI = 1;
		/// <summary>
		/// NORMAL 0 and GREAT 1.
		/// </summary>
		public const int DAILY_SHOP_REWARD_PICKUP_TYPE_NORMAL = 0;
		public const int DAILY_SHOP_REWARD_PICKUP_TYPE_GREAT = 1;
		/// <summary>
		/// NEW is 0, STAIRS 1 and JUMP 2.
		/// </summary>
		public const int GATE_DUNGEON_ENTRY_TYPE_NEW = 0;
		public const int GATE_DUNGEON_ENTRY_TYPE_STAIRS = 1;
		public const int GATE_DUNGEON_ENTRY_TYPE_JUMP = 2;
		/// <summary>
		/// NORTH, EAST, SOUTH and WEST are 0 to 3 in that order. With this numbering, (d + 1) % 4
		/// moves to the next entry in that order and wraps from WEST (3) to NORTH (0), and (d + 2)
		/// % 4 gives the opposite direction.
		/// </summary>
		public const int GATE_DUNGEON_DIRECTION_NORTH = 0;
		public const int GATE_DUNGEON_DIRECTION_EAST = 1;
		public const int GATE_DUNGEON_DIRECTION_SOUTH = 2;
		public const int GATE_DUNGEON_DIRECTION_WEST = 3;
		/// <summary>
		/// Bit positions within a grid cell, not values. DOOR bits equal the direction value and
		/// WALL bits equal the direction plus 4, so the east wall is bit 5. Positions 0 to 20 and
		/// 32 to 48 are used, and 21 to 31 are skipped. A mask needs 1L &lt;&lt; bit with a 64-bit
		/// type: C# masks an int shift count to its low five bits, so 1 &lt;&lt; 32 evaluates to 1
		/// and would collide with bit 0.
		/// </summary>
		public const int GATE_DUNGEON_MASU_BIT_DOOR_NORTH = 0;
		public const int GATE_DUNGEON_MASU_BIT_DOOR_EAST = 1;
		public const int GATE_DUNGEON_MASU_BIT_DOOR_SOUTH = 2;
		public const int GATE_DUNGEON_MASU_BIT_DOOR_WEST = 3;
		public const int GATE_DUNGEON_MASU_BIT_WALL_NORTH = 4;
		public const int GATE_DUNGEON_MASU_BIT_WALL_EAST = 5;
		public const int GATE_DUNGEON_MASU_BIT_WALL_SOUTH = 6;
		public const int GATE_DUNGEON_MASU_BIT_WALL_WEST = 7;
		/// <summary>
		/// The corner pillars take 8 to 11 in the order NE, SE, SW, NW.
		/// </summary>
		public const int GATE_DUNGEON_MASU_BIT_PILLAR_NE = 8;
		public const int GATE_DUNGEON_MASU_BIT_PILLAR_SE = 9;
		public const int GATE_DUNGEON_MASU_BIT_PILLAR_SW = 10;
		public const int GATE_DUNGEON_MASU_BIT_PILLAR_NW = 11;
		/// <summary>
		/// The three damage-zone bits are 12 to 14, which is 11 plus
		/// GATE_DUNGEON_DAMAGE_GRID_LEVEL_1 to _3, so level 2 is bit 13.
		/// </summary>
		public const int GATE_DUNGEON_MASU_BIT_DAMAGE_ZONE_1 = 12;
		public const int GATE_DUNGEON_MASU_BIT_DAMAGE_ZONE_2 = 13;
		public const int GATE_DUNGEON_MASU_BIT_DAMAGE_ZONE_3 = 14;
		public const int GATE_DUNGEON_MASU_BIT_DARK_ZONE = 15;
		public const int GATE_DUNGEON_MASU_BIT_WARP_ZONE = 16;
		public const int GATE_DUNGEON_MASU_BIT_ROTATE_ZONE = 17;
		public const int GATE_DUNGEON_MASU_BIT_LIGHT = 18;
		public const int GATE_DUNGEON_MASU_BIT_VALID = 19;
		public const int GATE_DUNGEON_MASU_BIT_FOOT_PRINT = 20;
		/// <summary>
		/// From WALK (33) to HEAL_SPOT (40), each bit is the GATE_DUNGEON_EVENT_TYPE of the same
		/// name plus 32; BOSS is 3 as an event and bit 35. The rule stops there: DROPPED (41) has
		/// no event of that name, and SOCIAL_BOX is bit 42 against event 13.
		/// </summary>
		public const int GATE_DUNGEON_MASU_BIT_EVENT = 32;
		public const int GATE_DUNGEON_MASU_BIT_WALK = 33;
		public const int GATE_DUNGEON_MASU_BIT_BATTLE = 34;
		public const int GATE_DUNGEON_MASU_BIT_BOSS = 35;
		public const int GATE_DUNGEON_MASU_BIT_STAIRS = 36;
		public const int GATE_DUNGEON_MASU_BIT_TREASURE = 37;
		public const int GATE_DUNGEON_MASU_BIT_GATE_KEEPER = 38;
		public const int GATE_DUNGEON_MASU_BIT_SOCIAL_BATTLE = 39;
		public const int GATE_DUNGEON_MASU_BIT_HEAL_SPOT = 40;
		public const int GATE_DUNGEON_MASU_BIT_DROPPED = 41;
		public const int GATE_DUNGEON_MASU_BIT_SOCIAL_BOX = 42;
		public const int GATE_DUNGEON_MASU_BIT_SOCIAL_TRAP = 43;
		public const int GATE_DUNGEON_MASU_BIT_DRAMA = 44;
		public const int GATE_DUNGEON_MASU_BIT_INSIDE_ROOM = 45;
		public const int GATE_DUNGEON_MASU_BIT_NEW_TRAP = 46;
		public const int GATE_DUNGEON_MASU_BIT_CANCEL_TRAP = 47;
		public const int GATE_DUNGEON_MASU_BIT_GOAL = 48;
		/// <summary>
		/// Cell event kinds run 0 to 23 with no gaps, with NONE at 0. See the MASU bits above for
		/// the offset that holds only from WALK to HEAL_SPOT.
		/// </summary>
		public const int GATE_DUNGEON_EVENT_TYPE_NONE = 0;
		public const int GATE_DUNGEON_EVENT_TYPE_WALK = 1;
		public const int GATE_DUNGEON_EVENT_TYPE_BATTLE = 2;
		public const int GATE_DUNGEON_EVENT_TYPE_BOSS = 3;
		public const int GATE_DUNGEON_EVENT_TYPE_STAIRS = 4;
		public const int GATE_DUNGEON_EVENT_TYPE_TREASURE = 5;
		public const int GATE_DUNGEON_EVENT_TYPE_GATE_KEEPER = 6;
		public const int GATE_DUNGEON_EVENT_TYPE_SOCIAL_BATTLE = 7;
		public const int GATE_DUNGEON_EVENT_TYPE_HEAL_SPOT = 8;
		public const int GATE_DUNGEON_EVENT_TYPE_DAMAGE_ZONE = 9;
		public const int GATE_DUNGEON_EVENT_TYPE_WARP_ZONE = 10;
		public const int GATE_DUNGEON_EVENT_TYPE_ROTATE_ZONE = 11;
		public const int GATE_DUNGEON_EVENT_TYPE_PICK_UP = 12;
		public const int GATE_DUNGEON_EVENT_TYPE_SOCIAL_BOX = 13;
		public const int GATE_DUNGEON_EVENT_TYPE_SOCIAL_BOX_OPEN = 14;
		public const int GATE_DUNGEON_EVENT_TYPE_SOCIAL_TRAP = 15;
		public const int GATE_DUNGEON_EVENT_TYPE_DRAMA = 16;
		public const int GATE_DUNGEON_EVENT_TYPE_SOCIAL_TRAP_START = 17;
		public const int GATE_DUNGEON_EVENT_TYPE_BOSS_DEFEATED = 18;
		public const int GATE_DUNGEON_EVENT_TYPE_NEW_TRAP = 19;
		public const int GATE_DUNGEON_EVENT_TYPE_NEW_TRAP_CANCEL = 20;
		public const int GATE_DUNGEON_EVENT_TYPE_SOCIAL_BATTLE_CANCEL = 21;
		public const int GATE_DUNGEON_EVENT_TYPE_GOAL = 22;
		public const int GATE_DUNGEON_EVENT_TYPE_HEAL_STAMINA = 23;
		/// <summary>
		/// Floor event kinds 0 to 5, spelled as they stand. The TIME_LIMIT pair (4 and 5) repeats
		/// TRAP_APPEAR and TRAP_EFFECT (1 and 2) plus 3.
		/// </summary>
		public const int GATE_DUNEGON_FLOOR_EVENT_NONE = 0;
		public const int GATE_DUNEGON_FLOOR_EVENT_TRAP_APPEAR = 1;
		public const int GATE_DUNEGON_FLOOR_EVENT_TRAP_EFFECT = 2;
		public const int GATE_DUNEGON_FLOOR_EVENT_SOCIAL_BOX_APPEAR = 3;
		public const int GATE_DUNEGON_FLOOR_EVENT_TIME_LIMIT_TRAP_APPEAR = 4;
		public const int GATE_DUNEGON_FLOOR_EVENT_TIME_LIMIT_TRAP_EFFECT = 5;
		/// <summary>
		/// Heal kinds BUTTON 1 and CONTINUE 2, with NONE at 0.
		/// </summary>
		public const int GATE_DUNGEON_HEAL_TYPE_NONE = 0;
		public const int GATE_DUNGEON_HEAL_TYPE_BUTTON = 1;
		public const int GATE_DUNGEON_HEAL_TYPE_CONTINUE = 2;
		/// <summary>
		/// Levels 1 to 3, with NONE at 0. They select the DAMAGE_ZONE bits at level plus 11.
		/// </summary>
		public const int GATE_DUNGEON_DAMAGE_GRID_LEVEL_NONE = 0;
		public const int GATE_DUNGEON_DAMAGE_GRID_LEVEL_1 = 1;
		public const int GATE_DUNGEON_DAMAGE_GRID_LEVEL_2 = 2;
		public const int GATE_DUNGEON_DAMAGE_GRID_LEVEL_3 = 3;
		/// <summary>
		/// A limit of 2, not a closing sentinel.
		/// </summary>
		public const int GATE_DUNGEON_SOCIAL_BATTLE_MAX = 2;
		/// <summary>
		/// MISS 0, HIT 1 and JACKPOT 2. The key limit and the finish kinds follow.
		/// </summary>
		public const int GATE_SOCIAL_BOX_RESULT_MISS = 0;
		public const int GATE_SOCIAL_BOX_RESULT_HIT = 1;
		public const int GATE_SOCIAL_BOX_RESULT_JACKPOT = 2;
		public const int GATE_SOCIAL_BOX_KEY_MAX = 30;
		public const int GATE_SOCIAL_BOX_FINISH_NONE = 0;
		public const int GATE_SOCIAL_BOX_FINISH_CARRY_OVER = 1;
		public const int GATE_SOCIAL_BOX_FINISH_JACKPOT = 2;
		/// <summary>
		/// Successes and failures are interleaved. 0 to 2 are successes and 3 and 4 failures, but
		/// SUCCESS_NEW is 5 and FAILURE_NEW is 6, so "value &lt; 3" does not identify every
		/// success.
		/// </summary>
		public const int GATE_SOCIAL_TRAP_RESULT_TYPE_SUCCESS_HEAL = 0;
		public const int GATE_SOCIAL_TRAP_RESULT_TYPE_SUCCESS_POINT_RECOVER = 1;
		public const int GATE_SOCIAL_TRAP_RESULT_TYPE_SUCCESS_ADD_DROP = 2;
		public const int GATE_SOCIAL_TRAP_RESULT_TYPE_FAILURE_DAMAGE = 3;
		public const int GATE_SOCIAL_TRAP_RESULT_TYPE_FAILURE_CHANGE_DROP = 4;
		public const int GATE_SOCIAL_TRAP_RESULT_TYPE_SUCCESS_NEW = 5;
		public const int GATE_SOCIAL_TRAP_RESULT_TYPE_FAILURE_NEW = 6;
		/// <summary>
		/// Unlike the result types above, successes hold 0 to 2 and failures 3 to 5, so a failure
		/// equals the success of the same level plus 3.
		/// </summary>
		public const int GATE_SOCIAL_TRAP_RESULT_SUCCESS_Lv1 = 0;
		public const int GATE_SOCIAL_TRAP_RESULT_SUCCESS_Lv2 = 1;
		public const int GATE_SOCIAL_TRAP_RESULT_SUCCESS_Lv3 = 2;
		public const int GATE_SOCIAL_TRAP_RESULT_FAILURE_LV1 = 3;
		public const int GATE_SOCIAL_TRAP_RESULT_FAILURE_LV2 = 4;
		public const int GATE_SOCIAL_TRAP_RESULT_FAILURE_LV3 = 5;
		/// <summary>
		/// Trap effects 1 to 4, with NONE at 0.
		/// </summary>
		public const int GATE_SOCIAL_TRAP_EFFECT_NONE = 0;
		public const int GATE_SOCIAL_TRAP_EFFECT_TRAP_APPEAR = 1;
		public const int GATE_SOCIAL_TRAP_EFFECT_ADD_DROP = 2;
		public const int GATE_SOCIAL_TRAP_EFFECT_DELETE_DROP = 3;
		public const int GATE_SOCIAL_TRAP_EFFECT_CHANGE_DROP = 4;
		/// <summary>
		/// End reasons 1 to 5, with NONE at 0.
		/// </summary>
		public const int GATE_DUNGEON_RESULT_TYPE_NONE = 0;
		public const int GATE_DUNGEON_RESULT_TYPE_SELF_FINISHED = 1;
		public const int GATE_DUNGEON_RESULT_TYPE_DUNGEON_POINT_LESS = 2;
		public const int GATE_DUNGEON_RESULT_TYPE_BATTLE_LOSE = 3;
		public const int GATE_DUNGEON_RESULT_TYPE_TIME_FINISHED = 4;
		public const int GATE_DUNGEON_RESULT_TYPE_RESTART_CANCEL = 5;
		/// <summary>
		/// Headline kinds 1 to 7, with NONE at 0.
		/// </summary>
		public const int GATE_DUNGEON_HEADLINE_NONE = 0;
		public const int GATE_DUNGEON_HEADLINE_LOSE_BATTLE = 1;
		public const int GATE_DUNGEON_HEADLINE_LOSE_BOSS_BATTLE = 2;
		public const int GATE_DUNGEON_HEADLINE_GET_DEVIL = 3;
		public const int GATE_DUNGEON_HEADLINE_GET_MAGATAMA = 4;
		public const int GATE_DUNGEON_HEADLINE_CLEAR_FLOOR = 5;
		public const int GATE_DUNGEON_HEADLINE_FULL_MOON = 6;
		public const int GATE_DUNGEON_HEADLINE_SOCIAL_BATTLE_SUCCESS = 7;
		/// <summary>
		/// NOT_APPEAR is 0, so an unassigned keeper status reads as not appeared. ACTIVE, DEFEATED
		/// and CLOSED follow at 1 to 3.
		/// </summary>
		public const int GATE_KEEPER_STATUS_NOT_APPEAR = 0;
		public const int GATE_KEEPER_STATUS_ACTIVE = 1;
		public const int GATE_KEEPER_STATUS_DEFEATED = 2;
		public const int GATE_KEEPER_STATUS_CLOSED = 3;
		/// <summary>
		/// ATTACK is 0 and there is no NONE. DAMAGE_RANKING is 4.
		/// </summary>
		public const int GATE_KEEPER_REWARD_ATTACK = 0;
		public const int GATE_KEEPER_REWARD_ATTACK_MULTI = 1;
		public const int GATE_KEEPER_REWARD_ATTACK_RATE = 2;
		public const int GATE_KEEPER_REWARD_ATTACK_FINISH = 3;
		public const int GATE_KEEPER_REWARD_DAMAGE_RANKING = 4;
		/// <summary>
		/// Appearance triggers 1 to 4, with NONE at 0.
		/// </summary>
		public const int GATE_KEEPER_APPEAR_TYPE_NONE = 0;
		public const int GATE_KEEPER_APPEAR_TYPE_ALWAYS = 1;
		public const int GATE_KEEPER_APPEAR_TYPE_TIME_RANDOM = 2;
		public const int GATE_KEEPER_APPEAR_TYPE_DEVIL_DEFEAT = 3;
		public const int GATE_KEEPER_APPEAR_TYPE_TREASURE_OPEN = 4;
		/// <summary>
		/// APPEAR is 0, followed by ENCOUNT, ESCAPE and DEFEATED.
		/// </summary>
		public const int GATE_KEEPER_ANNOUNCE_APPEAR = 0;
		public const int GATE_KEEPER_ANNOUNCE_ENCOUNT = 1;
		public const int GATE_KEEPER_ANNOUNCE_ESCAPE = 2;
		public const int GATE_KEEPER_ANNOUNCE_DEFEATED = 3;
		/// <summary>
		/// Moon effects 1 to 4 with NONE at 0, closed by MAX 5.
		/// </summary>
		public const int GATE_DUNGEON_MOON_EFFECT_NONE = 0;
		public const int GATE_DUNGEON_MOON_EFFECT_EXP_UP = 1;
		public const int GATE_DUNGEON_MOON_EFFECT_MACCA_UP = 2;
		public const int GATE_DUNGEON_MOON_EFFECT_MAG_UP = 3;
		public const int GATE_DUNGEON_MOON_EFFECT_BONUS_DROP = 4;
		public const int GATE_DUNGEON_MOON_EFFECT_MAX = 5;
		/// <summary>
		/// HEADLINE is 0 and there is no NONE.
		/// </summary>
		public const int GATE_DUNGEON_NOTICE_TYPE_HEADLINE = 0;
		public const int GATE_DUNGEON_NOTICE_TYPE_GATE_KEEPER = 1;
		public const int GATE_DUNGEON_NOTICE_TYPE_SOCIAL_TRAP = 2;
		public const int GATE_DUNGEON_NOTICE_TYPE_SOCIAL_BOX = 3;
		/// <summary>
		/// FLOOR_START is 0. BOSS_BEFORE and BOSS_AFTER are 1 and 2 here but 3 and 4 in
		/// DRAMA_REVIVAL_TYPE, two higher.
		/// </summary>
		public const int GATE_DUNGEON_DRAMA_TYPE_FLOOR_START = 0;
		public const int GATE_DUNGEON_DRAMA_TYPE_BOSS_BEFORE = 1;
		public const int GATE_DUNGEON_DRAMA_TYPE_BOSS_AFTER = 2;
		/// <summary>
		/// Fixed cell kinds 1 to 5, with NONE at 0.
		/// </summary>
		public const int GATE_DUNGEON_FIXED_EVENT_MASU_NONE = 0;
		public const int GATE_DUNGEON_FIXED_EVENT_MASU_START = 1;
		public const int GATE_DUNGEON_FIXED_EVENT_MASU_BOSS = 2;
		public const int GATE_DUNGEON_FIXED_EVENT_MASU_HEAL_SPOT = 3;
		public const int GATE_DUNGEON_FIXED_EVENT_MASU_DROP = 4;
		public const int GATE_DUNGEON_FIXED_EVENT_MASU_SMALL_ROOM = 5;
		/// <summary>
		/// DAMAGE 1 and DARK 2, with NONE at 0.
		/// </summary>
		public const int GATE_DUNGEON_EVENT_FLOOR_TYPE_NONE = 0;
		public const int GATE_DUNGEON_EVENT_FLOOR_TYPE_DAMAGE = 1;
		public const int GATE_DUNGEON_EVENT_FLOOR_TYPE_DARK = 2;
		/// <summary>
		/// Drama commands run 0 to 30 with no gaps, with NONE at 0. The TUTORIAL* commands sit at
		/// 17 to 21 and at 24.
		/// </summary>
		public const int DRAMA_COMMAND_NONE = 0;
		public const int DRAMA_COMMAND_BG = 1;
		public const int DRAMA_COMMAND_TALK = 2;
		public const int DRAMA_COMMAND_DELTALK = 3;
		public const int DRAMA_COMMAND_NARRATION = 4;
		public const int DRAMA_COMMAND_SYSMSG = 5;
		public const int DRAMA_COMMAND_SELECTION_SET = 6;
		public const int DRAMA_COMMAND_SELECTION = 7;
		public const int DRAMA_COMMAND_PUT_IMG = 8;
		public const int DRAMA_COMMAND_EFFECT2D = 9;
		public const int DRAMA_COMMAND_TRANSITION = 10;
		public const int DRAMA_COMMAND_SHAKE_SCREEN = 11;
		public const int DRAMA_COMMAND_BGM = 12;
		public const int DRAMA_COMMAND_SE = 13;
		public const int DRAMA_COMMAND_SET3D = 14;
		public const int DRAMA_COMMAND_MOTION3D = 15;
		public const int DRAMA_COMMAND_EFFECT3D = 16;
		public const int DRAMA_COMMAND_TUTORIALFOCUS = 17;
		public const int DRAMA_COMMAND_TUTORIALENDFOCUS = 18;
		public const int DRAMA_COMMAND_TUTORIALTAP = 19;
		public const int DRAMA_COMMAND_TUTORIALSYSMSG = 20;
		public const int DRAMA_COMMAND_TUTORIALILLUSTRATED = 21;
		public const int DRAMA_COMMAND_SENDEVENT = 22;
		public const int DRAMA_COMMAND_IDLE_WAIT = 23;
		public const int DRAMA_COMMAND_TUTORIALLONGPRESS = 24;
		public const int DRAMA_COMMAND_GETSUMMONER = 25;
		public const int DRAMA_COMMAND_AWAKESUMMONER = 26;
		public const int DRAMA_COMMAND_ANIMATION = 27;
		public const int DRAMA_COMMAND_CHECKPLAYERTYPE = 28;
		public const int DRAMA_COMMAND_AUTOTALK = 29;
		public const int DRAMA_COMMAND_AUTOTALKEND = 30;
		/// <summary>
		/// QUEST is 0, CHARA 1 and BATTLE 2.
		/// </summary>
		public const int DRAMA_TYPE_QUEST = 0;
		public const int DRAMA_TYPE_CHARA = 1;
		public const int DRAMA_TYPE_BATTLE = 2;
		/// <summary>
		/// DRAMA_TIMING_* and ADV_TIMING_* have identical values, 0 to 2 with MAX 3, so either
		/// group can be compared with the other. Both contain ON_BATTLE as 2, after AFTER_BATTLE.
		/// </summary>
		public const int DRAMA_TIMING_BEFORE_BATTLE = 0;
		public const int DRAMA_TIMING_AFTER_BATTLE = 1;
		public const int DRAMA_TIMING_ON_BATTLE = 2;
		public const int DRAMA_TIMING_MAX = 3;
		public const int ADV_TIMING_BEFORE_BATTLE = 0;
		public const int ADV_TIMING_AFTER_BATTLE = 1;
		public const int ADV_TIMING_ON_BATTLE = 2;
		public const int ADV_TIMING_MAX = 3;
		/// <summary>
		/// Notification kinds 1 to 18, with NONE at 0. See EVENT_TYPE for the one-lower and
		/// two-lower correspondences.
		/// </summary>
		public const int NOTIFICATION_TYPE_NONE = 0;
		public const int NOTIFICATION_TYPE_EXP_BOOSTER = 1;
		public const int NOTIFICATION_TYPE_GOLD_BOOSTER = 2;
		public const int NOTIFICATION_TYPE_MAGATAMA_ENHANCE = 3;
		public const int NOTIFICATION_TYPE_MAGATAMA_FREE = 4;
		public const int NOTIFICATION_TYPE_SIGNAL_SCANNER = 5;
		public const int NOTIFICATION_TYPE_ALL_AWAKEN_QUEST_OPEN = 6;
		public const int NOTIFICATION_TYPE_AWAKEN_MATERIAL_DROP_UP = 7;
		public const int NOTIFICATION_TYPE_SECRET_QUEST_OPEN = 8;
		public const int NOTIFICATION_TYPE_MAGATAMA_RELEASE = 9;
		public const int NOTIFICATION_TYPE_MAGATAMA_DISCOUNT = 10;
		public const int NOTIFICATION_TYPE_PVP_COIN_UP = 11;
		public const int NOTIFICATION_TYPE_GD_STAMINA_UP = 12;
		public const int NOTIFICATION_TYPE_EXP_UP = 13;
		public const int NOTIFICATION_TYPE_GOLD_UP = 14;
		public const int NOTIFICATION_TYPE_MAG_UP = 15;
		public const int NOTIFICATION_TYPE_TALK_OPEN_UP = 16;
		public const int NOTIFICATION_TYPE_TALK_BOOSTER = 17;
		public const int NOTIFICATION_TYPE_PACK_EFFECT = 18;
		/// <summary>
		/// EFFECT_END is 0 and EVENT_END is 1.
		/// </summary>
		public const int NOTIFICATION_DELETE_TYPE_EFFECT_END = 0;
		public const int NOTIFICATION_DELETE_TYPE_EVENT_END = 1;
		/// <summary>
		/// DELETED is 0, so an unassigned notification state reads as deleted. ACTIVE is 2, the
		/// highest value.
		/// </summary>
		public const int NOTIFICATION_STATE_DELETED = 0;
		public const int NOTIFICATION_STATE_CHECKED = 1;
		public const int NOTIFICATION_STATE_ACTIVE = 2;
		/// <summary>
		/// ITEM is 0, EVENT 1 and PACK 2.
		/// </summary>
		public const int NOTIFICATION_CATEGORY_ITEM = 0;
		public const int NOTIFICATION_CATEGORY_EVENT = 1;
		public const int NOTIFICATION_CATEGORY_PACK = 2;
		/// <summary>
		/// Display places 1 to 4, with NONE at 0.
		/// </summary>
		public const int NOTIFICATION_DISP_NONE = 0;
		public const int NOTIFICATION_DISP_HOME = 1;
		public const int NOTIFICATION_DISP_BATTLE = 2;
		public const int NOTIFICATION_DISP_BUILDUP = 3;
		public const int NOTIFICATION_DISP_MAGATAMA = 4;
		/// <summary>
		/// Scene ids 1 to 4, with NONE at 0.
		/// </summary>
		public const int SCENE_ID_NONE = 0;
		public const int SCENE_ID_SHOP = 1;
		public const int SCENE_ID_EVENT = 2;
		public const int SCENE_ID_MAP = 3;
		public const int SCENE_ID_SOCIETYMISSION = 4;
		/// <summary>
		/// DEFAULT is 0, and the triggers run 1 to 13, closed by MAX 14.
		/// </summary>
		public const int ACTIVITY_TRIGGER_USER_DEFAULT = 0;
		public const int ACTIVITY_TRIGGER_USER_DUNGEON_CLEAR = 1;
		public const int ACTIVITY_TRIGGER_USER_DUNGEON_LOSE = 2;
		public const int ACTIVITY_TRIGGER_USER_BOSS_LOSE = 3;
		public const int ACTIVITY_TRIGGER_USER_BOSS_DEFEAT = 4;
		public const int ACTIVITY_TRIGGER_USER_RANK_UP = 5;
		public const int ACTIVITY_TRIGGER_USER_GATE_DUNGEON_CLEAR = 6;
		public const int ACTIVITY_TRIGGER_USER_GATE_KEEPER_ENCOUNT = 7;
		public const int ACTIVITY_TRIGGER_USER_GATE_KEEPER_LOSE = 8;
		public const int ACTIVITY_TRIGGER_USER_GATE_KEEPER_DEFEAT = 9;
		public const int ACTIVITY_TRIGGER_USER_DEVIL_TALK_SUCCESS = 10;
		public const int ACTIVITY_TRIGGER_USER_RARE_DEVIL_ENCOUNT = 11;
		public const int ACTIVITY_TRIGGER_USER_RARE_DEVIL_GET = 12;
		public const int ACTIVITY_TRIGGER_USER_RARE_DEVIL_TALK_FAIL = 13;
		public const int ACTIVITY_TRIGGER_USER_MAX = 14;
		/// <summary>
		/// ENABLE is 0, so an unassigned reaction status reads as enabled. DISABLE is 2.
		/// </summary>
		public const int ACTIVITY_REACTION_STATUS_ENABLE = 0;
		public const int ACTIVITY_REACTION_STATUS_RECEIVED = 1;
		public const int ACTIVITY_REACTION_STATUS_DISABLE = 2;
		/// <summary>
		/// A true upgrade at level 9 falls within the 15-level maximum.
		/// </summary>
		public const int MAGATAMA_MAX_LEVEL = 15;
		public const int MAGATAMA_TRUE_UPGRADE_LEVEL = 9;
		/// <summary>
		/// Parts 1 to 5 with NONE at 0, closed by MAX 6. An array sized by MAX keeps an unused slot
		/// 0.
		/// </summary>
		public const int MAGATAMA_PARTS_NONE = 0;
		public const int MAGATAMA_PARTS_HEAD = 1;
		public const int MAGATAMA_PARTS_RIGHT_ARM = 2;
		public const int MAGATAMA_PARTS_LEFT_ARM = 3;
		public const int MAGATAMA_PARTS_BODY = 4;
		public const int MAGATAMA_PARTS_LEG = 5;
		public const int MAGATAMA_PARTS_MAX = 6;
		/// <summary>
		/// From 1 to 10 the effects come in ADD and MUL pairs, odd for ADD and even for MUL;
		/// PHY_DEF_ADD is 5 and PHY_DEF_MUL is 6. The pattern ends at 11, where PHY_HIT_MUL is odd.
		/// MAX is 21.
		/// </summary>
		public const int MAGATAMA_EFFECT_NONE = 0;
		public const int MAGATAMA_EFFECT_HP_ADD = 1;
		public const int MAGATAMA_EFFECT_HP_MUL = 2;
		public const int MAGATAMA_EFFECT_PHY_ATK_ADD = 3;
		public const int MAGATAMA_EFFECT_PHY_ATK_MUL = 4;
		public const int MAGATAMA_EFFECT_PHY_DEF_ADD = 5;
		public const int MAGATAMA_EFFECT_PHY_DEF_MUL = 6;
		public const int MAGATAMA_EFFECT_MAG_ATK_ADD = 7;
		public const int MAGATAMA_EFFECT_MAG_ATK_MUL = 8;
		public const int MAGATAMA_EFFECT_MAG_DEF_ADD = 9;
		public const int MAGATAMA_EFFECT_MAG_DEF_MUL = 10;
		public const int MAGATAMA_EFFECT_PHY_HIT_MUL = 11;
		public const int MAGATAMA_EFFECT_PHY_HIT_EVA_MUL = 12;
		public const int MAGATAMA_EFFECT_STATUS_HIT_MUL = 13;
		public const int MAGATAMA_EFFECT_STATUS_HIT_EVA_MUL = 14;
		public const int MAGATAMA_EFFECT_PARTY_SPD_MUL = 15;
		public const int MAGATAMA_EFFECT_CRITICAL_MUL = 16;
		public const int MAGATAMA_EFFECT_MP_NATURAL_RECOVERTY = 17;
		public const int MAGATAMA_EFFECT_ABNORMALITY_INVALID = 18;
		public const int MAGATAMA_EFFECT_RECOVERY_MUL = 19;
		public const int MAGATAMA_EFFECT_ORDER_CHANGE = 20;
		public const int MAGATAMA_EFFECT_MAX = 21;
		/// <summary>
		/// MAIN 0, SUB 1 and OPT1 to OPT3 at 2 to 4, closed by MAX 5.
		/// </summary>
		public const int MAGATAMA_EFFECT_SLOT_MAIN = 0;
		public const int MAGATAMA_EFFECT_SLOT_SUB = 1;
		public const int MAGATAMA_EFFECT_SLOT_OPT1 = 2;
		public const int MAGATAMA_EFFECT_SLOT_OPT2 = 3;
		public const int MAGATAMA_EFFECT_SLOT_OPT3 = 4;
		public const int MAGATAMA_EFFECT_SLOT_MAX = 5;
		/// <summary>
		/// QUEST_CLEAR 1 and ORDER_CLEAR 2, with NONE at 0.
		/// </summary>
		public const int PVP_RIVAL_APPEAR_TYPE_NONE = 0;
		public const int PVP_RIVAL_APPEAR_TYPE_QUEST_CLEAR = 1;
		public const int PVP_RIVAL_APPEAR_TYPE_ORDER_CLEAR = 2;
		/// <summary>
		/// FAILED 1, SUCCESS 2 and DISABLE 3, with NONE at 0.
		/// </summary>
		public const int PVP_REVENGE_STATUS_NONE = 0;
		public const int PVP_REVENGE_STATUS_FAILED = 1;
		public const int PVP_REVENGE_STATUS_SUCCESS = 2;
		public const int PVP_REVENGE_STATUS_DISABLE = 3;
		/// <summary>
		/// Tiers rise from BRONZE 1 to LEGEND 5, with NONE at 0.
		/// </summary>
		public const int PVP_TIER_TYPE_NONE = 0;
		public const int PVP_TIER_TYPE_BRONZE = 1;
		public const int PVP_TIER_TYPE_SILVER = 2;
		public const int PVP_TIER_TYPE_GOLD = 3;
		public const int PVP_TIER_TYPE_DIAMOND = 4;
		public const int PVP_TIER_TYPE_LEGEND = 5;
		/// <summary>
		/// NORMAL 0, SMALL_BOSS 1, BOSS 2.
		/// </summary>
		public const int TOWER_FLOOR_TYPE_NORMAL = 0;
		public const int TOWER_FLOOR_TYPE_SMALL_BOSS = 1;
		public const int TOWER_FLOOR_TYPE_BOSS = 2;
		/// <summary>
		/// Each USE entry is the WITHOUT entry of the same subject plus 3: WITHOUT_HEAL 2 pairs
		/// with USE_HEAL 5. ALIVE_ALL is 7.
		/// </summary>
		public const int BATTLE_MISSION_TYPE_ATTRIBUTE_FINISH = 0;
		public const int BATTLE_MISSION_TYPE_WITHOUT_ATTRIBUTE = 1;
		public const int BATTLE_MISSION_TYPE_WITHOUT_HEAL = 2;
		public const int BATTLE_MISSION_TYPE_WITHOUT_ITEM = 3;
		public const int BATTLE_MISSION_TYPE_USE_ATTRIBUTE = 4;
		public const int BATTLE_MISSION_TYPE_USE_HEAL = 5;
		public const int BATTLE_MISSION_TYPE_USE_ITEM = 6;
		public const int BATTLE_MISSION_TYPE_ALIVE_ALL = 7;
		/// <summary>
		/// OFF 0 and ON 1 match Convert.ToInt32 of false and true.
		/// </summary>
		public const int PUSH_OFF = 0;
		public const int PUSH_ON = 1;
		public const int PUSH_TYPE_GATE_DUNGEON_OPEN = 0;
		public const int PUSH_TYPE_COMEBACK = 1;
		/// <summary>
		/// A single lot category at 0.
		/// </summary>
		public const int LOT_CATEGORY_BOX_MAGATAMA = 0;
		public const int APPS_FLYER_OTHERS = 0;
		public const int APPS_FLYER_QUEST_CLEAR = 1;
		public const int APPS_FLYER_GATE_DUNGEON = 2;
		/// <summary>
		/// MAGNETITE 0, MACCA 1, STAMINA 2.
		/// </summary>
		public const int REPORT_RESOURCE_MAGNETITE = 0;
		public const int REPORT_RESOURCE_MACCA = 1;
		public const int REPORT_RESOURCE_STAMINA = 2;
		/// <summary>
		/// Intentions 0 to 2, closed by MAX 3.
		/// </summary>
		public const int GUILD_INTENTION_ACTIVE = 0;
		public const int GUILD_INTENTION_MODESTLY = 1;
		public const int GUILD_INTENTION_CHILL = 2;
		public const int GUILD_INTENTION_MAX = 3;
		/// <summary>
		/// OPEN is 0, so an unassigned guild reads as open. CLOSE is 1 and MAX is 2.
		/// </summary>
		public const int GUILD_OPEN_TYPE_OPEN = 0;
		public const int GUILD_OPEN_TYPE_CLOSE = 1;
		public const int GUILD_OPEN_TYPE_MAX = 2;
		/// <summary>
		/// The MISSION_STATE numbering with LOCKED added at 3.
		/// </summary>
		public const int SUMMONER_AWAKEN_STATUS_PROGRESS = 0;
		public const int SUMMONER_AWAKEN_STATUS_ACHIEVED = 1;
		public const int SUMMONER_AWAKEN_STATUS_RECEIVED = 2;
		public const int SUMMONER_AWAKEN_STATUS_LOCKED = 3;
		/// <summary>
		/// Awakening kinds 1 to 3, with NONE at 0.
		/// </summary>
		public const int SUMMONER_AWAKEN_TYPE_NONE = 0;
		public const int SUMMONER_AWAKEN_TYPE_OPEN = 1;
		public const int SUMMONER_AWAKEN_TYPE_MISSION = 2;
		public const int SUMMONER_AWAKEN_TYPE_QUEST = 3;
		/// <summary>
		/// Standalone guild text and list limits. The name allows 16, half of the 32 allowed for
		/// the summary and the report.
		/// </summary>
		public const int GUILD_NAME_LENGTH_MAX = 16;
		public const int GUILD_SUMMARY_LENGTH_MAX = 32;
		public const int GUILD_MEMBER_MAX = 30;
		public const int GUILD_ACTIVITY_LIST_MAX = 10;
		public const int GUILD_LOG_LIST_MAX = 10;
		public const int GUILD_REPORT_LENGTH_MAX = 32;
		public const int GUILD_REPORT_LIST_MAX = 10;
		/// <summary>
		/// NOT_JOINED is 0. LEADER is 5 here but GUILD_POSITION_LEADER is 2, so a state and a
		/// position with the same name are different numbers.
		/// </summary>
		public const int GUILD_STATE_NOT_JOINED = 0;
		public const int GUILD_STATE_JOINED = 1;
		public const int GUILD_STATE_DISBANDED = 2;
		public const int GUILD_STATE_REMOVED = 3;
		public const int GUILD_STATE_ACCEPTED = 4;
		public const int GUILD_STATE_LEADER = 5;
		public const int GUILD_POSITION_NONE = 0;
		public const int GUILD_POSITION_MEMBER = 1;
		public const int GUILD_POSITION_LEADER = 2;
		/// <summary>
		/// HARD is 0 and EASY is 2, so these values fall as the names grow easier.
		/// </summary>
		public const int GUILD_STYLE_HARD = 0;
		public const int GUILD_STYLE_NORMAL = 1;
		public const int GUILD_STYLE_EASY = 2;
		/// <summary>
		/// FREE is 0, so an unassigned entry rule reads as free entry. REQUIRE is 1.
		/// </summary>
		public const int GUILD_ENTRY_FREE = 0;
		public const int GUILD_ENTRY_REQUIRE = 1;
		/// <summary>
		/// Log kinds 1 to 5, with NONE at 0.
		/// </summary>
		public const int GUILD_LOG_TYPE_NONE = 0;
		public const int GUILD_LOG_TYPE_JOIN = 1;
		public const int GUILD_LOG_TYPE_LEAVE = 2;
		public const int GUILD_LOG_TYPE_REMOVE = 3;
		public const int GUILD_LOG_TYPE_LEADER_SET = 4;
		public const int GUILD_LOG_TYPE_REPORT_UPDATE = 5;
		/// <summary>
		/// Scenario kinds 1 to 5, with NONE at 0. See SCENARIO_TYPE for a different numbering of
		/// main and event.
		/// </summary>
		public const int DRAMA_SCENARIO_TYPE_NONE = 0;
		public const int DRAMA_SCENARIO_TYPE_MAIN_STORY = 1;
		public const int DRAMA_SCENARIO_TYPE_GATE_DUNGEON = 2;
		public const int DRAMA_SCENARIO_TYPE_CHARACTER_STORY = 3;
		public const int DRAMA_SCENARIO_TYPE_TUTORIAL = 4;
		public const int DRAMA_SCENARIO_TYPE_EVENT = 5;
		/// <summary>
		/// Revival points 1 to 4, with NONE at 0.
		/// </summary>
		public const int DRAMA_REVIVAL_TYPE_NONE = 0;
		public const int DRAMA_REVIVAL_TYPE_ENTRY = 1;
		public const int DRAMA_REVIVAL_TYPE_RESULT = 2;
		public const int DRAMA_REVIVAL_TYPE_BOSS_BEFORE = 3;
		public const int DRAMA_REVIVAL_TYPE_BOSS_AFTER = 4;
		/// <summary>
		/// NORMAL is 0, so an unassigned message type reads as a normal message. SYSTEM_GUILD is 3.
		/// </summary>
		public const int CHAT_MESSAGE_TYPE_NORMAL = 0;
		public const int CHAT_MESSAGE_TYPE_GACHA = 1;
		public const int CHAT_MESSAGE_TYPE_SECRET_QUEST = 2;
		public const int CHAT_MESSAGE_TYPE_SYSTEM_GUILD = 3;
	}
}
