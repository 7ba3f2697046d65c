/*
 * Reads the special dungeon list reply: a category, a dungeons array, the usr object, item_num,
 * awaken_comannd_ts, the event flag and timestamp, and an igt object. The constructor loop passes
 * each key to __parseResponse, which checks the keys one at a time in a nested if chain. It builds
 * nested objects with their own reader constructors and hands anything else to the Response base
 * handler.
 */
using System.Collections.Generic;
using TALVORA.Http;
using TALVORA.Common.Json;
using Peltevex.Http;

namespace Peltevex.Http.SpecialDungeon
{
    public class SpecialDungeonListResponse : Response
    {
		public SCCategory category;

		public SCDungeon[] dungeons;

		public Peltevex.Http.User.SCUser usr;

		public int item_num;

		public long awaken_comannd_ts;

		public bool is_event;

		public long event_ts;

		public Peltevex.Http.Tutorial.SCInGameTutorial igt;

		private static System.Collections.Generic.Dictionary<string, int> keyIndex;

		public SpecialDungeonListResponse(TALVORA.Common.Json.Reader __reader)
		{
			if(__reader == null)
			{
				return;
			}
			for (;;)
			{
				Token token = __reader.GetToken();
				if (token.type == Token.Type.ObjectBegin)
				{
				}
				else
				{
					if (token.type == Token.Type.ObjectEnd)
					{
						break;
					}
					this.__parseResponse(token.GetString(), __reader);
				}
			}
		}

		protected override void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
		{
			if(__key != null) {
				if(__key == "category") {
					// SCCategory reads the nested object from the same reader; a key seen twice
					// replaces the earlier object.
					this.category = new SCCategory(__reader);
				} else {
					if(__key == "dungeons") {
						Token token = __reader.GetToken();
						// A value that is not an array leaves dungeons null, and [] yields a
						// zero-length array. Each element constructor continues from the object's
						// already consumed opening token.
						if ((token.type != Token.Type.ArrayEnd) && (token.type != Token.Type.Invalid)) {
							if(token.type == Token.Type.ArrayBegin) {
								System.Collections.Generic.List<SCDungeon> l = new System.Collections.Generic.List<SCDungeon>();
								for (;;) {
									token = __reader.GetToken();
									if(token.type == Token.Type.ArrayEnd) {
										break;
									}
									if(token.type == Token.Type.Invalid) {
										break;
									}
									// Null elements stay in place as null entries, so code that
									// indexes dungeons has to allow for them.
									if(token.type == Token.Type.Null) {
										l.Add(null);
									} else {
									l.Add(new SCDungeon(__reader));
									}
								}
								this.dungeons = l.ToArray();
							}
						}
					} else {
						if(__key == "usr") {
							this.usr = new Peltevex.Http.User.SCUser(__reader);
						} else {
							if(__key == "item_num") {
								this.item_num = __reader.GetToken().Int;
							} else {
								if(__key == "awaken_comannd_ts") {
									this.awaken_comannd_ts = __reader.GetToken().Long;
								} else {
									if(__key == "is_event") {
										this.is_event = __reader.GetToken().Bool;
									} else {
										if(__key == "event_ts") {
											this.event_ts = __reader.GetToken().Long;
										} else {
											if(__key == "igt") {
												this.igt = new Peltevex.Http.Tutorial.SCInGameTutorial(__reader);
											} else {
												base.__parseResponse(__key, __reader);
											}
										}
									}
								}
							}
						}
					}
				}
			} else {
				base.__parseResponse(__key, __reader);
			}
		}
	}
}
