/*
 * Holds the fusion screen state returned by the server, built by reading one JSON object from a
 * TALVORA reader. The constructor loops over tokens, skipping the opening brace and stopping at
 * the closing one, and hands each key to __parseResponse. Each switch arm consumes exactly that
 * key's value from the shared reader: scalars take one token, nested objects are read by their own
 * constructors, and arrays are collected into a List and then copied to an array. Keys not named
 * in the switch are passed on to the base Response.
 */
namespace Peltevex.Http.Fusion
{
    
public class FusionResponse : TALVORA.Http.Response
{
    public int devil_max;
    /// <summary>
    /// stock and mag_tbl are the only arrays of nested objects here; a JSON null element becomes a
    /// null entry, so callers iterating them must allow for nulls.
    /// </summary>
    public Peltevex.Http.Devil.SCDevil[] stock;
    public int magn_own;
    public long helper;
    /// <summary>
    /// Each array field stays null until its key arrives holding an array; an empty JSON array
    /// gives a zero-length array instead, so null and empty mean different things.
    /// </summary>
    public long[] parties;
    public long[] dungeon_parties;
    public long[] defence_parties;
    public long[] dispatch_devils;
    public long[] skl_edt_devils;
    public int[] get_devil;
    /// <summary>
    /// igt and facility are single nested objects, built by their own constructors from the reader
    /// when their keys appear.
    /// </summary>
    public Peltevex.Http.Tutorial.SCInGameTutorial igt;
    public long[] tut_ingr_devils;
    public int[] recipe;
    public int discount_rate;
    public int[] discount_race;
    public int[] discount_rarity;
    public int remain_discount_times;
    public int max_discount_times;
    public int[] limit_level;
    public int[] limit_quest;
    public int[] limit_dungeon;
    public int[] limit_pict;
    public int[] limit_invalid;
    public int[] limit_level_cap;
    public int[] limit_facility_level;
    public Peltevex.Http.Facility.SCFacility facility;
    public int fac_level;
    public bool double_lock;
    public bool multi_lock;
    public SCResourceTable[] mag_tbl;
    public int[] result_grad_thr;
    /// <summary>
    /// result_grad_val is the only float array and is read with token.Float; result_grad_thr, read
    /// just before it in the switch, holds ints.
    /// </summary>
    public float[] result_grad_val;
    public int[] exp_bonus_per;
    public int[] mag_disc_per;
    public int[] disc_rarity_4;
    public int[] disc_rarity_5;
    public FusionResponse(TALVORA.Common.Json.Reader __reader)
    {
      // With a null reader the response is left with every field at its default: arrays and
      // objects null, numbers 0, flags false.
      if (__reader == null)
      {
        return;
      }
      for (;;)
      {
        TALVORA.Common.Json.Token token = __reader.GetToken();
        switch (token.type)
        {
          // The opening brace carries no key, so the loop just moves on to the next token.
          case TALVORA.Common.Json.Token.Type.ObjectBegin:
            continue;
          // The closing brace of the top-level object ends parsing; nested objects never reach
          // here because their constructors consume their own braces.
          case TALVORA.Common.Json.Token.Type.ObjectEnd:
            return;
        }
        // The token is taken as the key name; the switch arm in __parseResponse then reads that
        // key's value from the same reader.
        __parseResponse(token.GetString(), __reader);
      }
    }
    /// <summary>
    /// Dispatches on one key and reads its value; a key that appears twice is read twice, and a
    /// scalar keeps the later value.
    /// </summary>
    protected override void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
    {
      switch (__key)
      {
        case "devil_max":
          // Scalar keys consume exactly one token, so the next loop pass starts at the following
          // key.
          devil_max = __reader.GetToken().Int;
          break;
        // stock is an array of nested objects. For example [ {...}, null, {...} ] yields an array
        // of length 3 whose index 1 is null.
        case "stock":
          {
            TALVORA.Common.Json.Token token;
            token = __reader.GetToken();
            // The first token decides the shape: null or a stray ArrayEnd leaves stock as it was,
            // and any other token type is consumed without assigning anything.
            switch (token.type)
            {
              case TALVORA.Common.Json.Token.Type.ArrayEnd:
              case TALVORA.Common.Json.Token.Type.Null:
                break;
              case TALVORA.Common.Json.Token.Type.ArrayBegin:
                {
                  System.Collections.Generic.List<Peltevex.Http.Devil.SCDevil> __list0 = new System.Collections.Generic.List<Peltevex.Http.Devil.SCDevil>();
                  for (;;)
                  {
                    token = __reader.GetToken();
                    // An ArrayEnd ends the list normally; a None token ends it the same way,
                    // keeping whatever elements were read before it.
                    if (token.type == TALVORA.Common.Json.Token.Type.ArrayEnd || token.type == TALVORA.Common.Json.Token.Type.None)
                    {
                      break;
                    }
                    // A JSON null element is stored as a null entry so the positions of later
                    // elements are preserved.
                    if (token.type == TALVORA.Common.Json.Token.Type.Null)
                    {
                      __list0.Add(null);
                    }
                    else
                    {
                      // The element's first token has already been read by GetToken above, so the
                      // nested constructor continues from the reader position after that token.
                      __list0.Add(new Peltevex.Http.Devil.SCDevil(__reader));
                    }
                  }
                  // The array is assigned only after the whole list is read; a later "stock": null
                  // leaves this earlier array in place rather than clearing it.
                  stock = __list0.ToArray();
                  break;
                }
            }
            // The inner break leaves only the token-type switch; this break leaves the key's case.
            break;
          }
        case "magn_own":
          magn_own = __reader.GetToken().Int;
          break;
        case "helper":
          // helper is read with Long, so identifiers beyond int range keep their full value.
          helper = __reader.GetToken().Long;
          break;
        // parties holds long values, for example [10, 20, 30] becomes {10, 20, 30}; [] becomes a
        // zero-length array and null leaves the field null.
        case "parties":
          {
            TALVORA.Common.Json.Token token;
            token = __reader.GetToken();
            switch (token.type)
            {
              case TALVORA.Common.Json.Token.Type.ArrayEnd:
              case TALVORA.Common.Json.Token.Type.Null:
                break;
              case TALVORA.Common.Json.Token.Type.ArrayBegin:
                {
                  System.Collections.Generic.List<long> __list1 = new System.Collections.Generic.List<long>();
                  for (;;)
                  {
                    token = __reader.GetToken();
                    if (token.type == TALVORA.Common.Json.Token.Type.ArrayEnd || token.type == TALVORA.Common.Json.Token.Type.None)
                    {
                      break;
                    }
                    // Every element is read with token.Long; elements are not checked for type or
                    // null here.
                    __list1.Add(token.Long);
                  }
                  parties = __list1.ToArray();
                  break;
                }
            }
            break;
          }
        // dungeon_parties uses the same long-array reading as parties, and is assigned only if the
        // value opens with ArrayBegin.
        case "dungeon_parties":
          {
            TALVORA.Common.Json.Token token;
            token = __reader.GetToken();
            switch (token.type)
            {
              case TALVORA.Common.Json.Token.Type.ArrayEnd:
              case TALVORA.Common.Json.Token.Type.Null:
                break;
              case TALVORA.Common.Json.Token.Type.ArrayBegin:
                {
                  System.Collections.Generic.List<long> __list2 = new System.Collections.Generic.List<long>();
                  for (;;)
                  {
                    token = __reader.GetToken();
                    if (token.type == TALVORA.Common.Json.Token.Type.ArrayEnd || token.type == TALVORA.Common.Json.Token.Type.None)
                    {
                      break;
                    }
                    __list2.Add(token.Long);
                  }
                  dungeon_parties = __list2.ToArray();
                  break;
                }
            }
            break;
          }
        // defence_parties follows the same long-array pattern; a repeated key with an array
        // replaces the earlier array, but a repeated null does not clear it.
        case "defence_parties":
          {
            TALVORA.Common.Json.Token token;
            token = __reader.GetToken();
            switch (token.type)
            {
              case TALVORA.Common.Json.Token.Type.ArrayEnd:
              case TALVORA.Common.Json.Token.Type.Null:
                break;
              case TALVORA.Common.Json.Token.Type.ArrayBegin:
                {
                  System.Collections.Generic.List<long> __list3 = new System.Collections.Generic.List<long>();
                  for (;;)
                  {
                    token = __reader.GetToken();
                    if (token.type == TALVORA.Common.Json.Token.Type.ArrayEnd || token.type == TALVORA.Common.Json.Token.Type.None)
                    {
                      break;
                    }
                    __list3.Add(token.Long);
                  }
                  defence_parties = __list3.ToArray();
                  break;
                }
            }
            break;
          }
        // dispatch_devils is read as a long array; a value that is neither an array nor null is
        // consumed without changing the field.
        case "dispatch_devils":
          {
            TALVORA.Common.Json.Token token;
            token = __reader.GetToken();
            switch (token.type)
            {
              case TALVORA.Common.Json.Token.Type.ArrayEnd:
              case TALVORA.Common.Json.Token.Type.Null:
                break;
              case TALVORA.Common.Json.Token.Type.ArrayBegin:
                {
                  System.Collections.Generic.List<long> __list4 = new System.Collections.Generic.List<long>();
                  for (;;)
                  {
                    token = __reader.GetToken();
                    if (token.type == TALVORA.Common.Json.Token.Type.ArrayEnd || token.type == TALVORA.Common.Json.Token.Type.None)
                    {
                      break;
                    }
                    __list4.Add(token.Long);
                  }
                  dispatch_devils = __list4.ToArray();
                  break;
                }
            }
            break;
          }
        // skl_edt_devils is read as a long array in the same way as the other id lists above.
        case "skl_edt_devils":
          {
            TALVORA.Common.Json.Token token;
            token = __reader.GetToken();
            switch (token.type)
            {
              case TALVORA.Common.Json.Token.Type.ArrayEnd:
              case TALVORA.Common.Json.Token.Type.Null:
                break;
              case TALVORA.Common.Json.Token.Type.ArrayBegin:
                {
                  System.Collections.Generic.List<long> __list5 = new System.Collections.Generic.List<long>();
                  for (;;)
                  {
                    token = __reader.GetToken();
                    if (token.type == TALVORA.Common.Json.Token.Type.ArrayEnd || token.type == TALVORA.Common.Json.Token.Type.None)
                    {
                      break;
                    }
                    __list5.Add(token.Long);
                  }
                  skl_edt_devils = __list5.ToArray();
                  break;
                }
            }
            break;
          }
        // get_devil is an int array, so each element goes through token.Int; [4, 7] becomes {4,
        // 7}.
        case "get_devil":
          {
            TALVORA.Common.Json.Token token;
            token = __reader.GetToken();
            switch (token.type)
            {
              case TALVORA.Common.Json.Token.Type.ArrayEnd:
              case TALVORA.Common.Json.Token.Type.Null:
                break;
              case TALVORA.Common.Json.Token.Type.ArrayBegin:
                {
                  System.Collections.Generic.List<int> __list6 = new System.Collections.Generic.List<int>();
                  for (;;)
                  {
                    token = __reader.GetToken();
                    if (token.type == TALVORA.Common.Json.Token.Type.ArrayEnd || token.type == TALVORA.Common.Json.Token.Type.None)
                    {
                      break;
                    }
                    __list6.Add(token.Int);
                  }
                  get_devil = __list6.ToArray();
                  break;
                }
            }
            break;
          }
        // igt is a single nested object; its constructor consumes the whole value, including its
        // braces.
        case "igt":
          igt = new Peltevex.Http.Tutorial.SCInGameTutorial(__reader);
          break;
        // tut_ingr_devils is a long array read like parties; an empty JSON array leaves a
        // zero-length array rather than null.
        case "tut_ingr_devils":
          {
            TALVORA.Common.Json.Token token;
            token = __reader.GetToken();
            switch (token.type)
            {
              case TALVORA.Common.Json.Token.Type.ArrayEnd:
              case TALVORA.Common.Json.Token.Type.Null:
                break;
              case TALVORA.Common.Json.Token.Type.ArrayBegin:
                {
                  System.Collections.Generic.List<long> __list7 = new System.Collections.Generic.List<long>();
                  for (;;)
                  {
                    token = __reader.GetToken();
                    if (token.type == TALVORA.Common.Json.Token.Type.ArrayEnd || token.type == TALVORA.Common.Json.Token.Type.None)
                    {
                      break;
                    }
                    __list7.Add(token.Long);
                  }
                  tut_ingr_devils = __list7.ToArray();
                  break;
                }
            }
            break;
          }
        // recipe is an int array; for example [101, 102] gives {101, 102} in the same order as the
        // JSON.
        case "recipe":
          {
            TALVORA.Common.Json.Token token;
            token = __reader.GetToken();
            switch (token.type)
            {
              case TALVORA.Common.Json.Token.Type.ArrayEnd:
              case TALVORA.Common.Json.Token.Type.Null:
                break;
              case TALVORA.Common.Json.Token.Type.ArrayBegin:
                {
                  System.Collections.Generic.List<int> __list8 = new System.Collections.Generic.List<int>();
                  for (;;)
                  {
                    token = __reader.GetToken();
                    if (token.type == TALVORA.Common.Json.Token.Type.ArrayEnd || token.type == TALVORA.Common.Json.Token.Type.None)
                    {
                      break;
                    }
                    __list8.Add(token.Int);
                  }
                  recipe = __list8.ToArray();
                  break;
                }
            }
            break;
          }
        case "discount_rate":
          // discount_rate is a single int, separate from the discount_race and discount_rarity
          // arrays that follow.
          discount_rate = __reader.GetToken().Int;
          break;
        // discount_race is an int array, assigned only when the value opens with ArrayBegin.
        case "discount_race":
          {
            TALVORA.Common.Json.Token token;
            token = __reader.GetToken();
            switch (token.type)
            {
              case TALVORA.Common.Json.Token.Type.ArrayEnd:
              case TALVORA.Common.Json.Token.Type.Null:
                break;
              case TALVORA.Common.Json.Token.Type.ArrayBegin:
                {
                  System.Collections.Generic.List<int> __list9 = new System.Collections.Generic.List<int>();
                  for (;;)
                  {
                    token = __reader.GetToken();
                    if (token.type == TALVORA.Common.Json.Token.Type.ArrayEnd || token.type == TALVORA.Common.Json.Token.Type.None)
                    {
                      break;
                    }
                    __list9.Add(token.Int);
                  }
                  discount_race = __list9.ToArray();
                  break;
                }
            }
            break;
          }
        // discount_rarity is an int array read with token.Int; a None token inside it stops the
        // list early with the elements read so far.
        case "discount_rarity":
          {
            TALVORA.Common.Json.Token token;
            token = __reader.GetToken();
            switch (token.type)
            {
              case TALVORA.Common.Json.Token.Type.ArrayEnd:
              case TALVORA.Common.Json.Token.Type.Null:
                break;
              case TALVORA.Common.Json.Token.Type.ArrayBegin:
                {
                  System.Collections.Generic.List<int> __list10 = new System.Collections.Generic.List<int>();
                  for (;;)
                  {
                    token = __reader.GetToken();
                    if (token.type == TALVORA.Common.Json.Token.Type.ArrayEnd || token.type == TALVORA.Common.Json.Token.Type.None)
                    {
                      break;
                    }
                    __list10.Add(token.Int);
                  }
                  discount_rarity = __list10.ToArray();
                  break;
                }
            }
            break;
          }
        case "remain_discount_times":
          // The two discount counters are single ints; FusionExecResponse reads the same two keys.
          remain_discount_times = __reader.GetToken().Int;
          break;
        case "max_discount_times":
          max_discount_times = __reader.GetToken().Int;
          break;
        // The limit_ arrays from here to limit_facility_level all share one shape: int elements,
        // null or a stray ArrayEnd leaves the field unchanged, and [] gives a zero-length array.
        case "limit_level":
          {
            TALVORA.Common.Json.Token token;
            token = __reader.GetToken();
            switch (token.type)
            {
              case TALVORA.Common.Json.Token.Type.ArrayEnd:
              case TALVORA.Common.Json.Token.Type.Null:
                break;
              case TALVORA.Common.Json.Token.Type.ArrayBegin:
                {
                  System.Collections.Generic.List<int> __list11 = new System.Collections.Generic.List<int>();
                  for (;;)
                  {
                    token = __reader.GetToken();
                    if (token.type == TALVORA.Common.Json.Token.Type.ArrayEnd || token.type == TALVORA.Common.Json.Token.Type.None)
                    {
                      break;
                    }
                    __list11.Add(token.Int);
                  }
                  limit_level = __list11.ToArray();
                  break;
                }
            }
            break;
          }
        // limit_quest is an int array; [1, 2, 3] becomes {1, 2, 3}.
        case "limit_quest":
          {
            TALVORA.Common.Json.Token token;
            token = __reader.GetToken();
            switch (token.type)
            {
              case TALVORA.Common.Json.Token.Type.ArrayEnd:
              case TALVORA.Common.Json.Token.Type.Null:
                break;
              case TALVORA.Common.Json.Token.Type.ArrayBegin:
                {
                  System.Collections.Generic.List<int> __list12 = new System.Collections.Generic.List<int>();
                  for (;;)
                  {
                    token = __reader.GetToken();
                    if (token.type == TALVORA.Common.Json.Token.Type.ArrayEnd || token.type == TALVORA.Common.Json.Token.Type.None)
                    {
                      break;
                    }
                    __list12.Add(token.Int);
                  }
                  limit_quest = __list12.ToArray();
                  break;
                }
            }
            break;
          }
        // limit_dungeon is an int array read the same way as limit_level.
        case "limit_dungeon":
          {
            TALVORA.Common.Json.Token token;
            token = __reader.GetToken();
            switch (token.type)
            {
              case TALVORA.Common.Json.Token.Type.ArrayEnd:
              case TALVORA.Common.Json.Token.Type.Null:
                break;
              case TALVORA.Common.Json.Token.Type.ArrayBegin:
                {
                  System.Collections.Generic.List<int> __list13 = new System.Collections.Generic.List<int>();
                  for (;;)
                  {
                    token = __reader.GetToken();
                    if (token.type == TALVORA.Common.Json.Token.Type.ArrayEnd || token.type == TALVORA.Common.Json.Token.Type.None)
                    {
                      break;
                    }
                    __list13.Add(token.Int);
                  }
                  limit_dungeon = __list13.ToArray();
                  break;
                }
            }
            break;
          }
        // limit_pict is an int array; JSON order is kept because elements are appended in reading
        // order.
        case "limit_pict":
          {
            TALVORA.Common.Json.Token token;
            token = __reader.GetToken();
            switch (token.type)
            {
              case TALVORA.Common.Json.Token.Type.ArrayEnd:
              case TALVORA.Common.Json.Token.Type.Null:
                break;
              case TALVORA.Common.Json.Token.Type.ArrayBegin:
                {
                  System.Collections.Generic.List<int> __list14 = new System.Collections.Generic.List<int>();
                  for (;;)
                  {
                    token = __reader.GetToken();
                    if (token.type == TALVORA.Common.Json.Token.Type.ArrayEnd || token.type == TALVORA.Common.Json.Token.Type.None)
                    {
                      break;
                    }
                    __list14.Add(token.Int);
                  }
                  limit_pict = __list14.ToArray();
                  break;
                }
            }
            break;
          }
        // limit_invalid is an int array read the same way as the other limit_ arrays.
        case "limit_invalid":
          {
            TALVORA.Common.Json.Token token;
            token = __reader.GetToken();
            switch (token.type)
            {
              case TALVORA.Common.Json.Token.Type.ArrayEnd:
              case TALVORA.Common.Json.Token.Type.Null:
                break;
              case TALVORA.Common.Json.Token.Type.ArrayBegin:
                {
                  System.Collections.Generic.List<int> __list15 = new System.Collections.Generic.List<int>();
                  for (;;)
                  {
                    token = __reader.GetToken();
                    if (token.type == TALVORA.Common.Json.Token.Type.ArrayEnd || token.type == TALVORA.Common.Json.Token.Type.None)
                    {
                      break;
                    }
                    __list15.Add(token.Int);
                  }
                  limit_invalid = __list15.ToArray();
                  break;
                }
            }
            break;
          }
        // limit_level_cap is an int array; a null value leaves any array from an earlier
        // occurrence of the key in place.
        case "limit_level_cap":
          {
            TALVORA.Common.Json.Token token;
            token = __reader.GetToken();
            switch (token.type)
            {
              case TALVORA.Common.Json.Token.Type.ArrayEnd:
              case TALVORA.Common.Json.Token.Type.Null:
                break;
              case TALVORA.Common.Json.Token.Type.ArrayBegin:
                {
                  System.Collections.Generic.List<int> __list16 = new System.Collections.Generic.List<int>();
                  for (;;)
                  {
                    token = __reader.GetToken();
                    if (token.type == TALVORA.Common.Json.Token.Type.ArrayEnd || token.type == TALVORA.Common.Json.Token.Type.None)
                    {
                      break;
                    }
                    __list16.Add(token.Int);
                  }
                  limit_level_cap = __list16.ToArray();
                  break;
                }
            }
            break;
          }
        // limit_facility_level is the last of the limit_ int arrays.
        case "limit_facility_level":
          {
            TALVORA.Common.Json.Token token;
            token = __reader.GetToken();
            switch (token.type)
            {
              case TALVORA.Common.Json.Token.Type.ArrayEnd:
              case TALVORA.Common.Json.Token.Type.Null:
                break;
              case TALVORA.Common.Json.Token.Type.ArrayBegin:
                {
                  System.Collections.Generic.List<int> __list17 = new System.Collections.Generic.List<int>();
                  for (;;)
                  {
                    token = __reader.GetToken();
                    if (token.type == TALVORA.Common.Json.Token.Type.ArrayEnd || token.type == TALVORA.Common.Json.Token.Type.None)
                    {
                      break;
                    }
                    __list17.Add(token.Int);
                  }
                  limit_facility_level = __list17.ToArray();
                  break;
                }
            }
            break;
          }
        case "facility":
          // facility is a single nested object read by its own constructor from the reader.
          facility = new Peltevex.Http.Facility.SCFacility(__reader);
          break;
        case "fac_level":
          // fac_level is a separate int; it is not taken from the facility object.
          fac_level = __reader.GetToken().Int;
          break;
        case "double_lock":
          // Each lock flag is read as one Bool token and stays false when its key is absent.
          double_lock = __reader.GetToken().Bool;
          break;
        case "multi_lock":
          multi_lock = __reader.GetToken().Bool;
          break;
        // mag_tbl is an array of SCResourceTable objects; as with stock, JSON null elements become
        // null entries.
        case "mag_tbl":
          {
            TALVORA.Common.Json.Token token;
            token = __reader.GetToken();
            switch (token.type)
            {
              case TALVORA.Common.Json.Token.Type.ArrayEnd:
              case TALVORA.Common.Json.Token.Type.Null:
                break;
              case TALVORA.Common.Json.Token.Type.ArrayBegin:
                {
                  System.Collections.Generic.List<SCResourceTable> __list18 = new System.Collections.Generic.List<SCResourceTable>();
                  for (;;)
                  {
                    token = __reader.GetToken();
                    if (token.type == TALVORA.Common.Json.Token.Type.ArrayEnd || token.type == TALVORA.Common.Json.Token.Type.None)
                    {
                      break;
                    }
                    if (token.type == TALVORA.Common.Json.Token.Type.Null)
                    {
                      // The null entry keeps the index of every later table unchanged.
                      __list18.Add(null);
                    }
                    else
                    {
                      // As with stock, the element's opening token has already been read, so the
                      // constructor continues from the reader position after it.
                      __list18.Add(new SCResourceTable(__reader));
                    }
                  }
                  mag_tbl = __list18.ToArray();
                  break;
                }
            }
            break;
          }
        // result_grad_thr is an int array; result_grad_val below is read separately, and nothing
        // here checks that the two have the same length.
        case "result_grad_thr":
          {
            TALVORA.Common.Json.Token token;
            token = __reader.GetToken();
            switch (token.type)
            {
              case TALVORA.Common.Json.Token.Type.ArrayEnd:
              case TALVORA.Common.Json.Token.Type.Null:
                break;
              case TALVORA.Common.Json.Token.Type.ArrayBegin:
                {
                  System.Collections.Generic.List<int> __list19 = new System.Collections.Generic.List<int>();
                  for (;;)
                  {
                    token = __reader.GetToken();
                    if (token.type == TALVORA.Common.Json.Token.Type.ArrayEnd || token.type == TALVORA.Common.Json.Token.Type.None)
                    {
                      break;
                    }
                    __list19.Add(token.Int);
                  }
                  result_grad_thr = __list19.ToArray();
                  break;
                }
            }
            break;
          }
        // result_grad_val reads each element with token.Float; for example [0.5, 1.5] gives {0.5f,
        // 1.5f}.
        case "result_grad_val":
          {
            TALVORA.Common.Json.Token token;
            token = __reader.GetToken();
            switch (token.type)
            {
              case TALVORA.Common.Json.Token.Type.ArrayEnd:
              case TALVORA.Common.Json.Token.Type.Null:
                break;
              case TALVORA.Common.Json.Token.Type.ArrayBegin:
                {
                  System.Collections.Generic.List<float> __list20 = new System.Collections.Generic.List<float>();
                  for (;;)
                  {
                    token = __reader.GetToken();
                    if (token.type == TALVORA.Common.Json.Token.Type.ArrayEnd || token.type == TALVORA.Common.Json.Token.Type.None)
                    {
                      break;
                    }
                    __list20.Add(token.Float);
                  }
                  result_grad_val = __list20.ToArray();
                  break;
                }
            }
            break;
          }
        // exp_bonus_per is an int array read with token.Int.
        case "exp_bonus_per":
          {
            TALVORA.Common.Json.Token token;
            token = __reader.GetToken();
            switch (token.type)
            {
              case TALVORA.Common.Json.Token.Type.ArrayEnd:
              case TALVORA.Common.Json.Token.Type.Null:
                break;
              case TALVORA.Common.Json.Token.Type.ArrayBegin:
                {
                  System.Collections.Generic.List<int> __list21 = new System.Collections.Generic.List<int>();
                  for (;;)
                  {
                    token = __reader.GetToken();
                    if (token.type == TALVORA.Common.Json.Token.Type.ArrayEnd || token.type == TALVORA.Common.Json.Token.Type.None)
                    {
                      break;
                    }
                    __list21.Add(token.Int);
                  }
                  exp_bonus_per = __list21.ToArray();
                  break;
                }
            }
            break;
          }
        // mag_disc_per is an int array read the same way as exp_bonus_per.
        case "mag_disc_per":
          {
            TALVORA.Common.Json.Token token;
            token = __reader.GetToken();
            switch (token.type)
            {
              case TALVORA.Common.Json.Token.Type.ArrayEnd:
              case TALVORA.Common.Json.Token.Type.Null:
                break;
              case TALVORA.Common.Json.Token.Type.ArrayBegin:
                {
                  System.Collections.Generic.List<int> __list22 = new System.Collections.Generic.List<int>();
                  for (;;)
                  {
                    token = __reader.GetToken();
                    if (token.type == TALVORA.Common.Json.Token.Type.ArrayEnd || token.type == TALVORA.Common.Json.Token.Type.None)
                    {
                      break;
                    }
                    __list22.Add(token.Int);
                  }
                  mag_disc_per = __list22.ToArray();
                  break;
                }
            }
            break;
          }
        // disc_rarity_4 and disc_rarity_5 are separate int arrays, each assigned only when its
        // value opens with ArrayBegin.
        case "disc_rarity_4":
          {
            TALVORA.Common.Json.Token token;
            token = __reader.GetToken();
            switch (token.type)
            {
              case TALVORA.Common.Json.Token.Type.ArrayEnd:
              case TALVORA.Common.Json.Token.Type.Null:
                break;
              case TALVORA.Common.Json.Token.Type.ArrayBegin:
                {
                  System.Collections.Generic.List<int> __list23 = new System.Collections.Generic.List<int>();
                  for (;;)
                  {
                    token = __reader.GetToken();
                    if (token.type == TALVORA.Common.Json.Token.Type.ArrayEnd || token.type == TALVORA.Common.Json.Token.Type.None)
                    {
                      break;
                    }
                    __list23.Add(token.Int);
                  }
                  disc_rarity_4 = __list23.ToArray();
                  break;
                }
            }
            break;
          }
        // disc_rarity_5 is the last key handled here; [] gives a zero-length array.
        case "disc_rarity_5":
          {
            TALVORA.Common.Json.Token token;
            token = __reader.GetToken();
            switch (token.type)
            {
              case TALVORA.Common.Json.Token.Type.ArrayEnd:
              case TALVORA.Common.Json.Token.Type.Null:
                break;
              case TALVORA.Common.Json.Token.Type.ArrayBegin:
                {
                  System.Collections.Generic.List<int> __list24 = new System.Collections.Generic.List<int>();
                  for (;;)
                  {
                    token = __reader.GetToken();
                    if (token.type == TALVORA.Common.Json.Token.Type.ArrayEnd || token.type == TALVORA.Common.Json.Token.Type.None)
                    {
                      break;
                    }
                    __list24.Add(token.Int);
                  }
                  disc_rarity_5 = __list24.ToArray();
                  break;
                }
            }
            break;
          }
        // Any other key goes to the base Response, which must consume its value so the constructor
        // loop stays aligned on keys.
        default:
          base.__parseResponse(__key, __reader);
          break;
      }
    }
}
}
