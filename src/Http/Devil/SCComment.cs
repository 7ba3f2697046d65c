/*
 * Holds one comment record read from one JSON object: the poster's id, name and level, smn_id, the
 * message id, text and timestamp, the like count and the is_open and is_liked flags. The
 * constructor loop passes each key to __parseResponse, which fills the matching field. Unknown
 * keys are skipped, and missing keys leave their fields at their defaults.
 */
using TALVORA.Common.Json;

namespace Peltevex {
	namespace Http {
		namespace Devil {
			public class SCComment
			{
				public int user_id;

				public string user_name;

				public int user_lv;

				public int smn_id;

				public long msg_id;

				public string msg;

				public long msg_ts;

				public int like;

				public bool is_open;

				public bool is_liked;

				public bool is_best;

				public float height;


				/**
				 * Constructor
				 */
				public SCComment() {
				}

				/**
				 * Constructor
				 * @param __reader Json.Reader
				 */
				public SCComment (TALVORA.Common.Json.Reader __reader)
				{
					if (__reader == null)
						return;

					// ObjectBegin is passed over, so the reader may start at the brace. The loop
					// ends at the matching ObjectEnd.
					while (true) {
						TALVORA.Common.Json.Token token = __reader.GetToken ();
						if (token.type == TALVORA.Common.Json.Token.Type.ObjectBegin)
							continue;
						if (token.type == TALVORA.Common.Json.Token.Type.ObjectEnd)
							break;
						__parseResponse (token.GetString (), __reader);
					}
				}

				/**
				 * Parse __key Value
				 * @param __key key
				 * @param __reader Json.Reader
				 */
				protected virtual void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
				{
					switch (__key) {
						case "user_id":
							this.user_id = __reader.GetToken().Int;
							break;
						case "user_name":
							this.user_name = __reader.GetToken().String;
							break;
						case "user_lv":
							this.user_lv = __reader.GetToken().Int;
							break;
						case "smn_id":
							this.smn_id = __reader.GetToken().Int;
							break;
						case "msg_id":
							// msg_id and msg_ts are read with Long into 64-bit fields, so values
							// above the int range keep their value. The other numeric keys are
							// read with Int.
							this.msg_id = __reader.GetToken().Long;
							break;
						case "msg":
							this.msg = __reader.GetToken().String;
							break;
						case "msg_ts":
							this.msg_ts = __reader.GetToken().Long;
							break;
						case "like":
							this.like = __reader.GetToken().Int;
							break;
						case "is_open":
							this.is_open = __reader.GetToken().Bool;
							break;
						case "is_liked":
							this.is_liked = __reader.GetToken().Bool;
							break;
						default:
							// Unknown values are consumed whole, so the next token read by the
							// loop is always a key.
							__reader.SkipValue();
							break;
						}
				}
			}
		} // namespace Devil
	} // namespace Http
} // namespace Peltevex
