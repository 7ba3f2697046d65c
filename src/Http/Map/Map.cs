/*
 * Turns map-related JSON into plain data objects: a dungeon entry, a gate dungeon entry, and a
 * quick-quest record with its log. Each type's reader constructor passes over object-begin tokens,
 * treats every other token as a key, and hands that key to __parseResponse, which reads the key's
 * value. Nested values are read by passing the same reader into the child type's constructor, so
 * the reader position is shared state and every case has to read its whole value before returning.
 * SCDungeon passes keys it does not list to its base class; the other types skip them.
 */
using System;
using System.Collections.Generic;

namespace Peltevex.Http.Map
{
	/// <summary>
	/// Adds dungeon fields on top of SCDataImage; because unlisted keys go to the base parser, one
	/// JSON object can carry both sets of fields.
	/// </summary>
	public class SCDungeon : SCDataImage
	{
		public bool			is_cur         ; //現在の拠点であるか
		public Peltevex.Http.Quest.SCQuestStory[]	qsts           ; //クエスト情報
		public bool			is_opn         ; //解放済か
		public bool			is_new         ; //新規解放か
		public int			opn_lv         ; //解放レベル
		public SCDrop		drp            ; //ドロップ品
		public bool			is_add         ; //ANIMA追加
		public SCCharaQuest[]	chara_quest    ; //キャラクエ
		public int			type           ; //ダンジョンタイプ

        public SCDungeon() { }
        public SCDungeon(TALVORA.Common.Json.Reader __reader)
		{
			// A null reader leaves every field at its default. The loop below ends only on an
			// object-end token, and the opening brace is passed over rather than treated as a key.
			if(__reader == null) { return; }
			while(true) {
				TALVORA.Common.Json.Token __token = __reader.GetToken();
				if(__token.type == TALVORA.Common.Json.Token.Type.ObjectBegin) { continue; }
				if(__token.type == TALVORA.Common.Json.Token.Type.ObjectEnd) { break; }
				__parseResponse(__token.GetString(), __reader); //派生元で読み込めたキーに対して、オーバーライドしたものにする
			}
		}

		/// <summary>
		/// Must read the entire value for __key before it returns, because the constructor loop
		/// treats the next token it reads as a key.
		/// </summary>
		protected override void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
		{
			switch(__key) {
				case "is_cur": //現在の拠点であるか
					is_cur = __reader.GetToken().Bool;
					break;
				// The first token decides the shape. An array end or None leaves qsts unchanged.
				// An array start collects elements. Any other token, such as a JSON null, is read
				// and also leaves qsts unchanged.
				case "qsts": //クエスト情報
					{
						TALVORA.Common.Json.Token __t = __reader.GetToken();
						if(__t.type == TALVORA.Common.Json.Token.Type.ArrayEnd) { break; }
						if(__t.type == TALVORA.Common.Json.Token.Type.None) { break; }
						if(__t.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
							List<Peltevex.Http.Quest.SCQuestStory> __list = new List<Peltevex.Http.Quest.SCQuestStory>();
							while(true) {
								__t = __reader.GetToken();
								if(__t.type == TALVORA.Common.Json.Token.Type.ArrayEnd) { break; }
								if(__t.type == TALVORA.Common.Json.Token.Type.None) { break; }
								// Null elements are kept as null entries, so indexes match the
								// JSON; [ {...}, null ] gives an array of length 2 whose second
								// slot is null.
								if(__t.type == TALVORA.Common.Json.Token.Type.Null) { __list.Add(null); continue; }
								// The element's object-begin token was already read on the line
								// above. The child constructor starts at its first key and returns
								// after its own object-end.
								__list.Add(new Peltevex.Http.Quest.SCQuestStory(__reader));
							}
							// An empty JSON array [] gives a zero-length array, not null.
							qsts = __list.ToArray();
						}
					}
					break;
				case "is_opn": //解放済か
					is_opn = __reader.GetToken().Bool;
					break;
				case "is_new": //新規解放か
					is_new = __reader.GetToken().Bool;
					break;
				case "opn_lv": //解放レベル
					opn_lv = __reader.GetToken().Int;
					break;
				case "drp": //ドロップ品
					// SCDrop reads its object from the shared reader, so parsing resumes at the
					// next key after the drop's closing brace.
					drp = new SCDrop(__reader);
					break;
				case "is_add": //ANIMA追加
					is_add = __reader.GetToken().Bool;
					break;
				// Uses the same array rules as qsts: a non-array value leaves chara_quest
				// unchanged, [] gives an empty array, and null elements stay null.
				case "chara_quest": //キャラクエ
					{
						TALVORA.Common.Json.Token __t = __reader.GetToken();
						if(__t.type == TALVORA.Common.Json.Token.Type.ArrayEnd) { break; }
						if(__t.type == TALVORA.Common.Json.Token.Type.None) { break; }
						if(__t.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
							List<SCCharaQuest> __list = new List<SCCharaQuest>();
							while(true) {
								__t = __reader.GetToken();
								if(__t.type == TALVORA.Common.Json.Token.Type.ArrayEnd) { break; }
								if(__t.type == TALVORA.Common.Json.Token.Type.None) { break; }
								if(__t.type == TALVORA.Common.Json.Token.Type.Null) { __list.Add(null); continue; }
								__list.Add(new SCCharaQuest(__reader));
							}
							chara_quest = __list.ToArray();
						}
					}
					break;
				case "type": //ダンジョンタイプ
					type = __reader.GetToken().Int;
					break;
				default:
					// The reader is still positioned at this key's value, so the base parser is
					// responsible for reading or skipping it.
					base.__parseResponse(__key, __reader);
					break;
			}
		}
	}

	/// <summary>
	/// Flat record of a gate dungeon. It has no base class, so every key outside its own list is
	/// skipped here.
	/// </summary>
	public class SCGateDungeon
	{
		public int			id             ; //ダンジョンID
		public bool			is_opn         ; //公開
		public long			stt_ts         ; //Timestamp
		public long			end_ts         ; //Timestamp
		public bool			is_ply         ; //あそべる
		public bool			is_mgtm_mx     ; //総MGTM到達
		public bool			is_crd_mx      ; //カードコンプ

        public SCGateDungeon() { }
        public SCGateDungeon(TALVORA.Common.Json.Reader __reader)
		{
			if(__reader == null) { return; }
			while(true) {
				TALVORA.Common.Json.Token __token = __reader.GetToken();
				if(__token.type == TALVORA.Common.Json.Token.Type.ObjectBegin) { continue; }
				if(__token.type == TALVORA.Common.Json.Token.Type.ObjectEnd) { break; }
				__parseResponse(__token.GetString(), __reader); //派生元で読み込めたキーに対して、オーバーライドしたものにする
			}
		}

		protected virtual void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
		{
			switch(__key) {
				case "id": //ダンジョンID
					id = __reader.GetToken().Int;
					break;
				case "is_opn": //公開
					is_opn = __reader.GetToken().Bool;
					break;
				case "stt_ts": //Timestamp
					stt_ts = __reader.GetToken().Long;
					break;
				case "end_ts": //Timestamp
					end_ts = __reader.GetToken().Long;
					break;
				case "is_ply": //あそべる
					is_ply = __reader.GetToken().Bool;
					break;
				case "is_mgtm_mx": //総MGTM到達
					is_mgtm_mx = __reader.GetToken().Bool;
					break;
				case "is_crd_mx": //カードコンプ
					is_crd_mx = __reader.GetToken().Bool;
					break;
				default:
					// SkipValue reads past a value this type does not know, so the next token read
					// is a key again.
					__reader.SkipValue();
					break;
			}
		}
	}

	/// <summary>
	/// Holds the latest quick quest and a log of earlier ones. Both use SCQuickQuest, so a change
	/// to that type affects both fields.
	/// </summary>
	public class SCQuick
	{
		public SCQuickQuest	story          ; //最新クエスト
		public SCQuickQuest[]	logs           ; //クエストのログ

        public SCQuick() { }
        public SCQuick(TALVORA.Common.Json.Reader __reader)
		{
			if(__reader == null) { return; }
			while(true) {
				TALVORA.Common.Json.Token __token = __reader.GetToken();
				if(__token.type == TALVORA.Common.Json.Token.Type.ObjectBegin) { continue; }
				if(__token.type == TALVORA.Common.Json.Token.Type.ObjectEnd) { break; }
				__parseResponse(__token.GetString(), __reader); //派生元で読み込めたキーに対して、オーバーライドしたものにする
			}
		}

		protected virtual void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
		{
			switch(__key) {
				case "story": //最新クエスト
					// SCQuickQuest reads this object up to its closing brace from the shared
					// reader.
					story = new SCQuickQuest(__reader);
					break;
				case "logs": //クエストのログ
					{
						TALVORA.Common.Json.Token __t = __reader.GetToken();
						if(__t.type == TALVORA.Common.Json.Token.Type.ArrayEnd) { break; }
						if(__t.type == TALVORA.Common.Json.Token.Type.None) { break; }
						if(__t.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
							List<SCQuickQuest> __list = new List<SCQuickQuest>();
							while(true) {
								__t = __reader.GetToken();
								if(__t.type == TALVORA.Common.Json.Token.Type.ArrayEnd) { break; }
								if(__t.type == TALVORA.Common.Json.Token.Type.None) { break; }
								if(__t.type == TALVORA.Common.Json.Token.Type.Null) { __list.Add(null); continue; }
								// Each log entry is read like story; null entries are kept in
								// place.
								__list.Add(new SCQuickQuest(__reader));
							}
							logs = __list.ToArray();
						}
					}
					break;
				default:
					__reader.SkipValue();
					break;
			}
		}
	}

	/// <summary>
	/// Combines dng_id and sd_id with a story quest and a special-dungeon quest. Each quest is
	/// parsed by its own type from the same reader.
	/// </summary>
	public class SCQuickQuest
	{
		public int			dng_id         ; //拠点ID
		public int			sd_id          ; //周回ダンジョンID
		public Peltevex.Http.Quest.SCQuestStory qst            ; //クエスト情報
		public Peltevex.Http.Quest.SCQuestSpecialDungeon		qsd            ; //特別ダンジョン情報

        public SCQuickQuest() { }
        public SCQuickQuest(TALVORA.Common.Json.Reader __reader)
		{
			if(__reader == null) { return; }
			while(true) {
				TALVORA.Common.Json.Token __token = __reader.GetToken();
				if(__token.type == TALVORA.Common.Json.Token.Type.ObjectBegin) { continue; }
				if(__token.type == TALVORA.Common.Json.Token.Type.ObjectEnd) { break; }
				__parseResponse(__token.GetString(), __reader); //派生元で読み込めたキーに対して、オーバーライドしたものにする
			}
		}

		protected virtual void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
		{
			switch(__key) {
				case "dng_id": //拠点ID
					dng_id = __reader.GetToken().Int;
					break;
				case "sd_id": //周回ダンジョンID
					sd_id = __reader.GetToken().Int;
					break;
				case "qst": //クエスト情報
					qst = new Peltevex.Http.Quest.SCQuestStory(__reader);
					break;
				case "qsd": //特別ダンジョン情報
					qsd = new Peltevex.Http.Quest.SCQuestSpecialDungeon(__reader);
					break;
				default:
					__reader.SkipValue();
					break;
			}
		}
	}
}
