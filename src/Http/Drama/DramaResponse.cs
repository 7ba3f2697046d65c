/*
 * Parses the Drama.do reply into five arrays that describe a drama: texts, names, characters,
 * commands and selects. The constructor loops over the keys of the top-level object.
 * __parseResponse reads each of the five known keys with the same array routine and hands the
 * reader to the element type's constructor for every object element. All other keys go to the base
 * response parser. Arrays missing from the reply stay null, so callers must check them before use.
 */
using TALVORA.Common.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Peltevex.Http.Drama {
	public class DramaResponse : TALVORA.Http.Response {
		
		/// <summary>text一覧</summary>
		public SCText[] texts;
		
		/// <summary>name一覧</summary>
		public SCName[] names;
		
		/// <summary>chara一覧</summary>
		public SCChara[] charas;
		
		/// <summary>command一覧</summary>
		public SCCommand[] commands;
		
		/// <summary>select一覧</summary>
		public SCSelect[] selects;
		
		/// <summary>コンストラクタ</summary>
		public DramaResponse(TALVORA.Common.Json.Reader __reader) {
			if(__reader == null) {
				return;
			}
			for(;;) {
				TALVORA.Common.Json.Token token = __reader.GetToken();
				if(token.type == TALVORA.Common.Json.Token.Type.ObjectBegin) {
					continue;
				} else if(token.type == TALVORA.Common.Json.Token.Type.ObjectEnd) {
					break;
				}
				this.__parseResponse(token.GetString(), __reader);
			}
			return;
		}
		
		/// <summary>レスポンス解析</summary>
		protected override void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader) {
			switch(__key) {
			case "texts":
				{
					// This is the array routine used for all five keys. The field is set only if
					// the first token is ArrayBegin; ArrayEnd, None or any other value such as a
					// JSON null leaves it null. Inside the array, a Null element adds a null slot,
					// None ends the list early and keeps what was collected, and any other token
					// is taken as the start of an element object whose ObjectBegin is already
					// consumed. For example, [{...},null,{...}] gives a three-slot array with a
					// null in the middle, and [] gives a zero-length array.
					TALVORA.Common.Json.Token token = __reader.GetToken();
					if(token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
						break;
					} else if(token.type == TALVORA.Common.Json.Token.Type.None) {
						break;
					} else if(token.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
						List<SCText> tmpList = new List<SCText>();
						for(;;) {
							token  = __reader.GetToken();
							if(token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
								break;
							} else if(token.type == TALVORA.Common.Json.Token.Type.None) {
								break;
							} else if(token.type == TALVORA.Common.Json.Token.Type.Null) {
								tmpList.Add(null);
								continue;
							}
							// The element constructor reads keys until its ObjectEnd, which leaves
							// the reader on the next array token.
							tmpList.Add(new SCText(__reader));
						}
						this.texts = tmpList.ToArray();
					}
					break;
				}
			case "names":
				{
					TALVORA.Common.Json.Token token = __reader.GetToken();
					if(token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
						break;
					} else if(token.type == TALVORA.Common.Json.Token.Type.None) {
						break;
					} else if(token.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
						List<SCName> tmpList = new List<SCName>();
						for(;;) {
							token  = __reader.GetToken();
							if(token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
								break;
							} else if(token.type == TALVORA.Common.Json.Token.Type.None) {
								break;
							} else if(token.type == TALVORA.Common.Json.Token.Type.Null) {
								tmpList.Add(null);
								continue;
							}
							// SCName elements are read through SCName's own reader constructor,
							// which passes every key to SCData's parser.
							tmpList.Add(new SCName(__reader));
						}
						this.names = tmpList.ToArray();
					}
					break;
				}
			case "charas":
				{
					TALVORA.Common.Json.Token token = __reader.GetToken();
					if(token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
						break;
					} else if(token.type == TALVORA.Common.Json.Token.Type.None) {
						break;
					} else if(token.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
						List<SCChara> tmpList = new List<SCChara>();
						for(;;) {
							token  = __reader.GetToken();
							if(token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
								break;
							} else if(token.type == TALVORA.Common.Json.Token.Type.None) {
								break;
							} else if(token.type == TALVORA.Common.Json.Token.Type.Null) {
								tmpList.Add(null);
								continue;
							}
							// Each character element reads id, name_id and img and skips any other
							// key.
							tmpList.Add(new SCChara(__reader));
						}
						this.charas = tmpList.ToArray();
					}
					break;
				}
			case "commands":
				{
					TALVORA.Common.Json.Token token = __reader.GetToken();
					if(token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
						break;
					} else if(token.type == TALVORA.Common.Json.Token.Type.None) {
						break;
					} else if(token.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
						List<SCCommand> tmpList = new List<SCCommand>();
						for(;;) {
							token  = __reader.GetToken();
							if(token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
								break;
							} else if(token.type == TALVORA.Common.Json.Token.Type.None) {
								break;
							} else if(token.type == TALVORA.Common.Json.Token.Type.Null) {
								tmpList.Add(null);
								continue;
							}
							// A command element keeps every field the JSON leaves out at its
							// default: zero for integers and null for strings.
							tmpList.Add(new SCCommand(__reader));
						}
						this.commands = tmpList.ToArray();
					}
					break;
				}
			case "selects":
				{
					TALVORA.Common.Json.Token token = __reader.GetToken();
					if(token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
						break;
					} else if(token.type == TALVORA.Common.Json.Token.Type.None) {
						break;
					} else if(token.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
						List<SCSelect> tmpList = new List<SCSelect>();
						for(;;) {
							token  = __reader.GetToken();
							if(token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) {
								break;
							} else if(token.type == TALVORA.Common.Json.Token.Type.None) {
								break;
							} else if(token.type == TALVORA.Common.Json.Token.Type.Null) {
								tmpList.Add(null);
								continue;
							}
							// Each select element carries an id and a select integer.
							tmpList.Add(new SCSelect(__reader));
						}
						this.selects = tmpList.ToArray();
					}
					break;
				}
			default:
				{
					// Keys other than the five arrays fall through to the base parser, which must
					// consume their values to keep the key loop in step.
					base.__parseResponse(__key, __reader);
					break;
				}
			}
			return;
		}
	}
}
