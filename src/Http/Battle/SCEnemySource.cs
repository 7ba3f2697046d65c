/*
 * Reads a devil id, a list of skill ids and an enemy type from one JSON object. Keys outside these
 * three are skipped, and a missing key leaves its field at its default.
 */
using System;
using System.Collections.Generic;
using TALVORA.Common.Json;

namespace Peltevex.Http.Battle {

	public class SCEnemySource {

		public int devil_id;

		public int[] skill_id;

		/// <summary>
		/// Held as a plain ushort, unlike the ObscuredByte enemy_type of SCDevilEnemy.
		/// </summary>
		public ushort enemy_type;

		public SCEnemySource() {}
		
		public SCEnemySource(Reader __reader) {
			if (__reader == null) {
				return;
			}
			while (true) {
				Token token = __reader.GetToken();
				if (token.type == Token.Type.ObjectBegin) {
					continue;
				}
				if (token.type == Token.Type.ObjectEnd) {
					break;
				}
				__parseResponse(token.GetString(), __reader);
			}
		}

		protected virtual void __parseResponse(string __key, Reader __reader) {
			switch (__key) {
			case "devil_id":
				this.devil_id = __reader.GetToken().Int;
				break;
			// For example, [101,102] gives skill_id {101,102} and [] gives an empty array. Any
			// first token other than ArrayBegin leaves skill_id unchanged, which is null on a
			// fresh object.
			case "skill_id":
				Token _tok = __reader.GetToken();
				if (_tok.type == Token.Type.ArrayEnd) {
					break;
				}
				if (_tok.type == Token.Type.None) {
					break;
				}
				if (_tok.type == Token.Type.ArrayBegin) {
					List<int> _list = new List<int>();
					while (true) {
						_tok = __reader.GetToken();
						if (_tok.type == Token.Type.ArrayEnd) {
							break;
						}
						if (_tok.type == Token.Type.None) {
							break;
						}
						_list.Add(_tok.Int);
					}
					this.skill_id = _list.ToArray();
				}
				break;
			case "enemy_type":
				this.enemy_type = __reader.GetToken().Ushort;
				break;
			default:
				__reader.SkipValue();
				break;
			}
		}

	}

}
