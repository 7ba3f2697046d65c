/*
 * Reads the JSON reply to the battle result request into a BattleResultResponse: reward,
 * first-clear and mission prizes, an offer, drama, secret-quest details, bonus values, limit
 * flags, user data and consumed AP. The constructor walks the top-level object key by key, and
 * __parseResponse fills one field per key. Scalars come from a single token and nested objects
 * from their types' Reader constructors; unlike the entry and next responses, there are no array
 * fields. Keys it does not know go to the base Response.
 */
using System;
using System.Text;
using TALVORA.Common.Json;
using Peltevex.Http.Offer;
using Peltevex.Http.Prize;
using Peltevex.Http.Result;
using Peltevex.Http.Tutorial;
using Peltevex.Http.User;

namespace Peltevex
{
  namespace Http
  {
    namespace Battle
    {
      public class BattleResultResponse : TALVORA.Http.Response
      {

        // IN-GAMEチュートリアル
        public SCInGameTutorial igt;
        // リザルト
        public SCReward reward;
        // ドラマの再生
        public bool is_read;
        // ドラマ
        public string drama;
        // 初回報酬
        public SCPrize first_prize;
        // 初回か
        public bool is_first;
        // オファー
        public SCOffer offer;
        // 隠しクエスト開放
        public bool is_secret_open;
        // 隠しクエスト名
        public string secret_name;
        /// <summary>
        /// Integer read from secret_devil_id; 0 when the key is absent.
        /// </summary>
        public int secret_devil_id;
        // ボーナス経験値
        public int bonus_exp;
        // ボーナスゴールド
        public int bonus_gold;
        // ボーナスプレイヤー経験値
        public int bonus_player_exp;
        // マガタマが上限に達しているか
        public bool is_magatama_max;
        // カードが上限に達しているか
        public bool is_card_max;
        // ミッション報酬
        public SCPrize mission_prize;
        // ユーザ情報
        public SCUser usr;
        // 消費AP
        public int consume_ap;
        // マガタマが売却されたか
        public bool is_magatama_sell;

        public BattleResultResponse(Reader __reader)
        {
          // A null Reader returns at once, leaving all fields at their defaults.
          if(__reader == null) return;
          for(;;) {
            Token token = __reader.GetToken();
            if(token.type == Token.Type.ObjectBegin) { continue; }
            if(token.type == Token.Type.ObjectEnd) { break; }
            // Each call must consume its key's whole value so that the next token read here is a
            // key or the closing brace.
            __parseResponse(token.GetString(), __reader);
          }
        }

        protected override void __parseResponse(string __key, Reader __reader)
        {
          switch(__key) {
          case "igt":
            igt = new SCInGameTutorial(__reader);
            break;
          case "reward":
            reward = new SCReward(__reader);
            break;
          case "is_read":
            is_read = __reader.GetToken().Bool;
            break;
          case "drama":
            drama = __reader.GetToken().String;
            break;
          case "first_prize":
            // first_prize and mission_prize share the SCPrize type but are filled from different
            // keys.
            first_prize = new SCPrize(__reader);
            break;
          case "is_first":
            is_first = __reader.GetToken().Bool;
            break;
          case "offer":
            offer = new SCOffer(__reader);
            break;
          case "is_secret_open":
            // Flags read one token via Bool; an absent key leaves the flag false, which callers
            // cannot tell apart from an explicit false.
            is_secret_open = __reader.GetToken().Bool;
            break;
          case "secret_name":
            secret_name = __reader.GetToken().String;
            break;
          case "secret_devil_id":
            secret_devil_id = __reader.GetToken().Int;
            break;
          case "bonus_exp":
            bonus_exp = __reader.GetToken().Int;
            break;
          case "bonus_gold":
            bonus_gold = __reader.GetToken().Int;
            break;
          case "bonus_player_exp":
            bonus_player_exp = __reader.GetToken().Int;
            break;
          case "is_magatama_max":
            is_magatama_max = __reader.GetToken().Bool;
            break;
          case "is_card_max":
            is_card_max = __reader.GetToken().Bool;
            break;
          case "mission_prize":
            mission_prize = new SCPrize(__reader);
            break;
          case "usr":
            // usr is built from its own nested object by SCUser's Reader constructor.
            usr = new SCUser(__reader);
            break;
          case "consume_ap":
            // consume_ap is a plain integer; 0 when missing.
            consume_ap = __reader.GetToken().Int;
            break;
          case "is_magatama_sell":
            is_magatama_sell = __reader.GetToken().Bool;
            break;
          default:
            base.__parseResponse(__key, __reader);
            break;
          }
        }
      }
    }
  }
}
