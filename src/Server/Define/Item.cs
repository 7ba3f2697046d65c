using UnityEngine;

namespace Peltevex.Server.Define
{
/// <summary>
/// Item ids are grouped by range: hundreds for currencies, one to nine thousand for consumables and
/// tickets, twenty thousand and up for materials and boxes.
/// </summary>
public class Item
{
    /** 通貨・ポイント系 */
    public const int GOLD			= 100;		// ゴールド
    /// <summary>
    /// Purchased gold has its own id next to GOLD so the two can be told apart.
    /// </summary>
    public const int GOLD_BUY       = 101;      // ゴールド（購入品）
    public const int MAGNETITE		= 200;		// マグネタイト
    public const int FAME			= 300;		// 名声
    public const int PVP_COIN 		= 400;		// プレイヤーバトルコイン

    /** ポーション系 */
    public const int POT_STAMINA 	= 1100;		// スタミナポーション
    public const int POT_POWER 		= 1200;		// パワーポーション
	/// <summary>
	/// Potions step by one hundred within the 1100 block.
	/// </summary>
	public const int POT_GD_POINT 	= 1300;		// GDポイント回復ポーション

    /** 各種ブーストアイテム系 */
    /* EXP ブースト */
    public const int EXP_BOOST_12H  = 2100; // 1.8倍（12時間）
    public const int EXP_BOOST_1D   = 2200; // 1.8倍（1day）
    public const int EXP_BOOST_3D   = 2300; // 1.8倍（3day）
    /* ゴールド ブースト */
    public const int GOLD_BOOST_12H = 2500; // 1.8倍（12時間）
    public const int GOLD_BOOST_1D  = 2600; // 1.8倍（1day）
    public const int GOLD_BOOST_3D  = 2700; // 1.8倍（3day）
	/* マガタマ ブースト */
    public const int MAGATAMA_RELEASE_1D = 3000; // マガタマ解放（1day）
    public const int MAGATAMA_SUPPORT_1D = 3100; // マガタマ付け替え（1day）

    /// <summary>
    /// This one-day item shares the boost range with the entries above it.
    /// </summary>
    public const int AWAKEN_COMMAND_1D = 3200; // 覚醒コマンド（1day）
    
    /* 会話スキップ ブースト */
    public const int TALK_BOOST_12H = 3500; // 1.8倍（12時間）
    public const int TALK_BOOST_1D  = 3600; // 1.8倍（1day）
    public const int TALK_BOOST_3D  = 3700; // 1.8倍（3day）

    /**「スペシャル系」の設定*/

    public const int SKILL_RESET_TICKET     = 4100; // 転性の勾玉
    public const int AWAKEN_SECRET_TICKET   = 4200; // 覚醒勾玉

    /* EXP, Skill 強化アイテム */
    public const int MASEKI_A   = 5100; // 魔石A
    public const int HOUGYOKU_A = 5200; // 魔鋼玉A

    /* 便利道具 */
    public const int TELESCOPE          = 5300; // 望遠鏡
    public const int Physic_Mirror      = 5400; // 物理鏡
    public const int Magic_Mirror       = 5500; // 魔法鏡
    public const int Dispoison          = 5600; // 消・毒
    public const int Discharm           = 5700; // 消・魅
    public const int DisClose           = 5800; // 消・凍
    public const int Disbind            = 5900; // 消・縛
    public const int Amrita_Soda        = 6000; // アムリタソーダ
    public const int Amrita_Shower      = 6100; // アムリタシャワー
    public const int Michikaeshinotama  = 6200; // 道返玉
    public const int Hangonko           = 6300; // 反魂香

    /* 魔人助っ人召喚スキル玉 */
    public const int JEWEL_GARNET       = 7100; // ガーネットスキル玉
    public const int JEWEL_AQUAMARINE   = 7200; // アクアマリンスキル玉
    public const int JEWEL_DIAMOND      = 7300; // ダイヤモンドスキル玉
    public const int JEWEL_EMERALD      = 7400; // エメラルドスキル玉
    public const int JEWEL_RUBY         = 7500; // ルビースキル玉
    public const int JEWEL_SAPPHIRE     = 7600; // サファイアスキル玉
    public const int JEWEL_TOPAZ        = 7700; // トパーズスキル玉
    public const int JEWEL_TURQUOISE    = 7800; // ターコイズスキル玉

    /* 魔人転魔チケット */
    public const int CONTRACT       = 8100; // 転魔チケット

    /* 神魔合体チケット */
    public const int PREMIUM_TICKET     = 9100; // プレミアム神魔合体チケット
    /// <summary>
    /// Legend variants use consecutive ids from 9201 under the 9200 base, so each must stay unique
    /// within 9201 to 9249.
    /// </summary>
    public const int LEGEND_TICKET         = 9200;  // レジェンド神魔合体チケット
    public const int LEGEND_INT_CON_TICKET = 9201;  // インテリジェンス神魔合体チケット
    public const int LEGEND_STR_DEX_TICKET = 9202;  // パワー神魔合体チケット
    /// <summary>
    /// Shares its comment text with 9202 but is a separate id; keep the two values distinct.
    /// </summary>
    public const int LEGEND_STR_TICKET     = 9203;  // パワー神魔合体チケット
    public const int LEGEND_INT_TICKET     = 9204;  // インテリジェンス神魔合体チケット
    public const int LEGEND_DEX_TICKET     = 9205;  // アジリティ神魔合体チケット
    public const int LEGEND_CON_TICKET     = 9206;  // ブレイク神魔合体チケット
    /// <summary>
    /// Special variants count up from 9251 under 9250, below the normal ticket at 9300.
    /// </summary>
    public const int SPECIAL_TICKET     = 9250; // スペシャル神魔合体チケット
    public const int SPECIAL_FAIRY_TICKET = 9251; // マンマクストルテ神魔合体チケット
    public const int SPECIAL_NIGHT_TICKET = 9252; // ナメクジ婆神魔合体チケット
    public const int SPECIAL_ANGEL_TICKET = 9253; // 七大天使神魔合体チケット
    public const int NORMAL_TICKET      = 9300; // ノーマル神魔合体チケット
    public const int STAMP_TICKET       = 9400; // 伝説イベント 魂の結晶
    /// <summary>
    /// The archetype tickets use their own hundreds from 9500 to 9900, apart from the 9200 legend
    /// ids.
    /// </summary>
    public const int ARCHETYPE_BASIC_TICKET = 9500;    // ノーマル神魔合体チケット[原型]
    public const int ARCHETYPE_STR_TICKET   = 9600;    // パワー神魔合体チケット[原型]
    public const int ARCHETYPE_INT_TICKET   = 9700;    // インテリジェンス神魔合体チケット[原型]
    public const int ARCHETYPE_DEX_TICKET   = 9800;    // アジリティ神魔合体チケット[原型]
    public const int ARCHETYPE_CON_TICKET   = 9900;    // ブレイク神魔合体チケット[原型]
    public const int SIGN_TICKET        = 9950;    // 記念チケット[原型]

    /* ピクチャーズ動画 */
    public const int PICTURES_TICKET    = 20100; // 写断玉

    /** 魔人以外に使う 強化素材系 */
    /* Exp 素材系 */
    public const int EXP_MATERIAL_1     = 22100;    // モチ魔石素　
    public const int EXP_MATERIAL_2     = 22200;    // アラミタマ鉱石
    public const int EXP_MATERIAL_3     = 22300;    // ニアマリタマ玉
    public const int EXP_MATERIAL_4     = 22400;    // マガタマ胡粉
    public const int EXP_MATERIAL_5     = 22500;    // マサカル玉
    public const int EXP_MATERIAL_6     = 22600;    // 五色桜の花弁
    /* Skill 素材系 */
    public const int SKILL_MATERIAL_1   = 24100;    // モチ魔鋼玉素　
    public const int SKILL_MATERIAL_2   = 24200;    // アラミタマ片
    public const int SKILL_MATERIAL_3   = 24300;    // ニアマリタマの雫
    public const int SKILL_MATERIAL_4   = 24400;    // マガタマ粉
    public const int SKILL_MATERIAL_5   = 24500;    // マサカル玉膜
    public const int SKILL_MATERIAL_6   = 24600;    // 五色桜の細枝
    /* Skill Lv 素材系 */
    public const int SKILL_LEVEL_MATERIAL_1      = 25100;    // 書物の断片
	
	/* 進化素材系 */
	public const int EVO_MATERIAL_1		= 26100;	// 基礎神霊戦士の銅像
	public const int EVO_MATERIAL_2		= 26200;	// 神魔の石碑
	public const int EVO_MATERIAL_3		= 26300;	// 神の石板
    public const int EVO_MATERIAL_4     = 26400;    // 黄金の像
    public const int EVO_MATERIAL_5     = 26500;    // 夢幻の切れ端

    /* 覚醒素材系 */
    public const int AWAKEN_NEUTRAL_1  = 28010;    // エアロバプテスマ
    public const int AWAKEN_NEUTRAL_2  = 28020;    // エアロブレキン
    public const int AWAKEN_NEUTRAL_3  = 28030;    // トリックスター不思議なチョッキ

    public const int AWAKEN_LAW_1      = 28040;     // ルールダストクラムボン
    public const int AWAKEN_LAW_2      = 28050;     // ルールダストルルル石
    public const int AWAKEN_LAW_3      = 28060;     // アスラロンポント

    public const int AWAKEN_CHAOS_1    = 28070;     // カオスフレアレタリアシード
    public const int AWAKEN_CHAOS_2    = 28080;     // カオスフレアゴリウムズ
    public const int AWAKEN_CHAOS_3    = 28090;     // カオスフレアデモンズクロス

    public const int AWAKEN_LIGHT_1    = 28100;     // ライフオブランタン
    public const int AWAKEN_LIGHT_2    = 28110;     // ライフオブトモイガラス
    public const int AWAKEN_LIGHT_3    = 28120;     // ライフオブゴージャス

    public const int AWAKEN_DARK_1     = 28130;     // タオル怨歌仮面
    public const int AWAKEN_DARK_2     = 28140;     // エネミーオブオーロラビーム
    public const int AWAKEN_DARK_3     = 28150;     // エネミーオブハロウィン

    /** ボックス系 */
    /* マガタマボックス */
    public const int BOX_MAGATAMA_1     = 30000;    // 一般用：マガタマボックス1コマ
    public const int BOX_MAGATAMA_2     = 30001;    // 一般用：マガタマボックス2コマ
    public const int BOX_MAGATAMA_3     = 30002;    // 一般用：マガタマボックス3コマ
    public const int BOX_MAGATAMA_4     = 30003;    // 一般用：マガタマボックス4コマ
    public const int BOX_MAGATAMA_5     = 30004;    // 一般用：マガタマボックス5コマ
    public const int BOX_MAGATAMA_6     = 30005;    // 一般用：マガタマボックス6コマ
    public const int BOX_MAGATAMA_7     = 30006;    // 一般用：マガタマボックス7コマ
    public const int BOX_MAGATAMA_8     = 30007;    // 一般用：マガタマボックス8コマ
    public const int BOX_MAGATAMA_9     = 30008;    // 一般用：マガタマボックス9コマ
}
}
