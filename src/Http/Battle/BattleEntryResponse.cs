/*
 * Turns the JSON reply to the battle entry request into a BattleEntryResponse holding parties,
 * helper, enemies, assist order, wave counters, items, tutorials, stage data and related battle
 * setup. The constructor pulls tokens from the Reader, skips the opening brace, stops at the
 * closing one, and treats every other token as a key handed to __parseResponse. That method reads
 * the value for each known key in one of three ways: as one scalar token, as a nested object built
 * by the element type's own Reader constructor, or as an array collected into a List and stored
 * with ToArray. Unknown keys are left to the base Response.
 */
using System;
using System.Text;
using System.Collections.Generic;
using TALVORA.Common.Json;
using Peltevex.Http.Item;
using Peltevex.Http.Quest;
using Peltevex.Http.Tutorial;
using Peltevex.Http.User;

namespace Peltevex
{
  namespace Http
  {
    namespace Battle
    {
      public class BattleEntryResponse : TALVORA.Http.Response
      {

        // アシスト相手
        public SCUser assist_target;
        // パーティ
        public SCParty[] parties;
        // ヘルパー
        public SCHelper helper;
        // 敵
        public SCDevilEnemy[] enemies;
        // アシスト順
        public SCAssist[] assist_queue;
        // wave数
        public int wave_max;
        // 現在のwave数
        public int wave;
        // アイテム
        public SCBattleItem[] item;
        // 会話可能対象
        public SCTalkTarget talk;
        // チェンジが行われたか
        public bool is_change;
        // 会話が行われたか
        public bool is_talk;
        // バトルを続行するか
        public bool is_continue;
        // IN-GAMEチュートリアル
        public SCInGameTutorial[] igts;
        // ステージ名
        public string stage_name;
        // 助言
        public string advice;
        /// <summary>
        /// Filled from the enemy_src array; like the other array fields, it stays null when the key
        /// is absent or its value is not an array.
        /// </summary>
        public SCEnemySource[] enemy_src;
        // ステージ番号
        public int stage_pos;
        // 召喚支援リスト
        public SCSummonerSupport[] smn_skl_support_list;
        // バトルタイプ
        public int battle_type;
        public SCResource resource;
        // Lv./ステータステーブル
        public SCLvStatus[] lv_st_table;
        // ミッション
        public SCMission twr_msn;
        // シークレットクエスト状態
        public SCQuestSecretSetting secret;
        // ギミック
        public SCBattleGimmick twr_gimmick;
        // アイテムが含まれるか
        public bool is_item;
        /// <summary>
        /// Built from the btl_bd object by SCBattleBD's own Reader constructor.
        /// </summary>
        public SCBattleBD btl_bd;

        public BattleEntryResponse(Reader __reader)
        {
          // A null Reader leaves every field at its default: null references, 0 and false.
          if(__reader == null) return;
          for(;;) {
            Token token = __reader.GetToken();
            // The opening brace is skipped rather than treated as a key; only ObjectEnd ends the
            // loop.
            if(token.type == Token.Type.ObjectBegin) { continue; }
            if(token.type == Token.Type.ObjectEnd) { break; }
            // The key token is passed as a string. __parseResponse must consume its whole value so
            // that the next GetToken lands on the following key.
            __parseResponse(token.GetString(), __reader);
          }
        }

        protected override void __parseResponse(string __key, Reader __reader)
        {
          switch(__key) {
          case "assist_target":
            assist_target = new SCUser(__reader);
            break;
          case "parties":
            // The outer loop runs at most once: it reads the value's first token and then breaks
            // whatever that token was. An ArrayBegin collects the elements, while a JSON null or
            // any other token leaves parties null. An empty list therefore yields a zero-length
            // array, which callers must tell apart from a missing one.
            for(;;) {
              Token token = __reader.GetToken();
              if(token.type == Token.Type.ArrayEnd || token.type == Token.Type.EOF) { break; }
              if(token.type == Token.Type.ArrayBegin) {
                List<SCParty> __pl = new List<SCParty>();
                for(;;) {
                  token = __reader.GetToken();
                  if(token.type == Token.Type.ArrayEnd || token.type == Token.Type.EOF) { break; }
                  // A null element is kept as a null entry so indices match the JSON array: [null,
                  // {…}] gives a two-element array whose first slot is null.
                  if(token.type == Token.Type.Null) { __pl.Add(null); }
                  else {
                    // The element's first token has already been consumed at this point, so
                    // SCParty reads on from the token after it.
                    __pl.Add(new SCParty(__reader));
                  }
                }
                // This array replaces any earlier value if the key appears twice.
                parties = __pl.ToArray();
              }
              break;
            }
            break;
          case "helper":
            // Nested object: SCHelper reads its own fields from the shared Reader, which must then
            // sit after the object.
            helper = new SCHelper(__reader);
            break;
          case "enemies":
            // Same one-pass array read as parties, producing SCDevilEnemy entries with nulls kept
            // in place.
            for(;;) {
              Token token = __reader.GetToken();
              if(token.type == Token.Type.ArrayEnd || token.type == Token.Type.EOF) { break; }
              if(token.type == Token.Type.ArrayBegin) {
                List<SCDevilEnemy> __pl = new List<SCDevilEnemy>();
                for(;;) {
                  token = __reader.GetToken();
                  if(token.type == Token.Type.ArrayEnd || token.type == Token.Type.EOF) { break; }
                  if(token.type == Token.Type.Null) { __pl.Add(null); }
                  else {
                    __pl.Add(new SCDevilEnemy(__reader));
                  }
                }
                enemies = __pl.ToArray();
              }
              break;
            }
            break;
          case "assist_queue":
            // Array of SCAssist in the order received; null when the value is not an array.
            for(;;) {
              Token token = __reader.GetToken();
              if(token.type == Token.Type.ArrayEnd || token.type == Token.Type.EOF) { break; }
              if(token.type == Token.Type.ArrayBegin) {
                List<SCAssist> __pl = new List<SCAssist>();
                for(;;) {
                  token = __reader.GetToken();
                  if(token.type == Token.Type.ArrayEnd || token.type == Token.Type.EOF) { break; }
                  if(token.type == Token.Type.Null) { __pl.Add(null); }
                  else {
                    __pl.Add(new SCAssist(__reader));
                  }
                }
                assist_queue = __pl.ToArray();
              }
              break;
            }
            break;
          case "wave_max":
            // wave and wave_max are read as plain integers; absent keys leave them at 0.
            wave_max = __reader.GetToken().Int;
            break;
          case "wave":
            wave = __reader.GetToken().Int;
            break;
          case "item":
            // Items array, built like the other lists; an EOF inside it ends the list with
            // whatever was read so far.
            for(;;) {
              Token token = __reader.GetToken();
              if(token.type == Token.Type.ArrayEnd || token.type == Token.Type.EOF) { break; }
              if(token.type == Token.Type.ArrayBegin) {
                List<SCBattleItem> __pl = new List<SCBattleItem>();
                for(;;) {
                  token = __reader.GetToken();
                  if(token.type == Token.Type.ArrayEnd || token.type == Token.Type.EOF) { break; }
                  if(token.type == Token.Type.Null) { __pl.Add(null); }
                  else {
                    __pl.Add(new SCBattleItem(__reader));
                  }
                }
                item = __pl.ToArray();
              }
              break;
            }
            break;
          case "talk":
            talk = new SCTalkTarget(__reader);
            break;
          case "is_change":
            // Each flag reads one token through Bool; an absent key leaves it false.
            is_change = __reader.GetToken().Bool;
            break;
          case "is_talk":
            is_talk = __reader.GetToken().Bool;
            break;
          case "is_continue":
            is_continue = __reader.GetToken().Bool;
            break;
          case "igts":
            // Tutorial list, stored in igts as an array, unlike the single igt object that the
            // next and result responses carry.
            for(;;) {
              Token token = __reader.GetToken();
              if(token.type == Token.Type.ArrayEnd || token.type == Token.Type.EOF) { break; }
              if(token.type == Token.Type.ArrayBegin) {
                List<SCInGameTutorial> __pl = new List<SCInGameTutorial>();
                for(;;) {
                  token = __reader.GetToken();
                  if(token.type == Token.Type.ArrayEnd || token.type == Token.Type.EOF) { break; }
                  if(token.type == Token.Type.Null) { __pl.Add(null); }
                  else {
                    __pl.Add(new SCInGameTutorial(__reader));
                  }
                }
                igts = __pl.ToArray();
              }
              break;
            }
            break;
          case "stage_name":
            // String values read one token each; absent keys leave stage_name and advice null.
            stage_name = __reader.GetToken().String;
            break;
          case "advice":
            advice = __reader.GetToken().String;
            break;
          case "enemy_src":
            for(;;) {
              Token token = __reader.GetToken();
              if(token.type == Token.Type.ArrayEnd || token.type == Token.Type.EOF) { break; }
              if(token.type == Token.Type.ArrayBegin) {
                List<SCEnemySource> __pl = new List<SCEnemySource>();
                for(;;) {
                  token = __reader.GetToken();
                  if(token.type == Token.Type.ArrayEnd || token.type == Token.Type.EOF) { break; }
                  if(token.type == Token.Type.Null) { __pl.Add(null); }
                  else {
                    __pl.Add(new SCEnemySource(__reader));
                  }
                }
                enemy_src = __pl.ToArray();
              }
              break;
            }
            break;
          case "stage_pos":
            stage_pos = __reader.GetToken().Int;
            break;
          case "smn_skl_support_list":
            // Summoner support list, read with the same pattern and null handling as the other
            // arrays.
            for(;;) {
              Token token = __reader.GetToken();
              if(token.type == Token.Type.ArrayEnd || token.type == Token.Type.EOF) { break; }
              if(token.type == Token.Type.ArrayBegin) {
                List<SCSummonerSupport> __pl = new List<SCSummonerSupport>();
                for(;;) {
                  token = __reader.GetToken();
                  if(token.type == Token.Type.ArrayEnd || token.type == Token.Type.EOF) { break; }
                  if(token.type == Token.Type.Null) { __pl.Add(null); }
                  else {
                    __pl.Add(new SCSummonerSupport(__reader));
                  }
                }
                smn_skl_support_list = __pl.ToArray();
              }
              break;
            }
            break;
          case "battle_type":
            // battle_type, like stage_pos, is a single integer token.
            battle_type = __reader.GetToken().Int;
            break;
          case "resource":
            resource = new SCResource(__reader);
            break;
          case "lv_st_table":
            // Level/status table array; a zero-length JSON array gives an empty array, not null.
            for(;;) {
              Token token = __reader.GetToken();
              if(token.type == Token.Type.ArrayEnd || token.type == Token.Type.EOF) { break; }
              if(token.type == Token.Type.ArrayBegin) {
                List<SCLvStatus> __pl = new List<SCLvStatus>();
                for(;;) {
                  token = __reader.GetToken();
                  if(token.type == Token.Type.ArrayEnd || token.type == Token.Type.EOF) { break; }
                  if(token.type == Token.Type.Null) { __pl.Add(null); }
                  else {
                    __pl.Add(new SCLvStatus(__reader));
                  }
                }
                lv_st_table = __pl.ToArray();
              }
              break;
            }
            break;
          case "twr_msn":
            // twr_msn, secret and twr_gimmick are each one nested object built by its type's
            // Reader constructor.
            twr_msn = new SCMission(__reader);
            break;
          case "secret":
            secret = new SCQuestSecretSetting(__reader);
            break;
          case "twr_gimmick":
            twr_gimmick = new SCBattleGimmick(__reader);
            break;
          case "is_item":
            is_item = __reader.GetToken().Bool;
            break;
          case "btl_bd":
            btl_bd = new SCBattleBD(__reader);
            break;
          default:
            // Any other key goes to the base Response parser, which then has to consume that key's
            // value to keep the token stream aligned.
            base.__parseResponse(__key, __reader);
            break;
          }
        }
      }
    }
  }
}
