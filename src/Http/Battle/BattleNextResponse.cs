/*
 * Reads the JSON reply to the next-wave request into a BattleNextResponse: the new enemies and
 * assist order, wave counters, items, talk target, drama flags and paths, and one in-game
 * tutorial. The constructor loops over the top-level object, skipping the opening brace and
 * stopping at the closing one, and hands each key to __parseResponse. That method reads scalars as
 * single tokens, nested objects through their types' Reader constructors, and arrays through a
 * one-pass loop that keeps null elements. Other keys go to the base Response.
 */
using System;
using System.Text;
using System.Collections.Generic;
using TALVORA.Common.Json;
using Peltevex.Http.Item;
using Peltevex.Http.Tutorial;
using Peltevex.Http.User;

namespace Peltevex
{
  namespace Http
  {
    namespace Battle
    {
      public class BattleNextResponse : TALVORA.Http.Response
      {

        // アシスト相手
        public SCUser assist_target;
        // アシスト順
        public SCAssist[] assist_queue;
        // 敵
        public SCDevilEnemy[] enemies;
        // wave数
        public int wave_max;
        // 現在のwave数
        public int wave;
        // アイテム
        public SCBattleItem[] item;
        // 会話可能対象
        public SCTalkTarget talk;
        // 前ドラマ再生
        public bool is_read_before;
        // 後ドラマ再生
        public bool is_read_after;
        // ステージ序盤ドラマパス
        public string drama_before;
        // ステージ終盤ドラマパス
        public string drama_after;
        // IN-GAMEチュートリアル
        public SCInGameTutorial igt;

        public BattleNextResponse(Reader __reader)
        {
          // With a null Reader the object keeps its default values: arrays and objects null,
          // numbers 0, flags false.
          if(__reader == null) return;
          for(;;) {
            Token token = __reader.GetToken();
            if(token.type == Token.Type.ObjectBegin) { continue; }
            if(token.type == Token.Type.ObjectEnd) { break; }
            // The whole value for each key must be consumed inside __parseResponse, or the next
            // token would be mistaken for a key.
            __parseResponse(token.GetString(), __reader);
          }
        }

        protected override void __parseResponse(string __key, Reader __reader)
        {
          switch(__key) {
          case "assist_target":
            assist_target = new SCUser(__reader);
            break;
          case "assist_queue":
            // Reads one token and breaks after it in every case: ArrayBegin fills assist_queue,
            // while null or any other value leaves it unassigned.
            for(;;) {
              Token token = __reader.GetToken();
              if(token.type == Token.Type.ArrayEnd || token.type == Token.Type.EOF) { break; }
              if(token.type == Token.Type.ArrayBegin) {
                List<SCAssist> __pl = new List<SCAssist>();
                for(;;) {
                  token = __reader.GetToken();
                  if(token.type == Token.Type.ArrayEnd || token.type == Token.Type.EOF) { break; }
                  // Null elements stay in the list at their position rather than being dropped.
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
          case "enemies":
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
                // enemies follows the same pattern: [] gives a zero-length array, and a JSON null
                // leaves the field null.
                enemies = __pl.ToArray();
              }
              break;
            }
            break;
          case "wave_max":
            wave_max = __reader.GetToken().Int;
            break;
          case "wave":
            wave = __reader.GetToken().Int;
            break;
          case "item":
            // Item entries stop early if EOF arrives before ArrayEnd, keeping what was already
            // read.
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
          case "is_read_before":
            // The drama flags and paths are read as separate keys; nothing here checks that a set
            // flag comes with a path.
            is_read_before = __reader.GetToken().Bool;
            break;
          case "is_read_after":
            is_read_after = __reader.GetToken().Bool;
            break;
          case "drama_before":
            drama_before = __reader.GetToken().String;
            break;
          case "drama_after":
            drama_after = __reader.GetToken().String;
            break;
          case "igt":
            // A single tutorial object here, unlike the igts array of the entry response.
            igt = new SCInGameTutorial(__reader);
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
