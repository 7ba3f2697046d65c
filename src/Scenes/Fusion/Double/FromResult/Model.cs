/*
 * Holds the fusion result list as master devil records and produces the ordered copy the view
 * shows. Initialize maps ids to records and fills the race filter labels. SortAndFilter applies
 * the base model's filter bitmask, then the sort key and direction. The sort choice is kept in
 * PlayerPrefs under SortPrefName, so it persists between visits.
 */
using System.Collections.Generic;
using System.Linq;
using Peltevex.Http.Devil;
using Peltevex.Game.Fusion;

namespace Peltevex.Scenes.Fusion.Double.FromResult
{
	public class Model : Game.DevilList.Model
	{
		/// <summary>
		/// Values from Rarity upward index sortItems, so the enum and the label array must keep the
		/// same order and length.
		/// </summary>
		public enum Sort
		{
			Unknown = -1,
			Rarity = 0,
			Grade,
			PhyAtk,
			PhyDef,
			MagAtk,
			MagDef,
			Hp,
			Race,
			Name,
			Speed
		}
		
		/// <summary>
		/// Unfiltered records from the last Initialize; SCBDs exposes the filtered, sorted copy.
		/// </summary>
		private SCBD[] scbds;
		protected SCBD[] orderedSCBDs;
		
		private Sort sort_ = Sort.Unknown;
		
		public string[] sortItems = new string[]
		{
			TALVORA.Text.Manager.GetText("devil_sort_rarity"), TALVORA.Text.Manager.GetText("devil_sort_grade"), TALVORA.Text.Manager.GetText("devil_param_phyatk"),
			TALVORA.Text.Manager.GetText("devil_param_phydef"), TALVORA.Text.Manager.GetText("devil_param_magatk"), TALVORA.Text.Manager.GetText("devil_param_magdef"),
			TALVORA.Text.Manager.GetText("devil_sort_hp"), TALVORA.Text.Manager.GetText("devil_sort_race"), TALVORA.Text.Manager.GetText("devil_sort_name"),
			TALVORA.Text.Manager.GetText("devil_sort_speed")
		};

		public SCBD[] SCBDs { get { return orderedSCBDs; } }

		public Peltevex.Game.Fusion.Manager FusionManager { get; set; }

		public Sort SortIndex
		{
			get
			{
				sort_ = (Sort)UnityEngine.PlayerPrefs.GetInt( SortPrefName, (int)Sort.Unknown );
				if ( sort_ == Sort.Unknown )
				{
					sort = defaultSort;
					UnityEngine.PlayerPrefs.SetInt( SortPrefName, (int)sort );
				}
				return sort_;
			}
			set
			{
				if ( sort_ == value ) return;
				sort_ = value;
				UnityEngine.PlayerPrefs.SetInt( SortPrefName, (int)value );
			}
		}

		public string SortName
		{
			get
			{
				// A stored index outside the label range falls back to Rarity. For example, a
				// stored 15 becomes index 0 and is written back.
				if ( (int)SortIndex < 0 || (int)SortIndex >= sortItems.Length )
				{
					SortIndex = Sort.Rarity;
				}
				return sortItems[(int)SortIndex];
			}
		}
		
		public void Initialize( int[] devils )
		{
			scbds = new SCBD[devils.Length];
			for ( int i = 0; i < devils.Length; i++ )
			{
				scbds[i] = Peltevex.Common.Context.FindDevil( devils[i] );
			}
			
			// Race labels are copied by position from the context's race table, so that table
			// needs at least as many entries as filterItems1.
			for( int i = 0; i < filterItems1.Length; i++ )
			{
				filterItems1[i] = Common.Context.devil_race[i].name;
			}
			
			SortAndFilter();
		}
		
		public override void SortAndFilter()
		{
			orderedSCBDs = _Filter( scbds ).ToArray();
			orderedSCBDs = _Sort( orderedSCBDs ).ToArray();
		}
		
		protected IEnumerable<Http.Devil.SCBD> _Filter ( SCBD[] devils )
		{
			// FilterIndex is a bitmask over the current filter tab. Zero means no filter, and the
			// input comes back unchanged.
			long flag = FilterIndex;
			if ( flag == 0 ) return devils;
			
			if ( FilterType == Filter.Race )
			{
				return devils.Where( d =>
				{
					for ( int i = 0; i < filterItems1.Length; i++ )
					{
						// Bit i selects label i, which is mapped back to a race id. A devil is
						// kept if any selected race matches; for example, mask 0b101 keeps the
						// races of labels 0 and 2.
						if ( (1L << i & flag) == 0) { continue; }
						var raceId = Common.Context.GetDevilRaceID( filterItems1[i] );
						if ( raceId != d.race ) continue;
					
						return true;
					}
					return false;
				});
			}
			else if ( FilterType == Filter.Attr )
			{
				return devils.Where( d =>
				{
					for ( int i = 0; i < filterItems2.Length; i++ )
					{
						if ( (1L << i & flag) == 0) { continue; }
						int atr = 0;
						long hex = 0;
						// Bit i is read as FilterAttr value i. Resist entries test the element bit
						// in strong, avoid, repel and drain combined, and weak entries test it in
						// weak. For example, FireW with weak 0b110 passes because 0b110 & 2 is
						// nonzero.
						switch ( (FilterAttr)i )
						{
							case FilterAttr.PhyS:
								atr = d.strong | d.avoid | d.repel | d.drain;
								hex = 1;
								break;
							case FilterAttr.PhyW:
								atr = d.weak;
								hex = 1;
								break;
							case FilterAttr.FireS:
								atr = d.strong | d.avoid | d.repel | d.drain;
								hex = 2;
								break;
							case FilterAttr.FireW:
								atr = d.weak;
								hex = 2;
								break;
							case FilterAttr.IceS:
								atr = d.strong | d.avoid | d.repel | d.drain;
								hex = 4;
								break;
							case FilterAttr.IceW:
								atr = d.weak;
								hex = 4;
								break;
							case FilterAttr.ElecS:
								atr = d.strong | d.avoid | d.repel | d.drain;
								hex = 8;
								break;
							case FilterAttr.ElecW:
								atr = d.weak;
								hex = 8;
								break;
							case FilterAttr.ForceS:
								atr = d.strong | d.avoid | d.repel | d.drain;
								hex = 16;
								break;
							case FilterAttr.ForceW:
								atr = d.weak;
								hex = 16;
								break;
							case FilterAttr.LightS:
								atr = d.strong | d.avoid | d.repel | d.drain;
								hex = 32;
								break;
							case FilterAttr.LightW:
								atr = d.weak;
								hex = 32;
								break;
							case FilterAttr.DarkS:
								atr = d.strong | d.avoid | d.repel | d.drain;
								hex = 64;
								break;
							case FilterAttr.DarkW:
								atr = d.weak;
								hex = 64;
								break;
						}
						if ( (atr & hex) == 0 ) continue;
						
						return true;
					}
					return false;
				});
			}
			// Filter types other than race and attribute leave the list unfiltered.
			return devils;
		}
		
		protected IEnumerable<Http.Devil.SCBD> _Sort ( SCBD[] devils )
		{
			// Read once, so the key selector does not query PlayerPrefs per element.
			Sort sortIndex = SortIndex;
			System.Func<Http.Devil.SCBD, object> _sort = _devil =>
			{
				if ( sortIndex == Sort.Rarity ) return _devil.rarity;
				if ( sortIndex == Sort.Grade ) return _devil.grade;
				if ( sortIndex == Sort.PhyAtk ) return _devil.phy_atk;
				if ( sortIndex == Sort.PhyDef) return _devil.phy_def;
				if ( sortIndex == Sort.MagAtk ) return _devil.mag_atk;
				if ( sortIndex == Sort.MagDef ) return _devil.mag_def;
				if ( sortIndex == Sort.Hp ) return _devil.hp_max;
				if ( sortIndex == Sort.Race ) return _devil.race;
				if ( sortIndex == Sort.Name ) return _devil.name;
				if ( sortIndex == Sort.Speed ) return _devil.agi;
				// Keys are boxed and compared as objects, so one sort must yield keys of a single
				// comparable type. An unmatched index gives 0 for every devil, which keeps the
				// input order because OrderBy is stable.
				return 0;
			};
			if ( OrderIndex == Order.Ascend )
			{
				return devils.OrderBy( d => _sort(d) );
			}
			else if ( OrderIndex == Order.Descend )
			{
				return devils.OrderByDescending( d => _sort(d) );
			}
			// Any order other than ascend or descend returns the filtered order as is.
			return devils;
		}
	}
}
