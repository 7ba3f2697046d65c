/*
 * Holds the sale screen's server data on top of the shared devil list model, along with the
 * current selection to sell. Initialize loads the response, player funds and owned devils and sets
 * the default sort. SellCheck decides whether a selection may be sold, and the price methods
 * compute gold and tickets from a grade-banded table. The IsInclude checks report whether a
 * selection holds devils worth warning about. Reset removes sold devils once a sale succeeds.
 */
using System;
using Peltevex.Common;
using Peltevex.Http.Devil;
using Peltevex.Http.DevilSale;
using Peltevex.Http.Magatama;
using Manager = TALVORA.Text.Manager;

namespace Peltevex.Scenes.DevilSale
{
	public class Model : Game.DevilList.Model
	{
		// Aggregate of Result
		DevilSaleResponse	res = null;

		// Scene Local
		public long[] selling_devil = null;
		/// <summary>
		/// Set in Initialize from the response's tutorial data and cleared by Control when the
		/// drama ends.
		/// </summary>
		public bool isTutorial = false;
		/// <summary>
		/// Devil returned from the detail scene, held until Control applies it to the list and
		/// clears it.
		/// </summary>
		public Http.Devil.SCDevil updateDevil = null;

		/// <summary>
		/// Threshold for IsIncludeRare: rarity 4 or above counts.
		/// </summary>
		static public readonly int DEVIL_RARITY_WARN = 4;
		
		/// <summary>
		/// igt is overwritten only when the response has one. Money and tickets are pushed to
		/// player info, with a missing ticket entry counted as 0, before the owned devils load and
		/// the list defaults to grade, descending, with the race filter.
		/// </summary>
		public void Initialize(DevilSaleResponse _res)
		{
			res = _res;
			isTutorial = (_res.igt != null) && (_res.igt.id == 317);

			if (_res.igt != null) {
				igt = _res.igt;
			}

			Game.PlayerInfo.Model.SetMacca(res.money.num);
			if ( res.ticket != null ) {
				Game.PlayerInfo.Model.SetTicket(res.ticket.num);
			}
			else {
				Game.PlayerInfo.Model.SetTicket(0);
			}
			SetOwnDevils(_res.stock, res.devil_max);
			Initialize("devilsale", Game.DevilList.Model.Sort.Grade, Game.DevilList.Model.Order.Descend, Filter.Race);
		}

		/// <summary>
		/// Drops the sold ids from the owned list and clears the selection; Scene calls this after
		/// a successful sale.
		/// </summary>
		public void Reset()
		{
			RemoveDevils(selling_devil);
			selling_devil = null;
		}

		/// <summary>
		/// This and the next three methods check an id against the response's id lists; isDefence
		/// treats a missing defence list as no match.
		/// </summary>
		public bool isInParty(long uniq)
		{
			return Array.Exists (res.parties, delegate (long T) {
				return T == uniq;
			});
		}

		public bool isHelper(long uniq)
		{
			return res.helper == uniq;
		}

		public bool isGateDungeon(long uniq)
		{
			return Array.Exists (res.dungeon_parties, delegate (long T) {
				return T == uniq;
			});
		}

		public bool isDefence(long uniq)
		{
			if( res.defence_parties == null ) {
				return false;
			}
			return Array.Exists (res.defence_parties, delegate (long T) {
				return T == uniq;
			});
		}

		/// <summary>
		/// Linear search over OrgDevils; returns null when no devil has this id.
		/// </summary>
		public Http.Devil.SCDevil FindDevil(long uniq) 
		{
			return Array.Find (OrgDevils, delegate (Http.Devil.SCDevil T) {
				return T.uniq == uniq;
			});
		}

		/// <summary>
		/// An empty selection returns false with no message. Otherwise all four flags are gathered
		/// across the whole selection before any text is shown, so each reason appears once; e.g.
		/// two locked devils plus one helper give the lock and co-op messages and return false.
		/// Party and dispatch membership do not block a sale here.
		/// </summary>
		public bool SellCheck(long[] devils, bool flyText)
		{
			if (devils.Length == 0) {
				return false;
			}

			bool is_lck_sel = false;
			bool is_helper_sel = false;
			bool is_gate_sel = false;
			bool is_defend_sel = false;
			
			foreach (long uniq in devils) {
				SCDevil devil = FindDevil(uniq);
				is_lck_sel |= devil.is_lck;
				is_helper_sel |= isHelper(uniq);
				is_gate_sel |= isGateDungeon(uniq);
				is_defend_sel |= isDefence(uniq);

			}

			if( flyText ) {
				if (is_lck_sel) {
					Common.UI.FlyText.View.Add (Manager.GetText("devil_sale_ng_lock"));
				}
				if (is_helper_sel) {
					Common.UI.FlyText.View.Add (Manager.GetText("devil_sale_ng_coop"));
				}
				if (is_gate_sel) {
					Common.UI.FlyText.View.Add (Manager.GetText("devil_sale_ng_dungeon"));
				}
				if (is_defend_sel) {
					Common.UI.FlyText.View.Add (Manager.GetText("devil_sale_ng_defence"));
				}
			}

			if (is_lck_sel || is_helper_sel || is_gate_sel || is_defend_sel) {
				return false;
			}

			return true;
		}

		/// <summary>
		/// Takes the first price row whose grade range contains the devil's grade and multiplies
		/// its money by the premium rate for arche devils; e.g. grade 5 in a 4 to 6 row with
		/// money_price 300 gives 300, or 600 when prem_rate_money is 2.
		/// </summary>
		public int GetPriceGold(SCDevil devil)
		{
			SCDevilSaleData sale_data = Context.devil_sale_data;
			int grade = devil.BD.grade;
			SCDevilSalePrice price_data = Array.Find(sale_data.price_tbl, delegate (SCDevilSalePrice T) {
				return (T.grade_from <= grade) && (grade <= T.grade_to);
			});
			int rate = devil.IsArche ? sale_data.prem_rate_money : 1;
			return price_data.money_price * rate;
		}

		/// <summary>
		/// Adds up the per-devil prices; an empty array gives 0.
		/// </summary>
		public int GetPriceGold(long[] devils)
		{
			int price = 0;

			foreach( long T in devils ) {
				SCDevil devil = FindDevil(T);
				price += GetPriceGold(devil);
			}			
			return price;
		}

		/// <summary>
		/// Uses the same grade lookup as GetPriceGold, but with ticket_num and prem_rate_ticket.
		/// </summary>
		public int GetPriceTicket(SCDevil devil)
		{
			SCDevilSaleData sale_data = Context.devil_sale_data;
			int grade = devil.BD.grade;
			SCDevilSalePrice price_data = Array.Find(sale_data.price_tbl, delegate (SCDevilSalePrice T) {
				return (T.grade_from <= grade) && (grade <= T.grade_to);
			});
			int rate = devil.IsArche ? sale_data.prem_rate_ticket : 1;
			return price_data.ticket_num * rate;
		}

		public int GetPriceTicket(long[] devils)
		{
			int price = 0;
			
			foreach( long T in devils ) {
				SCDevil devil = FindDevil(T);
				price += GetPriceTicket(devil);
			}
			
			return price;
		}
		
		/// <summary>
		/// This and the following IsInclude checks return true at the first matching devil and
		/// false for an empty array.
		/// </summary>
		public bool IsIncludeRare(long[] devils)
		{
			foreach( long T in devils ) {
				Http.Devil.SCDevil devil = FindDevil(T);
				if( DEVIL_RARITY_WARN <= devil.rarity ) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The level cap depends on rarity, so a devil counts once its level reaches the cap for
		/// its own rarity.
		/// </summary>
		public bool IsIncludeLv(long[] devils)
		{
			foreach( long T in devils ) {
				Http.Devil.SCDevil devil = FindDevil(T);
				int maxlv = Context.GetDevilMaxLevel(devil.rarity);
				if( maxlv <= devil.lv ) {
					return true;
				}
			}
			return false;
		}
		
		public bool IsIncludeAwaken(long[] devils)
		{
			foreach( long T in devils ) {
				Http.Devil.SCDevil devil = FindDevil(T);
				if( devil.is_awk ) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Null entries in mgtms are empty slots; any non-null entry counts.
		/// </summary>
		public bool IsIncludeMaga(long[] devils)
		{
			foreach( long T in devils ) {
				Http.Devil.SCDevil devil = FindDevil(T);
				foreach( SCMagatama mgt in devil.mgtms ) {
					if( mgt != null ) {
						return true;
					}
				}
			}
			return false;
		}

		public bool IsIncludeSkillPoint(long[] devils)
		{
			foreach( long T in devils ) {
				Http.Devil.SCDevil devil = FindDevil(T);
				if( devil.HasSkillPoint ) {
					return true;
				}
			}
			return false;
		}

		public bool IsIncludeSkillLearn(long[] devils)
		{
			foreach( long T in devils ) {
				Http.Devil.SCDevil devil = FindDevil(T);
				// Either a learned skill or a levelled skill counts.
				if( (devil.IsSkillLearn) || (devil.IsSkillLevel) ) {
					return true;
				}
			}
			return false;
		}

		public bool IsIncludeParty(long[] devils)
		{
			foreach( long T in devils ) {
				long uniq = T;
				if( Array.Exists (res.parties, delegate (long devil) {
					return devil == uniq;
				}) ) {
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// A missing dispatch list means no devil is dispatched.
		/// </summary>
		public bool IsIncludeDispatch(long[] devils)
		{
			if( res.dispatch_devils == null ) {
				return false;
			}
			
			foreach( long T in devils ) {
				long uniq = T;
				if( Array.Exists (res.dispatch_devils, delegate (long devil) {
					return devil == uniq;
				}) ) {
					return true;
				}
			}
			return false;
		}
	}
}
