/*
 * Holds a devil id and a list of message strings, read from a JSON object. The constructor loops
 * over the keys, and __parseResponse stores id, collects msgs and skips anything else.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Peltevex.Http.Devil
{

    /** 僚魔の発言集[Lv10] */
    public class SCSpeak
    {
        /** 悪魔ID */
        public int id;
        /** 発言集[Lv10] */
        public string[] msgs;
        
        public SCSpeak()
        {
        }

        public SCSpeak(TALVORA.Common.Json.Reader __reader)
        {
            if (__reader == null)
            {
                return;
            }
            for(;;)
            {
                TALVORA.Common.Json.Token t = __reader.GetToken();
                if (t.type == TALVORA.Common.Json.Token.Type.ObjectBegin)
                {
                    continue;
                }
                if (t.type == TALVORA.Common.Json.Token.Type.ObjectEnd)
                {
                    break;
                }
                __parseResponse(t.GetString(), __reader);
            }
        }
        
        protected virtual void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
        {
            switch (__key)
            {
                case "id": // u4.
                    id = __reader.GetToken().Int;
                    break;
                case "msgs": // String [].
                    { 
                        // ArrayEnd or None as the first token leaves msgs untouched, and any token
                        // other than ArrayBegin is consumed without assigning anything.
                        TALVORA.Common.Json.Token t = __reader.GetToken();

                        if (t.type == TALVORA.Common.Json.Token.Type.ArrayEnd) break;
                        if (t.type == TALVORA.Common.Json.Token.Type.None) break;

                        if (t.type == TALVORA.Common.Json.Token.Type.ArrayBegin)
                        {				
                            List<string> __list = new List<string>();
                            for(;;)
                            {
                                // No Null case exists for elements here, because each string is
                                // taken straight from its own token and no nested constructor is
                                // involved.
                                t = __reader.GetToken();

                                if (t.type == TALVORA.Common.Json.Token.Type.ArrayEnd)
                                {
                                    break;
                                }
                                if (t.type == TALVORA.Common.Json.Token.Type.None)
                                {
                                    break;
                                }
							
                                // Elements keep their source order, so ["a","b"] yields a
                                // two-element array.
                                __list.Add(t.String);
                            }					
                            // An empty [] still replaces msgs with a zero-length array.
                            msgs = __list.ToArray();
                        }
            		}
                    break;
                default:
                    __reader.SkipValue();
                    break;
            }
        }
    }
}
