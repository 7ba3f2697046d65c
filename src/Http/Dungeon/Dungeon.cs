/*
 * Builds plain field-only objects from a streaming TALVORA JSON reader, with one class per JSON
 * object shape. Every class follows one protocol. Its reader constructor pulls tokens, skips an
 * object-begin token, stops at the object-end token, and hands each other token to __parseResponse
 * as a key, which must consume exactly that key's value so that the next token read is again a
 * key. Nested objects are built by calling the nested class's reader constructor on the same
 * reader, so the reader's position is the only state passed between classes. SCFloorContext holds
 * the deepest nesting shown here. Arrays are collected into a List and then copied into a fixed
 * array, and unknown keys are skipped, except in SCDungeon, which passes them to its base class.
 */
using System.Collections.Generic;

namespace Peltevex {
  namespace Http {
    namespace Dungeon {
      /// <summary>
      /// SCDungeon derives from SCData and is the only class here whose __parseResponse overrides a
      /// base method, so any key it does not match is handed to SCData's __parseResponse instead of
      /// being skipped locally.
      /// </summary>
      public class SCDungeon : SCData {
        /// <summary>
        /// Read with the token's Long accessor, so it holds a 64-bit value, while the other numeric
        /// fields of this class use Int.
        /// </summary>
        public long      end_ts;
        /// <summary>
        /// Stays null when the key is absent, when its value is null, or when its first token is
        /// array-end. A present but empty array produces a zero-length array instead, and
        /// individual elements may be null.
        /// </summary>
        public SCStage[] stages;
        public int       cur_floor;
        public int       auto_heal;
        public int       gk_lose_heal;
        public bool      is_tutorial;
        public int       trap_good_lv1;
        public int       trap_good_lv2;
        public int       trap_good_lv3;
        public int       trap_bad_lv1;
        public int       trap_bad_lv2;
        public int       trap_bad_lv3;
        public int       open_floor;
        /// <summary>
        /// Built by SCDungeonDrama's reader constructor, and stays null when the key never appears.
        /// </summary>
        public SCDungeonDrama limit_drama;

        /// <summary>
        /// Leaves every field at its default: 0 for numbers, false for flags, null for strings,
        /// arrays and nested objects.
        /// </summary>
        public SCDungeon() {}
        
        /// <summary>
        /// A null reader returns a default instance. The loop skips an object-begin token, so the
        /// constructor works whether or not the caller has already consumed the object's opening
        /// token. Nested values are consumed inside __parseResponse, so the first object-end seen
        /// here belongs to this object.
        /// </summary>
        public SCDungeon(TALVORA.Common.Json.Reader __reader) {
          if (__reader == null) {
            return;
          }
          
          // Example: for {"cur_floor":3,"is_tutorial":true}, the tokens arrive as object-begin
          // (skipped), key cur_floor (dispatched, and 3 consumed), key is_tutorial (dispatched,
          // and true consumed), then object-end, which ends the loop.
          while (true) {
            TALVORA.Common.Json.Token __token = __reader.GetToken();
            if (__token.type == TALVORA.Common.Json.Token.Type.ObjectBegin) {
              continue;
            }
            if (__token.type == TALVORA.Common.Json.Token.Type.ObjectEnd) {
              break;
            }
            // GetString on the key token supplies the switch key, and __parseResponse then reads
            // that key's value from the same reader.
            __parseResponse(__token.GetString(), __reader);
          }
        }

        /// <summary>
        /// Keys are matched by exact, case-sensitive string comparison and assigned to the field of
        /// the same name. If a key appears twice, the value read last wins, except that a later
        /// null or leading array-end leaves an array read earlier in place.
        /// </summary>
        protected override void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader) {
          switch (__key) {
          case "end_ts": {
            this.end_ts = __reader.GetToken().Long;
            break;
          }
          case "stages": {
            // The first value token decides the shape. Array-end or null leaves stages untouched,
            // array-begin starts element reading, and any other token is consumed without setting
            // the field.
            TALVORA.Common.Json.Token __token = __reader.GetToken();
            if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
              break;
            } else if (__token.type == TALVORA.Common.Json.Token.Type.Null) {
              break;
            } else if (__token.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
              List<SCStage> __array = new List<SCStage>();
              // Each pass reads one token. Array-end or None stops the loop, and a null element is
              // kept as a null slot so positions are preserved. Any other token is treated as the
              // start of an element, and SCStage's constructor reads the rest of it from the
              // reader.
              while (true) {
                __token = __reader.GetToken();
                if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
                  break;
                } else if (__token.type == TALVORA.Common.Json.Token.Type.None) {
                  break;
                } else if (__token.type == TALVORA.Common.Json.Token.Type.Null) {
                  __array.Add(null);
                } else {
                  __array.Add(new SCStage(__reader));
                }
              }
              // Copies the list into a fixed array. Example: [ {...}, null ] gives a two-slot
              // array whose second entry is null, and [] gives a zero-length array rather than
              // null.
              this.stages = __array.ToArray();
            }
            break;
          }
          case "cur_floor": {
            this.cur_floor = __reader.GetToken().Int;
            break;
          }
          case "auto_heal": {
            this.auto_heal = __reader.GetToken().Int;
            break;
          }
          case "gk_lose_heal": {
            this.gk_lose_heal = __reader.GetToken().Int;
            break;
          }
          case "is_tutorial": {
            this.is_tutorial = __reader.GetToken().Bool;
            break;
          }
          // The six trap fields are read independently as ints, and nothing here relates the lv1,
          // lv2 and lv3 values to one another.
          case "trap_good_lv1": {
            this.trap_good_lv1 = __reader.GetToken().Int;
            break;
          }
          case "trap_good_lv2": {
            this.trap_good_lv2 = __reader.GetToken().Int;
            break;
          }
          case "trap_good_lv3": {
            this.trap_good_lv3 = __reader.GetToken().Int;
            break;
          }
          case "trap_bad_lv1": {
            this.trap_bad_lv1 = __reader.GetToken().Int;
            break;
          }
          case "trap_bad_lv2": {
            this.trap_bad_lv2 = __reader.GetToken().Int;
            break;
          }
          case "trap_bad_lv3": {
            this.trap_bad_lv3 = __reader.GetToken().Int;
            break;
          }
          case "open_floor": {
            this.open_floor = __reader.GetToken().Int;
            break;
          }
          case "limit_drama": {
            // No token is read before this nested constructor is called, so SCDungeonDrama's own
            // loop is the one that meets and skips this value's object-begin token.
            this.limit_drama = new SCDungeonDrama(__reader);
            break;
          }
          default: {
            // Unknown keys go to SCData's __parseResponse. Whatever that method reads decides
            // whether the reader ends up just before the next key of this object.
            base.__parseResponse(__key, __reader);
            break;
          }
          }
        }
      }

      /// <summary>
      /// SCDungeonDrama holds a string and a flag. It appears both as the single limit_drama field
      /// of SCDungeon and as elements of SCFloorContext.ap_tut.
      /// </summary>
      public class SCDungeonDrama {
        public string drama_path;
        public bool   is_read;

        public SCDungeonDrama() {}
        
        /// <summary>
        /// Uses the same read loop as SCDungeon's constructor. When it is called for an object
        /// element of ap_tut, the array loop has already consumed that element's opening token, so
        /// this loop starts directly on the first key.
        /// </summary>
        public SCDungeonDrama(TALVORA.Common.Json.Reader __reader) {
          if (__reader == null) {
            return;
          }
          
          while (true) {
            TALVORA.Common.Json.Token __token = __reader.GetToken();
            if (__token.type == TALVORA.Common.Json.Token.Type.ObjectBegin) {
              continue;
            }
            if (__token.type == TALVORA.Common.Json.Token.Type.ObjectEnd) {
              break;
            }
            __parseResponse(__token.GetString(), __reader);
          }
        }

        /// <summary>
        /// Protected virtual, so a subclass can add keys and fall back to this method for the rest.
        /// </summary>
        protected virtual void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader) {
          switch (__key) {
          case "drama_path": {
            // Read with the String accessor, and stays null when the key is absent.
            this.drama_path = __reader.GetToken().String;
            break;
          }
          case "is_read": {
            this.is_read = __reader.GetToken().Bool;
            break;
          }
          default: {
            // SkipValue is relied on to consume the unrecognised key's value, so the constructor's
            // next read lands on a key or on the object-end.
            __reader.SkipValue();
            break;
          }
          }
        }
      }

      /// <summary>
      /// SCFloor carries a floor number, two sizes and a flat array of 64-bit unit values.
      /// </summary>
      public class SCFloor {
        public int    floor;
        public int    size_x;
        public int    size_y;
        /// <summary>
        /// Nothing here checks that the length of unit matches size_x times size_y. For example,
        /// size_x 4 and size_y 3 with a ten-element array is stored exactly as received.
        /// </summary>
        public long[] unit;

        public SCFloor() {}
        
        public SCFloor(TALVORA.Common.Json.Reader __reader) {
          if (__reader == null) {
            return;
          }
          
          while (true) {
            TALVORA.Common.Json.Token __token = __reader.GetToken();
            if (__token.type == TALVORA.Common.Json.Token.Type.ObjectBegin) {
              continue;
            }
            if (__token.type == TALVORA.Common.Json.Token.Type.ObjectEnd) {
              break;
            }
            __parseResponse(__token.GetString(), __reader);
          }
        }

        protected virtual void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader) {
          switch (__key) {
          case "floor": {
            this.floor = __reader.GetToken().Int;
            break;
          }
          case "size_x": {
            this.size_x = __reader.GetToken().Int;
            break;
          }
          case "size_y": {
            this.size_y = __reader.GetToken().Int;
            break;
          }
          case "unit": {
            // Uses the same first-token rule as the object arrays: array-end or null keeps unit
            // unchanged, and only array-begin fills it.
            TALVORA.Common.Json.Token __token = __reader.GetToken();
            if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
              break;
            } else if (__token.type == TALVORA.Common.Json.Token.Type.Null) {
              break;
            } else if (__token.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
              List<long> __array = new List<long>();
              // Elements are read straight from their tokens with Long and there is no null
              // branch, so every token other than array-end or None becomes a value. Example: [5,
              // 12, 7] yields a long array of 5, 12 and 7.
              while (true) {
                __token = __reader.GetToken();
                if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
                  break;
                } else if (__token.type == TALVORA.Common.Json.Token.Type.None) {
                  break;
                } else {
                  __array.Add(__token.Long);
                }
              }
              this.unit = __array.ToArray();
            }
            break;
          }
          default: {
            __reader.SkipValue();
            break;
          }
          }
        }
      }

      /// <summary>
      /// SCFloorContext is the largest shape here. It holds scalar counters, five nested single
      /// objects (two Prize.SCPrize, SCMoon, SCDungeon, SCFloor), object arrays of SCParty,
      /// Devil.SCDevil, SCDungeonDrama and SCSocialBattleSymbol, and five int arrays.
      /// </summary>
      public class SCFloorContext {
        public int              map_pos;
        public int              map_dir;
        public int              dp;
        public int              dp_max;
        public int              dp_recover_sec;
        /// <summary>
        /// Read with Long, while dp_recover_sec uses Int. Both are stored as received, and no
        /// arithmetic between them happens in this class.
        /// </summary>
        public long             dp_next_recover_ts;
        public int              battle_avoid;
        public int              darkzone_dmg;
        public int              makka;
        public int              heal_makka;
        public bool             heal_used;
        /// <summary>
        /// heal_party and heal_dead are each built by Prize.SCPrize's reader constructor and stay
        /// null when their keys are absent.
        /// </summary>
        public Prize.SCPrize    heal_party;
        public Prize.SCPrize    heal_dead;
        public int              heal_rsc_own;
        public SCMoon           moon;
        /// <summary>
        /// Because a full SCDungeon is nested here, its unknown keys still go through SCData's
        /// __parseResponse while this context is being read.
        /// </summary>
        public SCDungeon        dungeon;
        public SCFloor          floor;
        public SCParty[]        party;
        public Devil.SCDevil[]  devils;
        public int              front_smn;
        public string           scene_file;
        /// <summary>
        /// The five int arrays of this class share one parsing pattern. Each stays null unless its
        /// value starts with array-begin.
        /// </summary>
        public int[]            gate_smn_skill_ids;
        public SCDungeonDrama[] ap_tut;
        public int[]            skill_avoid_dark;
        public int[]            skill_reduce_damage1;
        public int[]            skill_reduce_damage2;
        public int[]            skill_avoid_damage;
        public SCSocialBattleSymbol[] bat_symb;
        public int              walk_dec_num;
        public int              social_box_count;
        public int              social_box_max;

        public SCFloorContext() {}
        
        /// <summary>
        /// Each key dispatched from this loop may start a nested constructor on the same reader. By
        /// the time control returns here, that nested object's closing token has already been
        /// consumed.
        /// </summary>
        public SCFloorContext(TALVORA.Common.Json.Reader __reader) {
          if (__reader == null) {
            return;
          }
          
          while (true) {
            TALVORA.Common.Json.Token __token = __reader.GetToken();
            if (__token.type == TALVORA.Common.Json.Token.Type.ObjectBegin) {
              continue;
            }
            if (__token.type == TALVORA.Common.Json.Token.Type.ObjectEnd) {
              break;
            }
            __parseResponse(__token.GetString(), __reader);
          }
        }

        /// <summary>
        /// Each case reads exactly one value. A case that read too few or too many tokens would
        /// shift every later key in this object and in any enclosing object.
        /// </summary>
        protected virtual void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader) {
          switch (__key) {
          case "map_pos": {
            this.map_pos = __reader.GetToken().Int;
            break;
          }
          case "map_dir": {
            this.map_dir = __reader.GetToken().Int;
            break;
          }
          case "dp": {
            this.dp = __reader.GetToken().Int;
            break;
          }
          case "dp_max": {
            this.dp_max = __reader.GetToken().Int;
            break;
          }
          case "dp_recover_sec": {
            this.dp_recover_sec = __reader.GetToken().Int;
            break;
          }
          case "dp_next_recover_ts": {
            this.dp_next_recover_ts = __reader.GetToken().Long;
            break;
          }
          case "battle_avoid": {
            this.battle_avoid = __reader.GetToken().Int;
            break;
          }
          case "darkzone_dmg": {
            this.darkzone_dmg = __reader.GetToken().Int;
            break;
          }
          case "makka": {
            this.makka = __reader.GetToken().Int;
            break;
          }
          case "heal_makka": {
            this.heal_makka = __reader.GetToken().Int;
            break;
          }
          case "heal_used": {
            this.heal_used = __reader.GetToken().Bool;
            break;
          }
          case "heal_party": {
            this.heal_party = new Prize.SCPrize(__reader);
            break;
          }
          case "heal_dead": {
            this.heal_dead = new Prize.SCPrize(__reader);
            break;
          }
          case "heal_rsc_own": {
            this.heal_rsc_own = __reader.GetToken().Int;
            break;
          }
          case "moon": {
            this.moon = new SCMoon(__reader);
            break;
          }
          case "dungeon": {
            // SCDungeon's constructor runs the same kind of loop, so this call returns only after
            // it has read the dungeon object's object-end.
            this.dungeon = new SCDungeon(__reader);
            break;
          }
          case "floor": {
            // SCFloor's constructor fills floor, sizes and unit from the nested object, and an
            // absent key leaves this field null.
            this.floor = new SCFloor(__reader);
            break;
          }
          case "party": {
            // party keeps null slots for null elements. Example: [ {...}, null, {...} ] gives
            // three entries with the middle one null.
            TALVORA.Common.Json.Token __token = __reader.GetToken();
            if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
              break;
            } else if (__token.type == TALVORA.Common.Json.Token.Type.Null) {
              break;
            } else if (__token.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
              List<SCParty> __array = new List<SCParty>();
              while (true) {
                __token = __reader.GetToken();
                if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
                  break;
                } else if (__token.type == TALVORA.Common.Json.Token.Type.None) {
                  break;
                } else if (__token.type == TALVORA.Common.Json.Token.Type.Null) {
                  __array.Add(null);
                } else {
                  __array.Add(new SCParty(__reader));
                }
              }
              this.party = __array.ToArray();
            }
            break;
          }
          case "devils": {
            TALVORA.Common.Json.Token __token = __reader.GetToken();
            if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
              break;
            } else if (__token.type == TALVORA.Common.Json.Token.Type.Null) {
              break;
            } else if (__token.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
              List<Devil.SCDevil> __array = new List<Devil.SCDevil>();
              while (true) {
                __token = __reader.GetToken();
                if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
                  break;
                } else if (__token.type == TALVORA.Common.Json.Token.Type.None) {
                  break;
                } else if (__token.type == TALVORA.Common.Json.Token.Type.Null) {
                  __array.Add(null);
                } else {
                  // Devil.SCDevil belongs to a sibling namespace and is built from the reader in
                  // the same way as the other object elements.
                  __array.Add(new Devil.SCDevil(__reader));
                }
              }
              this.devils = __array.ToArray();
            }
            break;
          }
          case "front_smn": {
            this.front_smn = __reader.GetToken().Int;
            break;
          }
          case "scene_file": {
            this.scene_file = __reader.GetToken().String;
            break;
          }
          case "gate_smn_skill_ids": {
            // This is an integer array: each element token is read with Int, and unlike the object
            // arrays above there is no null branch.
            TALVORA.Common.Json.Token __token = __reader.GetToken();
            if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
              break;
            } else if (__token.type == TALVORA.Common.Json.Token.Type.Null) {
              break;
            } else if (__token.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
              List<int> __array = new List<int>();
              while (true) {
                __token = __reader.GetToken();
                if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
                  break;
                } else if (__token.type == TALVORA.Common.Json.Token.Type.None) {
                  break;
                } else {
                  __array.Add(__token.Int);
                }
              }
              this.gate_smn_skill_ids = __array.ToArray();
            }
            break;
          }
          case "ap_tut": {
            TALVORA.Common.Json.Token __token = __reader.GetToken();
            if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
              break;
            } else if (__token.type == TALVORA.Common.Json.Token.Type.Null) {
              break;
            } else if (__token.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
              List<SCDungeonDrama> __array = new List<SCDungeonDrama>();
              while (true) {
                __token = __reader.GetToken();
                if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
                  break;
                } else if (__token.type == TALVORA.Common.Json.Token.Type.None) {
                  break;
                } else if (__token.type == TALVORA.Common.Json.Token.Type.Null) {
                  __array.Add(null);
                } else {
                  // ap_tut elements reuse SCDungeonDrama, the same class used for
                  // SCDungeon.limit_drama.
                  __array.Add(new SCDungeonDrama(__reader));
                }
              }
              this.ap_tut = __array.ToArray();
            }
            break;
          }
          case "skill_avoid_dark": {
            TALVORA.Common.Json.Token __token = __reader.GetToken();
            if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
              break;
            } else if (__token.type == TALVORA.Common.Json.Token.Type.Null) {
              break;
            } else if (__token.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
              List<int> __array = new List<int>();
              while (true) {
                __token = __reader.GetToken();
                if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
                  break;
                } else if (__token.type == TALVORA.Common.Json.Token.Type.None) {
                  break;
                } else {
                  __array.Add(__token.Int);
                }
              }
              this.skill_avoid_dark = __array.ToArray();
            }
            break;
          }
          case "skill_reduce_damage1": {
            TALVORA.Common.Json.Token __token = __reader.GetToken();
            if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
              break;
            } else if (__token.type == TALVORA.Common.Json.Token.Type.Null) {
              break;
            } else if (__token.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
              List<int> __array = new List<int>();
              while (true) {
                __token = __reader.GetToken();
                if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
                  break;
                } else if (__token.type == TALVORA.Common.Json.Token.Type.None) {
                  break;
                } else {
                  __array.Add(__token.Int);
                }
              }
              this.skill_reduce_damage1 = __array.ToArray();
            }
            break;
          }
          case "skill_reduce_damage2": {
            TALVORA.Common.Json.Token __token = __reader.GetToken();
            if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
              break;
            } else if (__token.type == TALVORA.Common.Json.Token.Type.Null) {
              break;
            } else if (__token.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
              List<int> __array = new List<int>();
              while (true) {
                __token = __reader.GetToken();
                if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
                  break;
                } else if (__token.type == TALVORA.Common.Json.Token.Type.None) {
                  break;
                } else {
                  __array.Add(__token.Int);
                }
              }
              this.skill_reduce_damage2 = __array.ToArray();
            }
            break;
          }
          case "skill_avoid_damage": {
            TALVORA.Common.Json.Token __token = __reader.GetToken();
            if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
              break;
            } else if (__token.type == TALVORA.Common.Json.Token.Type.Null) {
              break;
            } else if (__token.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
              List<int> __array = new List<int>();
              while (true) {
                __token = __reader.GetToken();
                if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
                  break;
                } else if (__token.type == TALVORA.Common.Json.Token.Type.None) {
                  break;
                } else {
                  __array.Add(__token.Int);
                }
              }
              this.skill_avoid_damage = __array.ToArray();
            }
            break;
          }
          case "bat_symb": {
            TALVORA.Common.Json.Token __token = __reader.GetToken();
            if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
              break;
            } else if (__token.type == TALVORA.Common.Json.Token.Type.Null) {
              break;
            } else if (__token.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
              List<SCSocialBattleSymbol> __array = new List<SCSocialBattleSymbol>();
              while (true) {
                __token = __reader.GetToken();
                if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
                  break;
                } else if (__token.type == TALVORA.Common.Json.Token.Type.None) {
                  break;
                } else if (__token.type == TALVORA.Common.Json.Token.Type.Null) {
                  __array.Add(null);
                } else {
                  // bat_symb follows the object-array pattern, with SCSocialBattleSymbol
                  // constructed from the reader for each non-null element.
                  __array.Add(new SCSocialBattleSymbol(__reader));
                }
              }
              this.bat_symb = __array.ToArray();
            }
            break;
          }
          case "walk_dec_num": {
            this.walk_dec_num = __reader.GetToken().Int;
            break;
          }
          case "social_box_count": {
            this.social_box_count = __reader.GetToken().Int;
            break;
          }
          case "social_box_max": {
            this.social_box_max = __reader.GetToken().Int;
            break;
          }
          default: {
            // Keys with no case here are skipped, so extra keys in the input do not shift the
            // reading of later keys.
            __reader.SkipValue();
            break;
          }
          }
        }
      }

      /// <summary>
      /// SCFloorInfo describes one numbered entry with four bool flags and two optional prize
      /// objects.
      /// </summary>
      public class SCFloorInfo {
        public int            num;
        public bool           is_raid;
        /// <summary>
        /// prize_once and add_dp_prize are separate Prize.SCPrize objects, and either stays null
        /// when its key is missing.
        /// </summary>
        public Prize.SCPrize  prize_once;
        public bool           is_cleared;
        public bool           is_next;
        public bool           is_talk;
        public Prize.SCPrize  add_dp_prize;

        public SCFloorInfo() {}
        
        /// <summary>
        /// Uses the same loop as the other constructors. With a null reader every flag stays false
        /// and num stays 0.
        /// </summary>
        public SCFloorInfo(TALVORA.Common.Json.Reader __reader) {
          if (__reader == null) {
            return;
          }
          
          while (true) {
            TALVORA.Common.Json.Token __token = __reader.GetToken();
            if (__token.type == TALVORA.Common.Json.Token.Type.ObjectBegin) {
              continue;
            }
            if (__token.type == TALVORA.Common.Json.Token.Type.ObjectEnd) {
              break;
            }
            __parseResponse(__token.GetString(), __reader);
          }
        }

        /// <summary>
        /// All bool fields here use the Bool accessor, and the two prize keys start nested
        /// constructors on the same reader.
        /// </summary>
        protected virtual void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader) {
          switch (__key) {
          case "num": {
            this.num = __reader.GetToken().Int;
            break;
          }
          case "is_raid": {
            this.is_raid = __reader.GetToken().Bool;
            break;
          }
          case "prize_once": {
            this.prize_once = new Prize.SCPrize(__reader);
            break;
          }
          case "is_cleared": {
            this.is_cleared = __reader.GetToken().Bool;
            break;
          }
          case "is_next": {
            this.is_next = __reader.GetToken().Bool;
            break;
          }
          case "is_talk": {
            this.is_talk = __reader.GetToken().Bool;
            break;
          }
          case "add_dp_prize": {
            this.add_dp_prize = new Prize.SCPrize(__reader);
            break;
          }
          default: {
            __reader.SkipValue();
            break;
          }
          }
        }
      }

      /// <summary>
      /// SCGDRanking gathers two reward arrays, a group of gk_ values, a top_ group and a my_ group
      /// of name, summoner id and damage values into one object.
      /// </summary>
      public class SCGDRanking {
        public int                  stage_num;
        public string               stage_name;
        public SCGDTaskReward[]     task_reward;
        public SCGDRankingReward[]  rank_reward;
        public int                  gk_state;
        public int                  gk_id;
        public int                  gk_hp;
        public int                  gk_max_hp;
        public string               top_name;
        public int                  top_summoner_id;
        /// <summary>
        /// top_damage and my_damage are read with Long, while every other number in this class uses
        /// Int.
        /// </summary>
        public long                 top_damage;
        public int                  top_user_id;
        public bool                 is_out;
        public int                  my_rank;
        public string               my_name;
        public int                  my_summoner_id;
        public long                 my_damage;

        public SCGDRanking() {}
        
        public SCGDRanking(TALVORA.Common.Json.Reader __reader) {
          if (__reader == null) {
            return;
          }
          
          while (true) {
            TALVORA.Common.Json.Token __token = __reader.GetToken();
            if (__token.type == TALVORA.Common.Json.Token.Type.ObjectBegin) {
              continue;
            }
            if (__token.type == TALVORA.Common.Json.Token.Type.ObjectEnd) {
              break;
            }
            __parseResponse(__token.GetString(), __reader);
          }
        }

        /// <summary>
        /// Reading this object can descend two levels of arrays, since task_reward and rank_reward
        /// elements each contain their own prize arrays, all on the same reader.
        /// </summary>
        protected virtual void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader) {
          switch (__key) {
          case "stage_num": {
            this.stage_num = __reader.GetToken().Int;
            break;
          }
          case "stage_name": {
            this.stage_name = __reader.GetToken().String;
            break;
          }
          case "task_reward": {
            // task_reward here is an array of SCGDTaskReward, which is a different element type
            // from SCGDTaskReward's own task_reward field of Prize.SCPrize objects.
            TALVORA.Common.Json.Token __token = __reader.GetToken();
            if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
              break;
            } else if (__token.type == TALVORA.Common.Json.Token.Type.Null) {
              break;
            } else if (__token.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
              List<SCGDTaskReward> __array = new List<SCGDTaskReward>();
              while (true) {
                __token = __reader.GetToken();
                if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
                  break;
                } else if (__token.type == TALVORA.Common.Json.Token.Type.None) {
                  break;
                } else if (__token.type == TALVORA.Common.Json.Token.Type.Null) {
                  __array.Add(null);
                } else {
                  __array.Add(new SCGDTaskReward(__reader));
                }
              }
              this.task_reward = __array.ToArray();
            }
            break;
          }
          case "rank_reward": {
            // Each rank_reward element is an SCGDRankingReward with its own nested rank_reward
            // prize array, so an element's constructor returns only after that inner array and its
            // closing token are consumed.
            TALVORA.Common.Json.Token __token = __reader.GetToken();
            if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
              break;
            } else if (__token.type == TALVORA.Common.Json.Token.Type.Null) {
              break;
            } else if (__token.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
              List<SCGDRankingReward> __array = new List<SCGDRankingReward>();
              while (true) {
                __token = __reader.GetToken();
                if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
                  break;
                } else if (__token.type == TALVORA.Common.Json.Token.Type.None) {
                  break;
                } else if (__token.type == TALVORA.Common.Json.Token.Type.Null) {
                  __array.Add(null);
                } else {
                  __array.Add(new SCGDRankingReward(__reader));
                }
              }
              this.rank_reward = __array.ToArray();
            }
            break;
          }
          case "gk_state": {
            this.gk_state = __reader.GetToken().Int;
            break;
          }
          case "gk_id": {
            this.gk_id = __reader.GetToken().Int;
            break;
          }
          case "gk_hp": {
            this.gk_hp = __reader.GetToken().Int;
            break;
          }
          case "gk_max_hp": {
            this.gk_max_hp = __reader.GetToken().Int;
            break;
          }
          case "top_name": {
            this.top_name = __reader.GetToken().String;
            break;
          }
          case "top_summoner_id": {
            this.top_summoner_id = __reader.GetToken().Int;
            break;
          }
          case "top_damage": {
            this.top_damage = __reader.GetToken().Long;
            break;
          }
          case "top_user_id": {
            this.top_user_id = __reader.GetToken().Int;
            break;
          }
          case "is_out": {
            this.is_out = __reader.GetToken().Bool;
            break;
          }
          case "my_rank": {
            this.my_rank = __reader.GetToken().Int;
            break;
          }
          case "my_name": {
            this.my_name = __reader.GetToken().String;
            break;
          }
          case "my_summoner_id": {
            this.my_summoner_id = __reader.GetToken().Int;
            break;
          }
          case "my_damage": {
            this.my_damage = __reader.GetToken().Long;
            break;
          }
          default: {
            __reader.SkipValue();
            break;
          }
          }
        }
      }

      /// <summary>
      /// SCGDRankingReward pairs rank_from and rank_to with a prize array. Nothing here checks that
      /// rank_from is not greater than rank_to.
      /// </summary>
      public class SCGDRankingReward {
        public int                rank_from;
        public int                rank_to;
        public Prize.SCPrize[]    rank_reward;

        public SCGDRankingReward() {}
        
        public SCGDRankingReward(TALVORA.Common.Json.Reader __reader) {
          if (__reader == null) {
            return;
          }
          
          while (true) {
            TALVORA.Common.Json.Token __token = __reader.GetToken();
            if (__token.type == TALVORA.Common.Json.Token.Type.ObjectBegin) {
              continue;
            }
            if (__token.type == TALVORA.Common.Json.Token.Type.ObjectEnd) {
              break;
            }
            __parseResponse(__token.GetString(), __reader);
          }
        }

        protected virtual void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader) {
          switch (__key) {
          case "rank_from": {
            this.rank_from = __reader.GetToken().Int;
            break;
          }
          case "rank_to": {
            this.rank_to = __reader.GetToken().Int;
            break;
          }
          // Uses the same object-array pattern. Example: [ {...}, {...} ] gives two Prize.SCPrize
          // entries, and a null element is stored as a null slot.
          case "rank_reward": {
            TALVORA.Common.Json.Token __token = __reader.GetToken();
            if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
              break;
            } else if (__token.type == TALVORA.Common.Json.Token.Type.Null) {
              break;
            } else if (__token.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
              List<Prize.SCPrize> __array = new List<Prize.SCPrize>();
              while (true) {
                __token = __reader.GetToken();
                if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
                  break;
                } else if (__token.type == TALVORA.Common.Json.Token.Type.None) {
                  break;
                } else if (__token.type == TALVORA.Common.Json.Token.Type.Null) {
                  __array.Add(null);
                } else {
                  __array.Add(new Prize.SCPrize(__reader));
                }
              }
              this.rank_reward = __array.ToArray();
            }
            break;
          }
          default: {
            __reader.SkipValue();
            break;
          }
          }
        }
      }

      /// <summary>
      /// SCGDSchedule stores start and end as separate hour and minute ints with no range checks.
      /// Values such as 25 or -1 are kept exactly as read.
      /// </summary>
      public class SCGDSchedule {
        public int        start_hour;
        public int        start_min;
        public int        end_hour;
        public int        end_min;

        public SCGDSchedule() {}
        
        /// <summary>
        /// Fields missing from the input stay 0, so an empty object yields a schedule of 0 for
        /// every hour and minute.
        /// </summary>
        public SCGDSchedule(TALVORA.Common.Json.Reader __reader) {
          if (__reader == null) {
            return;
          }
          
          while (true) {
            TALVORA.Common.Json.Token __token = __reader.GetToken();
            if (__token.type == TALVORA.Common.Json.Token.Type.ObjectBegin) {
              continue;
            }
            if (__token.type == TALVORA.Common.Json.Token.Type.ObjectEnd) {
              break;
            }
            __parseResponse(__token.GetString(), __reader);
          }
        }

        protected virtual void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader) {
          switch (__key) {
          case "start_hour": {
            this.start_hour = __reader.GetToken().Int;
            break;
          }
          case "start_min": {
            this.start_min = __reader.GetToken().Int;
            break;
          }
          case "end_hour": {
            this.end_hour = __reader.GetToken().Int;
            break;
          }
          case "end_min": {
            this.end_min = __reader.GetToken().Int;
            break;
          }
          default: {
            __reader.SkipValue();
            break;
          }
          }
        }
      }

      /// <summary>
      /// SCGDTaskReward holds a text, a prize array and the is_done flag.
      /// </summary>
      public class SCGDTaskReward {
        public string           task_str;
        public Prize.SCPrize[]  task_reward;
        public bool             is_done;

        public SCGDTaskReward() {}
        
        /// <summary>
        /// When built as an element of SCGDRanking.task_reward, the array loop has already consumed
        /// the opening token, so this loop starts on the first key.
        /// </summary>
        public SCGDTaskReward(TALVORA.Common.Json.Reader __reader) {
          if (__reader == null) {
            return;
          }
          
          while (true) {
            TALVORA.Common.Json.Token __token = __reader.GetToken();
            if (__token.type == TALVORA.Common.Json.Token.Type.ObjectBegin) {
              continue;
            }
            if (__token.type == TALVORA.Common.Json.Token.Type.ObjectEnd) {
              break;
            }
            __parseResponse(__token.GetString(), __reader);
          }
        }

        protected virtual void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader) {
          switch (__key) {
          case "task_str": {
            this.task_str = __reader.GetToken().String;
            break;
          }
          // An array of Prize.SCPrize. Null, a leading array-end or a missing key leaves it null,
          // and [] gives a zero-length array.
          case "task_reward": {
            TALVORA.Common.Json.Token __token = __reader.GetToken();
            if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
              break;
            } else if (__token.type == TALVORA.Common.Json.Token.Type.Null) {
              break;
            } else if (__token.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
              List<Prize.SCPrize> __array = new List<Prize.SCPrize>();
              while (true) {
                __token = __reader.GetToken();
                if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
                  break;
                } else if (__token.type == TALVORA.Common.Json.Token.Type.None) {
                  break;
                } else if (__token.type == TALVORA.Common.Json.Token.Type.Null) {
                  __array.Add(null);
                } else {
                  __array.Add(new Prize.SCPrize(__reader));
                }
              }
              this.task_reward = __array.ToArray();
            }
            break;
          }
          case "is_done": {
            this.is_done = __reader.GetToken().Bool;
            break;
          }
          default: {
            __reader.SkipValue();
            break;
          }
          }
        }
      }

      /// <summary>
      /// SCInfo keeps two int arrays, two strings and one int, and lv is read as a string rather
      /// than a number.
      /// </summary>
      public class SCInfo {
        public int[]    devils;
        public int[]    series_id;
        public string   desc;
        public string   lv;
        public int      gk_id;

        public SCInfo() {}
        
        public SCInfo(TALVORA.Common.Json.Reader __reader) {
          if (__reader == null) {
            return;
          }
          
          while (true) {
            TALVORA.Common.Json.Token __token = __reader.GetToken();
            if (__token.type == TALVORA.Common.Json.Token.Type.ObjectBegin) {
              continue;
            }
            if (__token.type == TALVORA.Common.Json.Token.Type.ObjectEnd) {
              break;
            }
            __parseResponse(__token.GetString(), __reader);
          }
        }

        protected virtual void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader) {
          switch (__key) {
          case "devils": {
            // In this class, devils is an array of plain ints read with Int, not of Devil.SCDevil
            // objects as in SCFloorContext, so the two fields of that name are not
            // interchangeable.
            TALVORA.Common.Json.Token __token = __reader.GetToken();
            if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
              break;
            } else if (__token.type == TALVORA.Common.Json.Token.Type.Null) {
              break;
            } else if (__token.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
              List<int> __array = new List<int>();
              while (true) {
                __token = __reader.GetToken();
                if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
                  break;
                } else if (__token.type == TALVORA.Common.Json.Token.Type.None) {
                  break;
                } else {
                  __array.Add(__token.Int);
                }
              }
              this.devils = __array.ToArray();
            }
            break;
          }
          case "series_id": {
            // series_id uses the same integer-array pattern. Example: [1, 4] gives an int array of
            // 1 and 4, while null leaves the field null.
            TALVORA.Common.Json.Token __token = __reader.GetToken();
            if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
              break;
            } else if (__token.type == TALVORA.Common.Json.Token.Type.Null) {
              break;
            } else if (__token.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
              List<int> __array = new List<int>();
              while (true) {
                __token = __reader.GetToken();
                if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
                  break;
                } else if (__token.type == TALVORA.Common.Json.Token.Type.None) {
                  break;
                } else {
                  __array.Add(__token.Int);
                }
              }
              this.series_id = __array.ToArray();
            }
            break;
          }
          case "desc": {
            this.desc = __reader.GetToken().String;
            break;
          }
          case "lv": {
            this.lv = __reader.GetToken().String;
            break;
          }
          case "gk_id": {
            this.gk_id = __reader.GetToken().Int;
            break;
          }
          default: {
            // Unrecognised keys are skipped here too, keeping the reader aligned for the enclosing
            // object's loop.
            __reader.SkipValue();
            break;
          }
          }
        }
      }

    }
  }
}
