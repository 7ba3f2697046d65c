/*
 * Turns the ARTalkEventTutorial reply into four arrays of drama data, texts, names, charas and
 * commands, each element built by its own type's constructor from the shared reader. The
 * constructor walks the top-level object, and __parseResponse reads each key's value: the four
 * array keys share one pattern and every other key goes to the base parser. Elements that are JSON
 * null stay as null entries, so code reading these arrays must check each entry.
 */
using System.Collections.Generic;
using TALVORA.Common.Json;
using Peltevex.Http.Drama;

namespace Peltevex.Http.AR
{
    /// <summary>
    /// A field stays null when its key is missing or its value is not an array, so the four arrays
    /// can be absent independently of one another.
    /// </summary>
    public class ARTalkEventTutorialResponse : TALVORA.Http.Response
    {
        /// <summary>
        /// Built by SCText from the reader; may hold null entries and stays null if "texts" never
        /// arrives as an array.
        /// </summary>
        public SCText[] texts;

        /// <summary>
        /// Filled from "names" the same way, one SCName per non-null element.
        /// </summary>
        public SCName[] names;

        /// <summary>
        /// Filled from "charas" the same way, one SCChara per non-null element.
        /// </summary>
        public SCChara[] charas;

        /// <summary>
        /// Filled from "commands" the same way, one SCCommand per non-null element.
        /// </summary>
        public SCCommand[] commands;

        /// <summary>
        /// A null reader returns at once, leaving every array null.
        /// </summary>
        public ARTalkEventTutorialResponse(Reader __reader)
        {
            if (__reader == null)
            {
                return;
            }
            // Loops until the first ObjectEnd; ObjectBegin tokens are skipped and any other
            // token's string is taken as a key, with __parseResponse consuming its value so the
            // next read lands on the following key.
            while (true)
            {
                Token token = __reader.GetToken();
                if (token.type == Token.Type.ObjectBegin)
                {
                    continue;
                }
                if (token.type == Token.Type.ObjectEnd)
                {
                    break;
                }
                __parseResponse(token.GetString(), __reader);
            }
        }

        /// <summary>
        /// Each array case reads the value's first token, then gathers elements until an ArrayEnd
        /// or Error token ends the element loop.
        /// </summary>
        protected override void __parseResponse(string __key, Reader __reader)
        {
            switch (__key)
            {
                case "texts":
                    {
                        // An immediate ArrayEnd or Error leaves texts unchanged; this break leaves
                        // the switch case, not a loop.
                        Token token = __reader.GetToken();
                        if (token.type == Token.Type.ArrayEnd)
                        {
                            break;
                        }
                        if (token.type == Token.Type.Error)
                        {
                            break;
                        }
                        // Any other first token, such as a JSON null, also leaves texts unchanged.
                        if (token.type == Token.Type.ArrayBegin)
                        {
                            List<SCText> __tmp_list_texts = new List<SCText>();
                            while (true)
                            {
                                token = __reader.GetToken();
                                if (token.type == Token.Type.ArrayEnd)
                                {
                                    break;
                                }
                                // An Error partway through still keeps what was gathered: for one
                                // object followed by an error token, texts ends up with one
                                // element.
                                if (token.type == Token.Type.Error)
                                {
                                    break;
                                }
                                // Null entries keep their position, so texts[i] lines up with the
                                // reply's i-th element.
                                if (token.type == Token.Type.Null)
                                {
                                    __tmp_list_texts.Add(null);
                                    continue;
                                }
                                // The element's first token has already been read, so SCText's
                                // constructor continues from the reader's current position.
                                __tmp_list_texts.Add(new SCText(__reader));
                            }
                            // An empty array gives a zero-length texts, which differs from null.
                            texts = __tmp_list_texts.ToArray();
                        }
                        break;
                    }
                // Same steps as "texts", building SCName elements into names.
                case "names":
                    {
                        Token token = __reader.GetToken();
                        if (token.type == Token.Type.ArrayEnd)
                        {
                            break;
                        }
                        if (token.type == Token.Type.Error)
                        {
                            break;
                        }
                        if (token.type == Token.Type.ArrayBegin)
                        {
                            List<SCName> __tmp_list_names = new List<SCName>();
                            while (true)
                            {
                                token = __reader.GetToken();
                                if (token.type == Token.Type.ArrayEnd)
                                {
                                    break;
                                }
                                if (token.type == Token.Type.Error)
                                {
                                    break;
                                }
                                if (token.type == Token.Type.Null)
                                {
                                    __tmp_list_names.Add(null);
                                    continue;
                                }
                                __tmp_list_names.Add(new SCName(__reader));
                            }
                            names = __tmp_list_names.ToArray();
                        }
                        break;
                    }
                // Same steps, building SCChara elements into charas.
                case "charas":
                    {
                        Token token = __reader.GetToken();
                        if (token.type == Token.Type.ArrayEnd)
                        {
                            break;
                        }
                        if (token.type == Token.Type.Error)
                        {
                            break;
                        }
                        if (token.type == Token.Type.ArrayBegin)
                        {
                            List<SCChara> __tmp_list_charas = new List<SCChara>();
                            while (true)
                            {
                                token = __reader.GetToken();
                                if (token.type == Token.Type.ArrayEnd)
                                {
                                    break;
                                }
                                if (token.type == Token.Type.Error)
                                {
                                    break;
                                }
                                if (token.type == Token.Type.Null)
                                {
                                    __tmp_list_charas.Add(null);
                                    continue;
                                }
                                __tmp_list_charas.Add(new SCChara(__reader));
                            }
                            charas = __tmp_list_charas.ToArray();
                        }
                        break;
                    }
                // Same steps, building SCCommand elements into commands.
                case "commands":
                    {
                        Token token = __reader.GetToken();
                        if (token.type == Token.Type.ArrayEnd)
                        {
                            break;
                        }
                        if (token.type == Token.Type.Error)
                        {
                            break;
                        }
                        if (token.type == Token.Type.ArrayBegin)
                        {
                            List<SCCommand> __tmp_list_commands = new List<SCCommand>();
                            while (true)
                            {
                                token = __reader.GetToken();
                                if (token.type == Token.Type.ArrayEnd)
                                {
                                    break;
                                }
                                if (token.type == Token.Type.Error)
                                {
                                    break;
                                }
                                if (token.type == Token.Type.Null)
                                {
                                    __tmp_list_commands.Add(null);
                                    continue;
                                }
                                __tmp_list_commands.Add(new SCCommand(__reader));
                            }
                            commands = __tmp_list_commands.ToArray();
                        }
                        break;
                    }
                // Every other key goes to the base parser with the reader positioned at its value.
                default:
                    base.__parseResponse(__key, __reader);
                    break;
            }
        }
    }
}
