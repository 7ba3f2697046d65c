/*
 * Holds magatama data read from the JSON reader in two forms: SC classes with plain ints and SCObs
 * classes whose effect values are ObscuredInt. Each constructor walks one JSON object and hands
 * every key to a virtual __parseResponse, which reads the matching value or skips it. Derived
 * classes override that method and fall back to the base switch for the keys they do not name. The
 * copyTo and copyFrom methods on SCObsMagatama move data between the two forms, building new
 * effect objects and casting between ObscuredInt and int.
 */
using System;
using System.Collections.Generic;
using TALVORA.Common.Json;
using TALVORA.Http;

namespace Peltevex.Http.Magatama {

	public class SCMagatama {

		public int id;

		public long uniq;

		public int lv;

		public int part;

		public SCMagatamaEffect[] effs;

		public int nxt_mval;

		public int nxt_sval;

		public int prc;

		public bool equip;

		public SCMagatama() {}

		/// <summary>
		/// Reads keys until the closing brace. The ObjectBegin check lets the constructor start
		/// either before the opening brace or just after it, which is where array loops such as the
		/// effs case leave the reader.
		/// </summary>
		public SCMagatama(Reader __reader) {
			if (__reader == null) return;
			for (;;) {
				var token = __reader.GetToken();
				if (token.type == Token.Type.ObjectBegin) {
					continue;
				}
				if (token.type == Token.Type.ObjectEnd) {
					break;
				}
				__parseResponse(token.GetString(), __reader);
			}
		}

		/// <summary>
		/// Each known key reads exactly one value token. Unknown keys go to SkipValue so that a
		/// nested value is not later read as a key.
		/// </summary>
		protected virtual void __parseResponse(string __key, Reader __reader) {
			switch (__key) {
			case "id":
				id = __reader.GetToken().Int;
				break;
			case "uniq":
				uniq = __reader.GetToken().Long;
				break;
			case "lv":
				lv = __reader.GetToken().Int;
				break;
			case "part":
				part = __reader.GetToken().Int;
				break;
			case "effs":
			{
				// A leading ArrayEnd or EOB leaves effs null, and so does a null value; only
				// ArrayBegin builds an array. Example: [] gives an empty array, and [{...}, null]
				// gives length 2 with a null second entry.
				var __token = __reader.GetToken();
				if (__token.type == Token.Type.ArrayEnd) break;
				if (__token.type == Token.Type.EOB) break;
				if (__token.type == Token.Type.ArrayBegin) {
					var mylist = new List<SCMagatamaEffect>();
					for (;;) {
						// This read consumes each element's opening brace, so the SCMagatamaEffect
						// constructor begins at the first key. A Null token is kept as a null
						// entry so positions match the JSON array.
						__token = __reader.GetToken();
						if (__token.type == Token.Type.ArrayEnd) break;
						if (__token.type == Token.Type.EOB) break;
						if (__token.type == Token.Type.Null) {
							mylist.Add(null);
							continue;
						}
						mylist.Add(new SCMagatamaEffect(__reader));
					}
					effs = mylist.ToArray();
				}
				break;
			}
			case "nxt_mval":
				nxt_mval = __reader.GetToken().Int;
				break;
			case "nxt_sval":
				nxt_sval = __reader.GetToken().Int;
				break;
			case "prc":
				prc = __reader.GetToken().Int;
				break;
			case "equip":
				equip = __reader.GetToken().Bool;
				break;
			default:
				__reader.SkipValue();
				break;
			}
		}

		/// <summary>
		/// Looked up through the shared context by id on every read, since an expression-bodied
		/// property caches nothing.
		/// </summary>
		public SCBD BD => Peltevex.Common.Context.FindMagatama(id);

		/// <summary>
		/// Copies into an existing instance. effs is assigned by reference, so both objects share
		/// one array, and equip keeps the target's value.
		/// </summary>
		public void copyTo(SCMagatama maga) {
			maga.id = id;
			maga.uniq = uniq;
			maga.lv = lv;
			maga.part = part;
			maga.effs = effs;
			maga.nxt_mval = nxt_mval;
			maga.nxt_sval = nxt_sval;
			maga.prc = prc;
		}

	}

	public class SCMagatamaEffect {

		public int type;

		public int val;

		public string effect_desc;

		public SCMagatamaEffect() {}

		public SCMagatamaEffect(Reader __reader) {
			if (__reader == null) return;
			for (;;) {
				var token = __reader.GetToken();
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
			case "type":
				type = __reader.GetToken().Int;
				break;
			case "val":
				val = __reader.GetToken().Int;
				break;
			case "effect_desc":
				effect_desc = __reader.GetToken().String;
				break;
			default:
				__reader.SkipValue();
				break;
			}
		}

	}

	public class SCMagatamaSetEffect : SCMagatamaEffect {

		public int series_id;

		public int num;

		public SCMagatamaSetEffect() {}

		/// <summary>
		/// The implicit base constructor is the parameterless one, which reads nothing, so this
		/// loop alone consumes the object and each key passes through the override first.
		/// </summary>
		public SCMagatamaSetEffect(Reader __reader) {
			if (__reader == null) return;
			for (;;) {
				var token = __reader.GetToken();
				if (token.type == Token.Type.ObjectBegin) {
					continue;
				}
				if (token.type == Token.Type.ObjectEnd) {
					break;
				}
				__parseResponse(token.GetString(), __reader);
			}
		}

		/// <summary>
		/// Keys other than series_id and num, including type, val and effect_desc, fall through to
		/// SCMagatamaEffect's switch, which also skips unknown keys.
		/// </summary>
		protected override void __parseResponse(string __key, Reader __reader) {
			switch (__key) {
			case "series_id":
				series_id = __reader.GetToken().Int;
				break;
			case "num":
				num = __reader.GetToken().Int;
				break;
			default:
				base.__parseResponse(__key, __reader);
				break;
			}
		}

	}

	public class SCObsBDMagatamaSeries : SCDataImage {

		public int color;

		public SCObsMagatamaSetEffect set_eff;

		public string desc;

		public SCObsBDMagatamaSeries() {}

		public SCObsBDMagatamaSeries(Reader __reader) {
			if (__reader == null) return;
			for (;;) {
				var token = __reader.GetToken();
				if (token.type == Token.Type.ObjectBegin) {
					continue;
				}
				if (token.type == Token.Type.ObjectEnd) {
					break;
				}
				__parseResponse(token.GetString(), __reader);
			}
		}

		/// <summary>
		/// Unnamed keys go to SCDataImage's __parseResponse. set_eff is read as a nested object
		/// whose constructor consumes its own braces.
		/// </summary>
		protected override void __parseResponse(string __key, Reader __reader) {
			switch (__key) {
			case "color":
				color = __reader.GetToken().Int;
				break;
			case "set_eff":
				set_eff = new SCObsMagatamaSetEffect(__reader);
				break;
			case "desc":
				desc = __reader.GetToken().String;
				break;
			default:
				base.__parseResponse(__key, __reader);
				break;
			}
		}

	}

	/// <summary>
	/// Mirror of SCMagatama without equip whose effects use ObscuredInt; it is converted to and
	/// from SCMagatama by the methods below.
	/// </summary>
	public class SCObsMagatama {

		public int id;

		public long uniq;

		public int lv;

		public int part;

		public SCObsMagatamaEffect[] effs;

		public int nxt_mval;

		public int nxt_sval;

		public int prc;

		public SCObsMagatama() {}

		public SCObsMagatama(Reader __reader) {
			if (__reader == null) return;
			for (;;) {
				var token = __reader.GetToken();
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
			case "id":
				id = __reader.GetToken().Int;
				break;
			case "uniq":
				uniq = __reader.GetToken().Long;
				break;
			case "lv":
				lv = __reader.GetToken().Int;
				break;
			case "part":
				part = __reader.GetToken().Int;
				break;
			case "effs":
			{
				var __token = __reader.GetToken();
				if (__token.type == Token.Type.ArrayEnd) break;
				if (__token.type == Token.Type.EOB) break;
				if (__token.type == Token.Type.ArrayBegin) {
					var mylist = new List<SCObsMagatamaEffect>();
					for (;;) {
						__token = __reader.GetToken();
						if (__token.type == Token.Type.ArrayEnd) break;
						if (__token.type == Token.Type.EOB) break;
						if (__token.type == Token.Type.Null) {
							mylist.Add(null);
							continue;
						}
						mylist.Add(new SCObsMagatamaEffect(__reader));
					}
					effs = mylist.ToArray();
				}
				break;
			}
			case "nxt_mval":
				nxt_mval = __reader.GetToken().Int;
				break;
			case "nxt_sval":
				nxt_sval = __reader.GetToken().Int;
				break;
			case "prc":
				prc = __reader.GetToken().Int;
				break;
			default:
				__reader.SkipValue();
				break;
			}
		}

		public SCBD BD => Peltevex.Common.Context.FindMagatama(id);

		/// <summary>
		/// Same-type copy: effs is shared by reference, not duplicated.
		/// </summary>
		public void copyTo(SCObsMagatama mgtm) {
			mgtm.id = id;
			mgtm.uniq = uniq;
			mgtm.lv = lv;
			mgtm.part = part;
			mgtm.effs = effs;
			mgtm.nxt_mval = nxt_mval;
			mgtm.nxt_sval = nxt_sval;
			mgtm.prc = prc;
		}

		/// <summary>
		/// Builds a new SCMagatamaEffect for each element, so the two sides do not share effect
		/// objects. When effs is empty, the target's effs is left as it was. Example: two source
		/// effects give a fresh array of length 2 on mgtm.
		/// </summary>
		public void copyTo(SCMagatama mgtm) {
			mgtm.id = id;
			mgtm.uniq = uniq;
			mgtm.lv = lv;
			mgtm.part = part;
			mgtm.nxt_mval = nxt_mval;
			mgtm.nxt_sval = nxt_sval;
			mgtm.prc = prc;
			if (effs.Length > 0) {
				mgtm.effs = new SCMagatamaEffect[effs.Length];
				for (int i = 0; i < effs.Length; ++i) {
					mgtm.effs[i] = new SCMagatamaEffect();
					effs[i].copyTo(mgtm.effs[i]);
				}
			}
		}

		/// <summary>
		/// Reverse of copyTo(SCMagatama): each plain effect is wrapped in a new
		/// SCObsMagatamaEffect.
		/// </summary>
		public void copyFrom(SCMagatama mgtm) {
			id = mgtm.id;
			uniq = mgtm.uniq;
			lv = mgtm.lv;
			part = mgtm.part;
			nxt_mval = mgtm.nxt_mval;
			nxt_sval = mgtm.nxt_sval;
			prc = mgtm.prc;
			if (mgtm.effs.Length > 0) {
				effs = new SCObsMagatamaEffect[mgtm.effs.Length];
				for (int i = 0; i < effs.Length; ++i) {
					effs[i] = new SCObsMagatamaEffect();
					effs[i].copyFrom(mgtm.effs[i]);
				}
			}
		}

	}

	public class SCObsMagatamaEffect {

		/// <summary>
		/// ObscuredInt takes an int by implicit conversion, which is how the token values and
		/// copyFrom assign it; copyTo casts back to int.
		/// </summary>
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt type;

		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt val;

		public SCObsMagatamaEffect() {}

		public SCObsMagatamaEffect(Reader __reader) {
			if (__reader == null) return;
			for (;;) {
				var token = __reader.GetToken();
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
			case "type":
				type = __reader.GetToken().Int;
				break;
			case "val":
				val = __reader.GetToken().Int;
				break;
			default:
				__reader.SkipValue();
				break;
			}
		}

		/// <summary>
		/// Only type and val are carried, so effect_desc on the target keeps its previous value.
		/// </summary>
		public void copyTo(SCMagatamaEffect mgtm) {
			mgtm.type = (int)type;
			mgtm.val = (int)val;
		}

		public void copyFrom(SCMagatamaEffect mgtm) {
			type = mgtm.type;
			val = mgtm.val;
		}

	}

	public class SCObsMagatamaSetEffect : SCObsMagatamaEffect {

		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt series_id;

		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt num;

		public SCObsMagatamaSetEffect() {}

		/// <summary>
		/// As in SCMagatamaSetEffect, the parameterless base constructor reads nothing, and the
		/// override handles series_id and num before deferring to the base keys.
		/// </summary>
		public SCObsMagatamaSetEffect(Reader __reader) {
			if (__reader == null) return;
			for (;;) {
				var token = __reader.GetToken();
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
			case "series_id":
				series_id = __reader.GetToken().Int;
				break;
			case "num":
				num = __reader.GetToken().Int;
				break;
			default:
				base.__parseResponse(__key, __reader);
				break;
			}
		}

	}

}
