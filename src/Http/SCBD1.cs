/*
 * Builds an object from a JSON token stream read through a Reader. The constructor walks the
 * top-level object's tokens. It treats each token that is not a brace as a key and hands it, with
 * the reader, to __parseResponse, which must consume exactly that key's value. Nested values are
 * built by passing the same reader to their type's constructor, so all parsing shares one cursor
 * and happens strictly in stream order. Keys for lists become arrays of parsed elements,
 * piece_how_to_get becomes a string, three keys become single objects, and unrecognized keys are
 * skipped.
 */
using System;
using System.Collections.Generic;
using TALVORA.Common.Json;
using TALVORA.Http;

namespace Peltevex.Http {

public class SCBD1
{
	/// <summary>
	/// Every field starts null and is assigned only when its key is read. If a key appears twice,
	/// the later value wins, because each case simply overwrites its field.
	/// </summary>
	public Peltevex.Http.Const.SCConst consts;
	public Peltevex.Http.Item.SCBD[] item;
	public Peltevex.Http.Magatama.SCBD[] mgtm;
	public Peltevex.Http.Magatama.SCBDMagatamaEffect[] mgtm_eff;
	public Peltevex.Http.Magatama.SCBDMagatamaSeries[] mgtm_srs;
	public Peltevex.Http.Magatama.SCBDMagatamaParam mgtm_prm;
	public Peltevex.Http.Magatama.SCBDMagatamaPart[] mgtm_part;
	public Peltevex.Http.DevilSale.SCDevilSaleData devil_sale_data;
	public Peltevex.Http.Pvp.SCBDPvpTier[] pvp_tier;
	public Peltevex.Http.Pvp.SCBDPvpWinBonus[] pvp_win_bonus;
	public Peltevex.Http.Item.SCBDStamina[] stamina_item;
	public Peltevex.Http.Prize.SCBDPrize[] prize;
	public string piece_how_to_get;
	public Peltevex.Http.Item.SCBDBox[] lot;
	

	/// <summary>
	/// Leaves every field null.
	/// </summary>
	public SCBD1(){}

	public SCBD1(Reader __reader)
	{
		// A null reader yields the same all-null object as the parameterless constructor.
		if (__reader == null)
			return;
		while (true) {
			Token token = __reader.GetToken();
			// An ObjectBegin token is skipped rather than treated as a key, so this works whether
			// or not the caller has already read the opening brace.
			if (token.type == Token.Type.ObjectBegin)
				continue;
			if (token.type == Token.Type.ObjectEnd)
				break;
			// Any other token is taken as a key. __parseResponse must consume the whole value so
			// that the next GetToken lands on the following key or on the closing ObjectEnd.
			__parseResponse (token.GetString (), __reader);
		}
	}

	/// <summary>
	/// Declared virtual so a derived class can handle extra keys or change how a key is read.
	/// </summary>
	protected virtual void __parseResponse(string __key, Reader __reader)
	{
		switch (__key) {
		case "consts":
			// No token is read before this call, so SCConst is handed the reader positioned at its
			// own opening token.
			consts = new Peltevex.Http.Const.SCConst(__reader);
			break;
		case "item":
			{
				Token __token = __reader.GetToken();
				// The first token decides the outcome. Only ArrayBegin builds a new array.
				// ArrayEnd, None or any other token, such as a JSON null, is consumed, and the
				// field keeps its previous value, which is null if the key was not seen before.
				if (__token.type == Token.Type.ArrayEnd)
					break;
				// A None token (end of input) also ends parsing here. It is checked alongside
				// ArrayEnd in every loop below.
				if (__token.type == Token.Type.None)
					break;
				if (__token.type == Token.Type.ArrayBegin) {
					// For [] the loop ends at once and item becomes an empty array rather than
					// null, so callers can tell an empty list from a missing key.
					List<Peltevex.Http.Item.SCBD> __list_item = new List<Peltevex.Http.Item.SCBD>();
					while (true) {
						__token = __reader.GetToken();
						if (__token.type == Token.Type.ArrayEnd)
							break;
						if (__token.type == Token.Type.None)
							break;
						// A null element is kept as a null entry so positions match the JSON; for
						// example [x, null, y] gives a three-element array with item[1] null.
						if (__token.type == Token.Type.Null) {
							__list_item.Add(null);
							continue;
						}
						// The element's first token has already been read here. The constructor
						// must consume the rest of the element so that the next GetToken returns
						// the following element or ArrayEnd.
						__list_item.Add(new Peltevex.Http.Item.SCBD(__reader));
					}
					// This is also reached when the loop stops on a None token, so the array
					// can hold only the elements read before that point.
					item = __list_item.ToArray();
				}
				break;
			}
		// This case and every later array case repeat the item pattern with their own element
		// type, so the same empty, null and end-of-input outcomes apply.
		case "mgtm":
			{
				Token __token = __reader.GetToken();
				if (__token.type == Token.Type.ArrayEnd)
					break;
				if (__token.type == Token.Type.None)
					break;
				if (__token.type == Token.Type.ArrayBegin) {
					List<Peltevex.Http.Magatama.SCBD> __list_mgtm = new List<Peltevex.Http.Magatama.SCBD>();
					while (true) {
						__token = __reader.GetToken();
						if (__token.type == Token.Type.ArrayEnd)
							break;
						if (__token.type == Token.Type.None)
							break;
						if (__token.type == Token.Type.Null) {
							__list_mgtm.Add(null);
							continue;
						}
						__list_mgtm.Add(new Peltevex.Http.Magatama.SCBD(__reader));
					}
					mgtm = __list_mgtm.ToArray();
				}
				break;
			}
		case "mgtm_eff":
			{
				Token __token = __reader.GetToken();
				if (__token.type == Token.Type.ArrayEnd)
					break;
				if (__token.type == Token.Type.None)
					break;
				if (__token.type == Token.Type.ArrayBegin) {
					List<Peltevex.Http.Magatama.SCBDMagatamaEffect> __list_mgtm_eff = new List<Peltevex.Http.Magatama.SCBDMagatamaEffect>();
					while (true) {
						__token = __reader.GetToken();
						if (__token.type == Token.Type.ArrayEnd)
							break;
						if (__token.type == Token.Type.None)
							break;
						if (__token.type == Token.Type.Null) {
							__list_mgtm_eff.Add(null);
							continue;
						}
						__list_mgtm_eff.Add(new Peltevex.Http.Magatama.SCBDMagatamaEffect(__reader));
					}
					mgtm_eff = __list_mgtm_eff.ToArray();
				}
				break;
			}
		case "mgtm_srs":
			{
				Token __token = __reader.GetToken();
				if (__token.type == Token.Type.ArrayEnd)
					break;
				if (__token.type == Token.Type.None)
					break;
				if (__token.type == Token.Type.ArrayBegin) {
					List<Peltevex.Http.Magatama.SCBDMagatamaSeries> __list_mgtm_srs = new List<Peltevex.Http.Magatama.SCBDMagatamaSeries>();
					while (true) {
						__token = __reader.GetToken();
						if (__token.type == Token.Type.ArrayEnd)
							break;
						if (__token.type == Token.Type.None)
							break;
						if (__token.type == Token.Type.Null) {
							__list_mgtm_srs.Add(null);
							continue;
						}
						__list_mgtm_srs.Add(new Peltevex.Http.Magatama.SCBDMagatamaSeries(__reader));
					}
					mgtm_srs = __list_mgtm_srs.ToArray();
				}
				break;
			}
		case "mgtm_prm":
			// Read as a single object like consts, with the reader passed before any token of the
			// value is taken.
			mgtm_prm = new Peltevex.Http.Magatama.SCBDMagatamaParam(__reader);
			break;
		case "mgtm_part":
			{
				Token __token = __reader.GetToken();
				if (__token.type == Token.Type.ArrayEnd)
					break;
				if (__token.type == Token.Type.None)
					break;
				if (__token.type == Token.Type.ArrayBegin) {
					List<Peltevex.Http.Magatama.SCBDMagatamaPart> __list_mgtm_part = new List<Peltevex.Http.Magatama.SCBDMagatamaPart>();
					while (true) {
						__token = __reader.GetToken();
						if (__token.type == Token.Type.ArrayEnd)
							break;
						if (__token.type == Token.Type.None)
							break;
						if (__token.type == Token.Type.Null) {
							__list_mgtm_part.Add(null);
							continue;
						}
						__list_mgtm_part.Add(new Peltevex.Http.Magatama.SCBDMagatamaPart(__reader));
					}
					mgtm_part = __list_mgtm_part.ToArray();
				}
				break;
			}
		case "devil_sale_data":
			// Also a single object; a later duplicate key replaces the earlier instance.
			devil_sale_data = new Peltevex.Http.DevilSale.SCDevilSaleData(__reader);
			break;
		case "pvp_tier":
			{
				Token __token = __reader.GetToken();
				if (__token.type == Token.Type.ArrayEnd)
					break;
				if (__token.type == Token.Type.None)
					break;
				if (__token.type == Token.Type.ArrayBegin) {
					List<Peltevex.Http.Pvp.SCBDPvpTier> __list_pvp_tier = new List<Peltevex.Http.Pvp.SCBDPvpTier>();
					while (true) {
						__token = __reader.GetToken();
						if (__token.type == Token.Type.ArrayEnd)
							break;
						if (__token.type == Token.Type.None)
							break;
						if (__token.type == Token.Type.Null) {
							__list_pvp_tier.Add(null);
							continue;
						}
						__list_pvp_tier.Add(new Peltevex.Http.Pvp.SCBDPvpTier(__reader));
					}
					pvp_tier = __list_pvp_tier.ToArray();
				}
				break;
			}
		case "pvp_win_bonus":
			{
				Token __token = __reader.GetToken();
				if (__token.type == Token.Type.ArrayEnd)
					break;
				if (__token.type == Token.Type.None)
					break;
				if (__token.type == Token.Type.ArrayBegin) {
					List<Peltevex.Http.Pvp.SCBDPvpWinBonus> __list_pvp_win_bonus = new List<Peltevex.Http.Pvp.SCBDPvpWinBonus>();
					while (true) {
						__token = __reader.GetToken();
						if (__token.type == Token.Type.ArrayEnd)
							break;
						if (__token.type == Token.Type.None)
							break;
						if (__token.type == Token.Type.Null) {
							__list_pvp_win_bonus.Add(null);
							continue;
						}
						__list_pvp_win_bonus.Add(new Peltevex.Http.Pvp.SCBDPvpWinBonus(__reader));
					}
					pvp_win_bonus = __list_pvp_win_bonus.ToArray();
				}
				break;
			}
		case "stamina_item":
			{
				Token __token = __reader.GetToken();
				if (__token.type == Token.Type.ArrayEnd)
					break;
				if (__token.type == Token.Type.None)
					break;
				if (__token.type == Token.Type.ArrayBegin) {
					List<Peltevex.Http.Item.SCBDStamina> __list_stamina_item = new List<Peltevex.Http.Item.SCBDStamina>();
					while (true) {
						__token = __reader.GetToken();
						if (__token.type == Token.Type.ArrayEnd)
							break;
						if (__token.type == Token.Type.None)
							break;
						if (__token.type == Token.Type.Null) {
							__list_stamina_item.Add(null);
							continue;
						}
						__list_stamina_item.Add(new Peltevex.Http.Item.SCBDStamina(__reader));
					}
					stamina_item = __list_stamina_item.ToArray();
				}
				break;
			}
		case "prize":
			{
				Token __token = __reader.GetToken();
				if (__token.type == Token.Type.ArrayEnd)
					break;
				if (__token.type == Token.Type.None)
					break;
				if (__token.type == Token.Type.ArrayBegin) {
					List<Peltevex.Http.Prize.SCBDPrize> __list_prize = new List<Peltevex.Http.Prize.SCBDPrize>();
					while (true) {
						__token = __reader.GetToken();
						if (__token.type == Token.Type.ArrayEnd)
							break;
						if (__token.type == Token.Type.None)
							break;
						if (__token.type == Token.Type.Null) {
							__list_prize.Add(null);
							continue;
						}
						__list_prize.Add(new Peltevex.Http.Prize.SCBDPrize(__reader));
					}
					prize = __list_prize.ToArray();
				}
				break;
			}
		case "piece_how_to_get":
			// The value is the String of the next token, taken without checking the token's type.
			piece_how_to_get = __reader.GetToken().String;
			break;
		case "lot":
			{
				Token __token = __reader.GetToken();
				if (__token.type == Token.Type.ArrayEnd)
					break;
				if (__token.type == Token.Type.None)
					break;
				if (__token.type == Token.Type.ArrayBegin) {
					List<Peltevex.Http.Item.SCBDBox> __list_lot = new List<Peltevex.Http.Item.SCBDBox>();
					while (true) {
						__token = __reader.GetToken();
						if (__token.type == Token.Type.ArrayEnd)
							break;
						if (__token.type == Token.Type.None)
							break;
						if (__token.type == Token.Type.Null) {
							__list_lot.Add(null);
							continue;
						}
						// Elements are SCBDBox instances, but the list is stored under the key
						// name lot.
						__list_lot.Add(new Peltevex.Http.Item.SCBDBox(__reader));
					}
					lot = __list_lot.ToArray();
				}
				break;
			}
		default:
			// Unknown keys have their whole value skipped so the reader stays aligned on the next
			// key. Without this, the tokens of a nested value would be read as keys.
			__reader.SkipValue();
			break;
		}
	}
	
	private static Dictionary<string, int> cta = null;
}
}
