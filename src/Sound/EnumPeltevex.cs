/*
 * Cue numbers for sound playback, one enum per group. Each enum pairs its cue members with a
 * CUENUM member whose value equals the count of the other members. The single-cue music enums each
 * hold one cue numbered 0 with CUENUM 1, and SE_BTL_SKL_CMN holds 295 sparse cue numbers with
 * CUENUM 295. Because CUENUM is an ordinary member, Enum.GetValues and Enum.GetNames return it
 * alongside the cues, so code that walks every member has to skip it by name.
 */
namespace Peltevex.Sound {
    /// <summary>
    /// Like every music enum below, this one has a member with the same name as the type, which C#
    /// allows, so a cue is written in full as BGM_BTL_BOSS.BGM_BTL_BOSS.
    /// </summary>
    public enum BGM_BTL_BOSS {
        /// <summary>
        /// CUENUM = 1 matches the one cue below, and because the cue starts at 0 with no gaps it
        /// also works as an exclusive upper bound; that does not hold for SE_BTL_SKL_CMN.
        /// </summary>
        CUENUM = 1,
        /// <summary>
        /// Being 0, this cue is also default(BGM_BTL_BOSS), so an unassigned field or array slot of
        /// this type already names it.
        /// </summary>
        BGM_BTL_BOSS = 0,
    }
    public enum BGM_BTL_NORMAL {
        CUENUM = 1,
        BGM_BTL_NORMAL = 0,
    }
    public enum BGM_DRAMA_DANGER {
        CUENUM = 1,
        BGM_DRAMA_DANGER = 0,
    }
    public enum BGM_DRAMA_QUIET {
        CUENUM = 1,
        BGM_DRAMA_QUIET = 0,
    }
    public enum BGM_DRAMA_SADLY {
        CUENUM = 1,
        BGM_DRAMA_SADLY = 0,
    }
    public enum BGM_DRAMA_SEARCH {
        CUENUM = 1,
        BGM_DRAMA_SEARCH = 0,
    }
    public enum BGM_DRAMA_UNQUIET {
        CUENUM = 1,
        BGM_DRAMA_UNQUIET = 0,
    }
    public enum BGM_FACILITY {
        CUENUM = 1,
        BGM_FACILITY = 0,
    }
    public enum BGM_FUSION {
        CUENUM = 1,
        BGM_FUSION = 0,
    }
    public enum BGM_GD {
        CUENUM = 1,
        BGM_GD = 0,
    }
    public enum BGM_HOME {
        CUENUM = 1,
        BGM_HOME = 0,
    }
    public enum BGM_MAP {
        CUENUM = 1,
        BGM_MAP = 0,
    }
    public enum BGM_OP {
        CUENUM = 1,
        BGM_OP = 0,
    }
    public enum BGM_PARK {
        CUENUM = 1,
        BGM_PARK = 0,
    }
    public enum BGM_RESULT {
        CUENUM = 1,
        BGM_RESULT = 0,
    }
    public enum BGM_SHOP {
        CUENUM = 1,
        BGM_SHOP = 0,
    }
    /// <summary>
    /// Last of the single-cue music enums; any further group keeps the shared pattern only if its
    /// CUENUM equals its cue count and its single cue is 0.
    /// </summary>
    public enum BGM_TITLE {
        CUENUM = 1,
        BGM_TITLE = 0,
    }
    /// <summary>
    /// Cue numbers here are sparse and rise strictly in declaration order from 0 to 2105, so each
    /// value is unique and Enum.ToString maps every value back to one name, but the values cannot
    /// index an array sized by CUENUM.
    /// </summary>
    public enum SE_BTL_SKL_CMN {
        /// <summary>
        /// 295 is the number of cue members below, not the largest cue, and it falls in the gap
        /// between DESOLETO_INVOKE 290 and AGI_HIT 300, so it collides with no cue value; adding or
        /// removing a cue keeps the count right only if this is updated.
        /// </summary>
        CUENUM = 295,
        /// <summary>
        /// As the member with value 0, this is what default(SE_BTL_SKL_CMN) reads as.
        /// </summary>
        SLASH_INVOKE = 0,
        BITE_INVOKE = 25,
        SLASH_HIT = 100,
        FATALSWORD_HIT = 101,
        BERSERKERGOD_HIT = 102,
        MEGATONRAID_HIT = 103,
        GODHAND_HIT = 104,
        CLEAVE_HIT = 105,
        HERACULESSTRIKE_HIT = 106,
        HADESBLAST_HIT = 107,
        VORPALBLADE_HIT = 108,
        LUNGE_HIT = 110,
        ONIKAGURA_HIT = 111,
        MORTALJIHAD_HIT = 112,
        HEATWAVE_HIT = 113,
        TITANOMACHIA_HIT = 115,
        BERSERK_HIT = 116,
        TEMPESTSLASH_HIT = 120,
        DARKSWORD_HIT = 124,
        BITE_HIT = 125,
        ROUND_HIT = 126,
        FRENZIEDCHOMP_HIT = 127,
        CLAW_HIT = 129,
        TOXICSTING_HIT = 130,
        BINDINGCLAW_HIT = 131,
        CLEAVE_GROUP = 132,
        HERACULESSTRIKE_GROUP = 133,
        VORPALBLADE_GROUP = 134,
        GIGANTOMACHIA_GROUP = 135,
        HEATWAVE_HIT_CENTER = 136,
        MEGATONPRESS_GROUP = 137,
        TITANOMACHIA_CENTER = 138,
        BERSERK_GROUP = 139,
        DEATHBOUND_CENTER = 140,
        MADNESSNAILS_GROUP = 141,
        NIHILCLA_GROUP = 142,
        TEMPESTSLASH_GROUP = 143,
        MYRIADARROWS_GROUP = 144,
        DESPERATIONBLOW_HIT = 145,
        DESPERATIONBLOW_HIT_CASTER = 146,
        /// <summary>
        /// Many _INVOKE members sit exactly 100 below a _HIT with the same prefix, e.g. AGI_INVOKE
        /// 200 and AGI_HIT 300, or ENERGYDRAIN_INVOKE 277 and ENERGYDRAIN_HIT 377. The rule is not
        /// general, since FIREOFSINAI_INVOKE is 804 but FIREOFSINAI_HIT is 905 and MENTALLEAKS_HIT
        /// is 1411, so each value has to be looked up rather than derived by adding 100.
        /// </summary>
        AGI_INVOKE = 200,
        AGIDYNE_INVOKE = 202,
        FIREBREATH_INVOKE = 207,
        BUFUDYNE_INVOKE = 211,
        ICEBREATH_INVOKE = 216,
        ZIODYNE_INVOKE = 220,
        ZANDYNE_INVOKE = 229,
        WINDBREATH_INVOKE = 234,
        HAMAON_INVOKE = 237,
        MUDOON_INVOKE = 246,
        HELLGAZE_INVOKE = 248,
        EVILGAZE_INVOKE = 252,
        TOXICCLOUD_INVOKE = 258,
        SHIBABOO_INVOKE = 259,
        BINDINGCRY_INVOKE = 263,
        SEXYDANCE_INVOKE = 268,
        WHITENOISE_INVOKE = 273,
        ENERGYDRAIN_INVOKE = 277,
        MEGIDORAON_INVOKE = 281,
        SEAOFCHAOS_INVOKE = 282,
        JUDGEMENT_INVOKE = 283,
        MENTALLEAKS_INVOKE = 284,
        ENVO_INVOKE = 285,
        DESOLETO_INVOKE = 290,
        AGI_HIT = 300,
        AGIDYNE_HIT = 302,
        TRISAGION_HIT = 303,
        FIREBREATH_HIT = 307,
        HELLSFIRE_HIT = 308,
        BUFU_HIT = 309,
        BUFULA_HIT = 310,
        BUFUDYNE_HIT = 311,
        COLDWORLD_HIT = 312,
        ICEBREATH_HIT = 316,
        GLACIALBLAST_HIT = 317,
        ZIO_HIT = 318,
        ZIONGA_HIT = 319,
        ZIODYNE_HIT = 320,
        THUNDERREIGN_HIT = 321,
        SHOCK_HIT = 325,
        BOLTSTORM_HIT = 326,
        ZAN_HIT = 327,
        ZANDYNE_HIT = 329,
        DEADLYWIND_HIT = 330,
        WINDBREATH_HIT = 334,
        TWISTER_HIT = 335,
        HAMA_HIT = 336,
        HAMAON_HIT = 337,
        HAMADYNE_HIT = 338,
        JUDGETHUNDER_HIT = 339,
        JUDGEMENTLIGHT_HIT = 343,
        NEMESIS_HIT = 344,
        MUDO_HIT = 345,
        MUDOON_HIT = 346,
        MUDODYNE_HIT = 347,
        HELLGAZE_HIT = 348,
        EVILGAZE_HIT = 352,
        PURGATORY_HIT = 353,
        POISMA_HIT = 354,
        POISMAON_HIT = 355,
        TOXICCLOUD_HIT = 358,
        SHIBABOO_HIT = 359,
        SHIBABOON_HIT = 360,
        BINDVOICE_HIT = 363,
        MARINKARIN_HIT = 364,
        MARINKARION_HIT = 365,
        SEXYDANCE_HIT = 368,
        MAKAJAM_HIT = 369,
        MAKAJAMON_HIT = 370,
        WHITENOISE_HIT = 373,
        LIFEDRAIN_HIT = 374,
        DEATHTOUCH_HIT = 375,
        MANADRAIN_HIT = 376,
        ENERGYDRAIN_HIT = 377,
        SOULDRAIN_HIT = 378,
        /// <summary>
        /// The enum has no Flags attribute, and members ending in _GROUP, _CENTER or _CASTER are
        /// distinct cue numbers rather than bits, so a variant is chosen by its own member. For
        /// example, ENERGYDRAIN_HIT is 377 and ENERGYDRAIN_HIT_CASTER is 393.
        /// </summary>
        MEGIDO_HIT_GROUP = 379,
        MEGIDOLA_HIT_GROUP = 380,
        MEGIDORAON_HIT_GROUP = 381,
        TOXICCLOUD_HIT_CENTER = 385,
        JUDGEMENT_GROUP = 386,
        BOLTSTORM_GROUP = 387,
        FIREBREATH_HIT_CENTER = 388,
        SEAOFCHAOS_HIT_GROUP = 389,
        LIFEDRAIN_HIT_CASTER = 390,
        DEATHTOUCH_HIT_CASTER = 391,
        MANADRAIN_HIT_CASTER = 392,
        ENERGYDRAIN_HIT_CASTER = 393,
        SOULDRAIN_HIT_CASTER = 394,
        WHITENOISE_HIT_GROUP = 395,
        SEXYDANCE_HIT_GROUP = 396,
        BINDIGNCRY_HIT_CENTER = 397,
        THUNDERCLAP_HIT = 398,
        DIARAHAN_INVOKE = 403,
        DIA_HIT = 500,
        DIARAHAN_HIT = 503,
        POSUMUDI_HIT = 509,
        CHARMDI_HIT = 515,
        RECARM_HIT = 520,
        SAMARECARM_HIT = 521,
        RECARMDRA_HIT = 522,
        RECARMDRA_GROUP = 531,
        CURSEDI_HIT = 532,
        WEAKDI_HIT = 533,
        WARCRY_INVOKE = 616,
        POWERCHARGE_INVOKE = 625,
        CONCENTRATE_INVOKE = 626,
        REBELLION_INVOKE = 627,
        DISCHORD_INVOKE = 628,
        SABATOMA_INVOKE = 629,
        TARUKAJA_HIT = 700,
        TARUNDA_HIT = 706,
        DEKAJA_HIT = 712,
        WARCRY_HIT = 716,
        ACIDBREATH_HIT = 717,
        FOGBREATH_HIT = 718,
        TETRAJA_HIT = 720,
        TETRAKARN_HIT = 721,
        MAKARAKARN_HIT = 722,
        TETRABREAK_HIT = 723,
        MAKARABREAK_HIT = 724,
        POWERCHARGE_HIT = 725,
        CONCENTRATE_HIT = 726,
        REBELLION_HIT = 727,
        DISCHORD_HIT = 728,
        BEASTEYE_HIT = 730,
        LUSTERCAND_GROUP = 733,
        DEBILITATE_HIT_GROUP = 734,
        SABATOMA_HIT_GROUP = 735,
        ACIDBREATH_CENTER = 736,
        FOGBREATH_HIT_CENTER = 737,
        BATON_HIT = 738,
        BARRIER_HIT = 740,
        LYDIA_HIT = 741,
        BARRIERBREAK_HIT = 742,
        LYDIABREAKDI_HIT = 743,
        PRALAYA_INVOKE = 800,
        GODARROW_INVOKE = 802,
        BARONDANCE_INVOKE = 803,
        FIREOFSINAI_INVOKE = 804,
        TESTOFHATE_INVOKE = 805,
        AMANOMURAKUMONOTURUGI_INVOKE = 806,
        DIE_INVOKE = 807,
        APOCALYPSE_INVOKE = 808,
        SEACATTLE_INVOKE = 809,
        HASSOUTOBI_INVOKE = 810,
        GNOLNIR_INVOKE = 811,
        GEBULG_INVOKE = 812,
        MORNINGSTAR_INVOKE = 813,
        HELLBUTT_INVOKE = 814,
        RAGNAROK_INVOKE = 815,
        DESCENT_INVOKE = 817,
        ALLURE_INVOKE = 818,
        GREATCOLDWORLD_INVOKE = 819,
        GLUTTONY_INVOKE = 820,
        GUNGNIR_INVOKE = 821,
        REDZONE_INVOKE = 822,
        GODBOW_INVOKE = 823,
        BINDINGBITE_INVOKE = 829,
        GREATMISTYBLADE_INVOKE = 830,
        ORLEANPRAYER_INVOKE = 831,
        MAGICKARN_INVOKE = 832,
        BRAHMASTRA_INVOKE = 833,
        MAMUDOJUON_INVOKE = 834,
        /// <summary>
        /// GODARROW_HIT 902 follows the +100 pattern from GODARROW_INVOKE 802, while neighbours
        /// drift from it, e.g. PRALAYA_INVOKE 800 against PRALAYA_HIT_GROUP 909.
        /// </summary>
        GODARROW_HIT = 902,
        BARONDANCE_HIT = 903,
        BARONDANCE_HIT_GROUP = 904,
        FIREOFSINAI_HIT = 905,
        FIREOFSINAI_HIT_GROUP = 906,
        TESTOFHATE_HIT_GROUP = 908,
        PRALAYA_HIT_GROUP = 909,
        AMANOMURAKUMONOTURUGI_HIT = 910,
        DIE_HIT = 911,
        APOCALYPSE_HIT_GROUP = 912,
        SEACATTLE_HIT = 913,
        SEACATTLE_HIT_GROUP = 914,
        HASSOUTOBI_HIT = 915,
        HASSOUTOBI_HIT_GROUP = 916,
        GNOLNIR_HIT = 917,
        GNOLNIR_HIT_GROUP = 918,
        GEBULG_HIT = 919,
        GEBULG_HIT_GROUP = 920,
        MORNINGSTAR_HIT_GROUP = 922,
        HELLBUTT_HIT = 923,
        HELLBUTT_HIT_GROUP = 924,
        RAGNAROK_HIT = 925,
        DESCENT_HIT = 928,
        DESCENT_HIT_GROUP = 929,
        ALLURE_HIT = 930,
        ALLURE_HIT_GROUP = 931,
        GREATCOLDWORLD_HIT = 932,
        GREATCOLDWORLD_HIT_GROUP = 933,
        GLUTTONY_HIT = 934,
        GLUTTONY_HIT_GROUP = 935,
        GUNGNIR_HIT_GROUP = 937,
        REDZONE_HIT = 938,
        REDZONE_HIT_GROUP = 939,
        GODBOW_HIT = 940,
        KASUMISLASH_HIT = 943,
        BINDINGBITE_HIT = 947,
        GREATMISTYBLADE_HIT = 948,
        GREATMISTYBLADE_HIT_GROUP = 949,
        ORLEANPRAYER_HIT = 950,
        MAGICKARN_HIT = 951,
        BRAHMASTRA_HIT = 952,
        BRAHMASTRA_HIT_CENTER = 953,
        MAMUDOJUON_HIT_GROUP = 954,
        /// <summary>
        /// Values jump from 954 to 1116 here and again to 1305 and 1400 below. Casting an integer
        /// that falls in a gap yields an unnamed value, for which Enum.IsDefined is false and
        /// ToString returns just the number.
        /// </summary>
        PVPDAMAGE_HIT = 1116,
        PVPDAMAGE_HIT_GROUP = 1117,
        DISPOISON_HIT = 1305,
        DISCHARM_HIT = 1306,
        DISCLOSE_HIT = 1307,
        DISBIND_HIT = 1308,
        REVIVALBEAD_HIT = 1309,
        BALMOFRISING_HIT = 1310,
        PURGATORY_HIT_GROUP = 1400,
        EVILGAZE_HIT_GROUP = 1401,
        NEMESIS_HIT_GROUP = 1403,
        WINDBREATH_HIT_CENTER = 1404,
        TWISTER_GROUP = 1405,
        SHOCK_GROUP = 1406,
        ICEBREATH_HIT_CENTER = 1407,
        GLACIALBLAST_GROUP = 1408,
        HELLFIRE_GROUP = 1409,
        JUDGEMENTLIGHT_HIT_GROUP = 1410,
        MENTALLEAKS_HIT = 1411,
        ENVO_HIT = 1412,
        ENVOON_HIT = 1413,
        INSANITY_HIT = 1416,
        INSANITY_HIT_GROUP = 1417,
        DESOLETO_HIT = 1418,
        DESOLETOON_HIT = 1419,
        BLACKMIST_HIT = 1422,
        BLACKMIST_HIT_GROUP = 1423,
        /// <summary>
        /// MEGIDO_HIT at 1424 lies far from MEGIDO_HIT_GROUP at 379, another case where related
        /// names do not share a numeric block.
        /// </summary>
        MEGIDO_HIT = 1424,
        TOXICCLOUD2_HIT = 1427,
        /// <summary>
        /// From 2000 the names carry a CMN_ prefix instead of a skill name and are numbered without
        /// gaps up to 2013.
        /// </summary>
        CMN_HIT_ABSORB = 2000,
        CMN_HIT_CRITICAL = 2001,
        CMN_HIT_INVALID = 2002,
        CMN_HIT_MIRROR = 2003,
        CMN_HIT_NORMAL = 2004,
        CMN_HIT_WEAKPOINT = 2005,
        CMN_BUBBLE_1 = 2006,
        CMN_NOISE_LOOP_1 = 2007,
        CMN_HEAL_LOOP_1 = 2008,
        CMN_SMOKE_LOOP_1 = 2009,
        CMN_SWISH_1 = 2010,
        CMN_NOISE_LIGHT_1 = 2011,
        CMN_SLASH_HIT2 = 2012,
        CMN_HIT_KYOUTOU = 2013,
        /// <summary>
        /// PARTS_ members fill 2100 to 2105. Any integer storage of these cues needs room for
        /// values past 2105, which fits the default int underlying type and a short, but not a
        /// byte.
        /// </summary>
        PARTS_POSUMU = 2100,
        PARTS_CLOSE = 2101,
        PARTS_BIND = 2102,
        PARTS_CHARM = 2103,
        PARTS_CURSE = 2104,
        /// <summary>
        /// Last and highest member. A cue appended after it keeps every value unique only while its
        /// value stays above 2105, and CUENUM must then become 296.
        /// </summary>
        PARTS_INFIRMITY = 2105,
    }
}
