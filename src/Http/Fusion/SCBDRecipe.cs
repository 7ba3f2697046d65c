/*
 * Holds one recipe entry read from a JSON object: an id, a result id, an ingredient id list and
 * two int values. The reader constructor loops over tokens, skipping the opening brace and
 * stopping at the closing one, and hands each key to __parseResponse, which reads that key's value
 * from the same reader.
 */
namespace Peltevex.Http.Fusion
{
    
public class SCBDRecipe
{
    public int id;
    public int res_id;
    public int[] ingr_id;
    public int mag;
    public int fac_lv;
    /// <summary>
    /// Leaves every int at 0 and ingr_id null.
    /// </summary>
    public SCBDRecipe()
    {
    }
    public SCBDRecipe(TALVORA.Common.Json.Reader __reader)
    {
      // With a null reader the fields keep the same defaults as the parameterless constructor.
      if (__reader == null)
      {
        return;
      }
      for (;;)
      {
        TALVORA.Common.Json.Token token = __reader.GetToken();
        switch (token.type)
        {
          case TALVORA.Common.Json.Token.Type.ObjectBegin:
            continue;
          case TALVORA.Common.Json.Token.Type.ObjectEnd:
            return;
        }
        __parseResponse(token.GetString(), __reader);
      }
    }
    /// <summary>
    /// Virtual, so a subclass can handle extra keys and fall back to this method for the rest.
    /// </summary>
    protected virtual void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
    {
      switch (__key)
      {
        case "id":
          id = __reader.GetToken().Int;
          break;
        case "res_id":
          res_id = __reader.GetToken().Int;
          break;
        // ingr_id is an int array; [3, 8] becomes {3, 8}, [] gives a zero-length array, and null
        // leaves it null.
        case "ingr_id":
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
                  System.Collections.Generic.List<int> __list0 = new System.Collections.Generic.List<int>();
                  for (;;)
                  {
                    token = __reader.GetToken();
                    if (token.type == TALVORA.Common.Json.Token.Type.ArrayEnd || token.type == TALVORA.Common.Json.Token.Type.None)
                    {
                      break;
                    }
                    __list0.Add(token.Int);
                  }
                  ingr_id = __list0.ToArray();
                  break;
                }
            }
            break;
          }
        case "mag":
          mag = __reader.GetToken().Int;
          break;
        case "fac_lv":
          fac_lv = __reader.GetToken().Int;
          break;
        default:
          // Unknown keys have their value skipped, so new server fields do not break the key loop.
          __reader.SkipValue();
          break;
      }
    }
}
}
