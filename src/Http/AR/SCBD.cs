/*
 * Holds one record read from JSON, filling each field from the key of the same name. The reader
 * constructor loops over tokens: it skips an ObjectBegin token, stops at ObjectEnd, and treats any
 * other token's string as a key for __parseResponse. That method reads only the value that follows
 * the key. Keys it does not list are dropped with SkipValue, so the reader is again positioned on
 * a key. The parameterless constructor leaves every field at its default.
 */
using TALVORA.Common.Json;

namespace Peltevex.Http.AR
{
    public class SCBD
    {
        public int id;

        /// <summary>
        /// Stays null unless the JSON has a "devil" key.
        /// </summary>
        public Peltevex.Http.Devil.SCBD devil;

        public string keyword;

        /// <summary>
        /// Filled from the JSON key spelled exactly "display_keyward"; the case label below must
        /// keep that spelling or the value is skipped.
        /// </summary>
        public string display_keyward;

        public bool is_place;

        public float photo_incidence;

        public int skinship_type;

        public int skinship_parts;

        public int skinship_parts_leftright;

        public string serif_detect_success;

        public string serif_skinship_request;

        public string serif_skinship_success;

        public string serif_skinship_failure;

        public string serif_photo_request;

        public string serif_photo_success;

        public string serif_photo_failure;

        public string serif_talk_success;

        public string serif_talk_failure;

        public string serif_out_of_sight;

        /// <summary>
        /// Every field keeps its default: 0, false or null.
        /// </summary>
        public SCBD() { }

        /// <summary>
        /// A null reader yields the same all-default object as the parameterless constructor.
        /// </summary>
        public SCBD(Reader __reader)
        {
            if (__reader == null)
            {
                return;
            }
            // The loop ends only at an ObjectEnd token, so the reader must be positioned at or
            // inside an object when it is passed in.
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
        /// Virtual so that a subclass can add keys. Each case reads exactly one value, which leaves
        /// the next token as a key for the constructor's loop.
        /// </summary>
        protected virtual void __parseResponse(string __key, Reader __reader)
        {
            switch (__key)
            {
                case "id":
                    {
                        id = __reader.GetToken().Int;
                        break;
                    }
                case "devil":
                    {
                        // The nested value is parsed from this same reader, so the next key is
                        // read from wherever that constructor leaves the reader.
                        devil = new Peltevex.Http.Devil.SCBD(__reader);
                        break;
                    }
                case "keyword":
                    {
                        keyword = __reader.GetToken().String;
                        break;
                    }
                case "display_keyward":
                    {
                        display_keyward = __reader.GetToken().String;
                        break;
                    }
                case "is_place":
                    {
                        is_place = __reader.GetToken().Bool;
                        break;
                    }
                case "photo_incidence":
                    {
                        photo_incidence = __reader.GetToken().Float;
                        break;
                    }
                case "skinship_type":
                    {
                        skinship_type = __reader.GetToken().Int;
                        break;
                    }
                case "skinship_parts":
                    {
                        skinship_parts = __reader.GetToken().Int;
                        break;
                    }
                case "skinship_parts_leftright":
                    {
                        skinship_parts_leftright = __reader.GetToken().Int;
                        break;
                    }
                case "serif_detect_success":
                    {
                        serif_detect_success = __reader.GetToken().String;
                        break;
                    }
                case "serif_skinship_request":
                    {
                        serif_skinship_request = __reader.GetToken().String;
                        break;
                    }
                case "serif_skinship_success":
                    {
                        serif_skinship_success = __reader.GetToken().String;
                        break;
                    }
                case "serif_skinship_failure":
                    {
                        serif_skinship_failure = __reader.GetToken().String;
                        break;
                    }
                case "serif_photo_request":
                    {
                        serif_photo_request = __reader.GetToken().String;
                        break;
                    }
                case "serif_photo_success":
                    {
                        serif_photo_success = __reader.GetToken().String;
                        break;
                    }
                case "serif_photo_failure":
                    {
                        serif_photo_failure = __reader.GetToken().String;
                        break;
                    }
                case "serif_talk_success":
                    {
                        serif_talk_success = __reader.GetToken().String;
                        break;
                    }
                case "serif_talk_failure":
                    {
                        serif_talk_failure = __reader.GetToken().String;
                        break;
                    }
                case "serif_out_of_sight":
                    {
                        serif_out_of_sight = __reader.GetToken().String;
                        break;
                    }
                default:
                    {
                        // The value of an unknown key is discarded whatever its shape; without
                        // this the value would be taken as the next key and the reader would fall
                        // out of step.
                        __reader.SkipValue();
                        break;
                    }
            }
        }
    }
}
