/*
 * Holds a chart read from a JSON object: an int size and a flat int table. The reader constructor
 * skips the opening brace, stops at the closing one and hands each key to __parseResponse, which
 * reads the value from the shared reader.
 */
namespace Peltevex.Http.Fusion
{
    
public class SCChart
{
    /// <summary>
    /// size is read on its own; nothing here checks it against the length of tbl.
    /// </summary>
    public int size;
    public int[] tbl;
    public SCChart()
    {
    }
    /// <summary>
    /// With a null reader, size stays 0 and tbl stays null.
    /// </summary>
    public SCChart(TALVORA.Common.Json.Reader __reader)
    {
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
    protected virtual void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
    {
      switch (__key)
      {
        case "size":
          size = __reader.GetToken().Int;
          break;
        // tbl is read as a flat int array, for example [1, 0, 2, 5] becomes {1, 0, 2, 5}; null
        // leaves it null and [] gives a zero-length array.
        case "tbl":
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
                  tbl = __list0.ToArray();
                  break;
                }
            }
            break;
          }
        default:
          // Values of unknown keys are skipped so the loop lands on the next key.
          __reader.SkipValue();
          break;
      }
    }
}
}
