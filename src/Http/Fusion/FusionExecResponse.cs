/*
 * Holds the outcome of a FusionExec call, filled by walking one JSON object key by key with a
 * shared TALVORA reader. The constructor skips the opening brace, stops at the closing one, and
 * treats every other token as a key for __parseResponse. That method reads the key's value from
 * the same reader, so each arm must consume exactly that value. Nested result and offer objects
 * are built by their own constructors from the current reader position.
 */
namespace Peltevex.Http.Fusion
{
    
public class FusionExecResponse : TALVORA.Http.Response
{
    public bool accident;
    public Peltevex.Http.Devil.SCDevil result;
    public string greeting;
    public Peltevex.Http.Offer.SCOffer offer;
    public bool is_review;
    public int remain_discount_times;
    public int max_discount_times;
    public FusionExecResponse(TALVORA.Common.Json.Reader __reader)
    {
      // With a null reader every field keeps its default: false, null or 0.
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
    protected override void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
    {
      switch (__key)
      {
        case "accident":
          accident = __reader.GetToken().Bool;
          break;
        case "result":
          result = new Peltevex.Http.Devil.SCDevil(__reader);
          break;
        case "greeting":
          greeting = __reader.GetToken().String;
          break;
        case "offer":
          offer = new Peltevex.Http.Offer.SCOffer(__reader);
          break;
        case "is_review":
          is_review = __reader.GetToken().Bool;
          break;
        case "remain_discount_times":
          remain_discount_times = __reader.GetToken().Int;
          break;
        case "max_discount_times":
          max_discount_times = __reader.GetToken().Int;
          break;
        // Keys not matched here, including any that fill res_code and msg, are left to the base
        // Response to read or skip.
        default:
          base.__parseResponse(__key, __reader);
          break;
      }
    }
}
}
