/*
 * Holds the reply to a MultiFusionExec call: a nested result object, a greeting string and a
 * nested offer object. The constructor walks one JSON object, skipping its opening brace, stopping
 * at its closing one, and passing each key to __parseResponse, which reads the value from the same
 * reader.
 */
namespace Peltevex.Http.Fusion
{
    
public class MultiFusionExecResponse : TALVORA.Http.Response
{
    public Peltevex.Http.Devil.SCDevil result;
    public string greeting;
    public Peltevex.Http.Offer.SCOffer offer;
    public MultiFusionExecResponse(TALVORA.Common.Json.Reader __reader)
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
    protected override void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
    {
      switch (__key)
      {
        case "result":
          result = new Peltevex.Http.Devil.SCDevil(__reader);
          break;
        case "greeting":
          greeting = __reader.GetToken().String;
          break;
        case "offer":
          offer = new Peltevex.Http.Offer.SCOffer(__reader);
          break;
        // Keys not matched here go to the base Response, which is left to read or skip their
        // values.
        default:
          base.__parseResponse(__key, __reader);
          break;
      }
    }
}
}
