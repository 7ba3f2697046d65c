/*
 * Enemy version of SCDevil that carries targeting, attack and skill rates, status resistances, an
 * AI type and a rarity flag, all read from JSON. Its parser handles these keys and forwards the
 * rest to SCDevil, which in turn forwards to SCObsDevil, so one object can mix keys from all three
 * levels. Most numbers are held as ObscuredTypes from the CodeStage anti-cheat library and are set
 * from the reader's plain values by implicit conversion. clone and copyTo copy the whole chain,
 * base first.
 */
using System;
using System.Collections.Generic;
using TALVORA.Common.Json;
using Peltevex.Http.Devil;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Peltevex.Http.Battle {

	public class SCDevilEnemy : SCDevil {

		public ObscuredByte enemy_type;

		public ObscuredSByte tgt_type;

		public ObscuredShort atk_pr;

		public ObscuredShort atk_exp;

		public ObscuredShort atk_exp_pr;

		public ObscuredShort[] skl_pr;

		public ObscuredShort[] skl_exp;

		public ObscuredShort[] skl_exp_pr;

		public ObscuredShort res_poi;

		public ObscuredShort res_bin;

		public ObscuredShort res_chr;

		public ObscuredShort res_clo;

		public ObscuredShort res_cur;

		public ObscuredShort res_inf;

		public ObscuredSByte ai_type;

		public Boolean is_rare;

		public SCDevilEnemy() { }
		
		/// <summary>
		/// The inherited parameterless constructors run first. This loop then sends each key
		/// through the most-derived __parseResponse.
		/// </summary>
		public SCDevilEnemy(Reader __reader) {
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

		protected override void __parseResponse(string __key, Reader __reader) {
			switch (__key) {
			case "enemy_type":
				this.enemy_type = __reader.GetToken().Byte;
				break;
			case "tgt_type":
				this.tgt_type = __reader.GetToken().Sbyte;
				break;
			case "atk_pr":
				this.atk_pr = __reader.GetToken().Short;
				break;
			case "atk_exp":
				this.atk_exp = __reader.GetToken().Short;
				break;
			case "atk_exp_pr":
				this.atk_exp_pr = __reader.GetToken().Short;
				break;
			// The three skill arrays parse the same way: ArrayBegin starts a list that fills until
			// ArrayEnd or None, so [10,20] becomes two entries and [] an empty array. A first
			// token other than ArrayBegin leaves the field unchanged.
			case "skl_pr":
				Token _tok = __reader.GetToken();
				if (_tok.type == Token.Type.ArrayEnd) {
					break;
				}
				if (_tok.type == Token.Type.None) {
					break;
				}
				if (_tok.type == Token.Type.ArrayBegin) {
					List<ObscuredShort> _list = new List<ObscuredShort>();
					while (true) {
						_tok = __reader.GetToken();
						if (_tok.type == Token.Type.ArrayEnd) {
							break;
						}
						if (_tok.type == Token.Type.None) {
							break;
						}
						_list.Add(_tok.Short);
					}
					this.skl_pr = _list.ToArray();
				}
				break;
			case "skl_exp":
				// Uses its own token and list names because all switch sections share one scope.
				Token _tok2 = __reader.GetToken();
				if (_tok2.type == Token.Type.ArrayEnd) {
					break;
				}
				if (_tok2.type == Token.Type.None) {
					break;
				}
				if (_tok2.type == Token.Type.ArrayBegin) {
					List<ObscuredShort> _list2 = new List<ObscuredShort>();
					while (true) {
						_tok2 = __reader.GetToken();
						if (_tok2.type == Token.Type.ArrayEnd) {
							break;
						}
						if (_tok2.type == Token.Type.None) {
							break;
						}
						_list2.Add(_tok2.Short);
					}
					this.skl_exp = _list2.ToArray();
				}
				break;
			case "skl_exp_pr":
				Token _tok3 = __reader.GetToken();
				if (_tok3.type == Token.Type.ArrayEnd) {
					break;
				}
				if (_tok3.type == Token.Type.None) {
					break;
				}
				if (_tok3.type == Token.Type.ArrayBegin) {
					List<ObscuredShort> _list3 = new List<ObscuredShort>();
					while (true) {
						_tok3 = __reader.GetToken();
						if (_tok3.type == Token.Type.ArrayEnd) {
							break;
						}
						if (_tok3.type == Token.Type.None) {
							break;
						}
						_list3.Add(_tok3.Short);
					}
					this.skl_exp_pr = _list3.ToArray();
				}
				break;
			case "res_poi":
				this.res_poi = __reader.GetToken().Short;
				break;
			case "res_bin":
				this.res_bin = __reader.GetToken().Short;
				break;
			case "res_chr":
				this.res_chr = __reader.GetToken().Short;
				break;
			case "res_clo":
				this.res_clo = __reader.GetToken().Short;
				break;
			case "res_cur":
				this.res_cur = __reader.GetToken().Short;
				break;
			case "res_inf":
				this.res_inf = __reader.GetToken().Short;
				break;
			case "ai_type":
				this.ai_type = __reader.GetToken().Sbyte;
				break;
			case "is_rare":
				this.is_rare = __reader.GetToken().Bool;
				break;
			// Keys not handled here go to SCDevil, which handles pressturn and passes the rest
			// further up.
			default:
				base.__parseResponse(__key, __reader);
				break;
			}
		}

		/// <summary>
		/// Building an SCDevilEnemy keeps the clone's runtime type, and overload resolution picks
		/// copyTo(SCDevilEnemy) here, so the enemy fields are copied.
		/// </summary>
		public override SCObsDevil clone() {
			SCDevilEnemy devil = new SCDevilEnemy();
			copyTo(devil);
			return devil;
		}

		public void copyTo(SCDevilEnemy devil) {
			// The base copy runs first and covers pressturn and the SCObsDevil fields.
			base.copyTo(devil);
			devil.enemy_type = this.enemy_type;
			devil.tgt_type = this.tgt_type;
			devil.atk_pr = this.atk_pr;
			devil.atk_exp = this.atk_exp;
			devil.atk_exp_pr = this.atk_exp_pr;
			// Arrays are assigned by reference, so the source and the copy share the same skill
			// arrays, and changing an element in one shows in the other.
			devil.skl_pr = this.skl_pr;
			devil.skl_exp = this.skl_exp;
			devil.skl_exp_pr = this.skl_exp_pr;
			devil.res_poi = this.res_poi;
			devil.res_bin = this.res_bin;
			devil.res_chr = this.res_chr;
			devil.res_clo = this.res_clo;
			devil.res_cur = this.res_cur;
			devil.res_inf = this.res_inf;
			devil.ai_type = this.ai_type;
			devil.is_rare = this.is_rare;
		}

	}

}
