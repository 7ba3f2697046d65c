/*
 * Computes a party's battle order. Devils are first ranked by agility, highest first, and then
 * each one's order-change magatama set effects move it earlier or later. Positions are built by
 * inserting SortData records one at a time into a list whose Pos values stay strictly increasing,
 * pushing later records back when a slot is already taken. Three overloads share this algorithm:
 * battle devils, whose set effects come from the GameManager's battle data; party devils, returned
 * as the devils themselves; and an array form that drops nulls and returns uniq values.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Peltevex.Common;
using Peltevex.Http;
using Peltevex.Http.Devil;
using Peltevex.Http.Battle;
using SCDevil = Peltevex.Http.Battle.SCDevil;
using Peltevex.Scenes.Battle;
using Peltevex.Http.Magatama;


namespace Peltevex.Game.Battle
{
	public class Common
	{
		/// <summary>
		/// Pos starts as the agility rank minus the summed order-change value, so a positive value
		/// moves a devil earlier: rank 2 with value 2 starts at Pos 0.
		/// </summary>
		private class SortData
		{
			public SortData(SByte idx, SByte mgtm, int agi, long uniq) {
				Mgtm = mgtm;
				Pos = (SByte)(idx - mgtm);
				Agi = agi;
				Uniq = uniq;
			}

			/// <summary>
			/// A sum of zero counts as having no set effect when breaking ties, including values
			/// that cancel out, such as +1 and -1.
			/// </summary>
			public Boolean HasMgtm { get { return Mgtm != 0; } }
			public SByte Pos { get; private set; }
			public SByte Mgtm { get; private set; }
			public int Agi { get; private set; }
			public long Uniq { get; private set; }

			public void SetPos(SByte idx) {
				Pos = idx;
			}
		}

		/// <summary>
		/// 戦闘配置順整列
		/// </summary>
		/// <param name="dvls">悪魔配列</param>
		public static List<long> SortOrder(List<SCDevil> dvls){
			// Bubble sort by agility, highest first. It reorders the caller's list in place, and
			// devils with equal agility keep their original order.
			for(Int32 i = 1; i < dvls.Count; ++i){
				for(var j = dvls.Count-1; i <= j; --j) {
					if(dvls[j-1].agi < dvls[j].agi){
						var w = dvls[j-1];
						dvls[j-1] = dvls[j];
						dvls[j] = w;
					}
				}
			}

			var manager = Peltevex.Scenes.Battle.BattleCommon.Singleton<GameManager>.Instance;
			var dataList = new List<SortData>();

			// Pushes records from _idx onward back one slot each while they collide. With Pos
			// values 0 and 1 and _pos 0, they become 1 and 2, freeing slot 0 for the new record.
			Action<sbyte, int> adjust = delegate(sbyte _pos, int _idx) {
				for(; _idx < dataList.Count; ++_idx) {
					var data = dataList[_idx];
					if(_pos < data.Pos) break;
					data.SetPos(_pos = (sbyte)(_pos + 1));
				}
			};

			for(int i = 0; i < dvls.Count; ++i) {
				var cnt = (SByte)0;
				var bd_msets = dvls[i].getMgtmSetBD(manager.BattleBD);
				if(bd_msets != null) {
					for(int j = 0; j < bd_msets.Length; ++j) {
						// Only order-change set effects (type 20) add to the bonus; their val values are
						// summed into an sbyte, which wraps if the sum goes past 127.
						if(bd_msets[j].set_eff.type == Peltevex.Server.Define.Game.MAGATAMA_EFFECT_ORDER_CHANGE) cnt += (SByte)bd_msets[j].set_eff.val;
					}
				}
				var data = new SortData((sbyte)i, cnt, dvls[i].agi, (long)dvls[i].uniq);
				var insertAt = (SByte)0;
				// On a Pos tie, a record with set effects beats one without, and after that higher
				// agility wins; the loser moves one slot later and keeps comparing. Example with
				// agilities A 30, B 20, C 10, and C holding value 2: A takes 0, B takes 1, C
				// starts at 0 and beats A on set effects, so the order becomes C, A, B.
				for(; insertAt < dataList.Count; ++insertAt) {
					if(dataList[insertAt].Pos < data.Pos) continue;
					if(dataList[insertAt].Pos > data.Pos){
						adjust(data.Pos, insertAt);
						break;
					}
					if(dataList[insertAt].HasMgtm && !data.HasMgtm) {
						data.SetPos((SByte)(data.Pos + 1));
						continue;
					}
					if(!dataList[insertAt].HasMgtm && data.HasMgtm) {
						adjust(data.Pos, insertAt);
						break;
					}
					if(dataList[insertAt].Agi < data.Agi) {
						adjust(data.Pos, insertAt);
						break;
					}
					data.SetPos((SByte)(data.Pos + 1));
				}
				dataList.Insert(insertAt, data);
			}

			return dataList.Select(_data=>_data.Uniq).ToList();
		}

		/// <summary>
		/// 戦闘配置順整列
		/// </summary>
		/// <param name="dvls">悪魔配列</param>
		public static List<long> SortOrder(Peltevex.Http.Devil.SCDevil[] dvls){
			// Nulls are filtered into a new list before sorting, so the caller's array is not
			// reordered, unlike with the list overloads.
			var dvlst =new List<Peltevex.Http.Devil.SCDevil>(dvls.Where(_elm=>_elm != null));
			return SortOrder(dvlst).Select(_elm=>_elm.uniq).ToList();
		}

		/// <summary>
		/// 戦闘配置順整列
		/// </summary>
		/// <param name="dvls">悪魔配列</param>
		public static List<Peltevex.Http.Devil.SCDevil> SortOrder(List<Peltevex.Http.Devil.SCDevil> dvls){
			for(Int32 i = 1; i < dvls.Count; ++i){
				for(var j = dvls.Count-1; i <= j; --j) {
					if(dvls[j-1].agi < dvls[j].agi){
						var w = dvls[j-1];
						dvls[j-1] = dvls[j];
						dvls[j] = w;
					}
				}
			}

			var dataList = new List<SortData>();

			Action<sbyte, int> adjust = delegate(sbyte _pos, int _idx) {
				for(; _idx < dataList.Count; ++_idx){
					var data = dataList[_idx];
					if(_pos < data.Pos) break;
					data.SetPos(_pos = (sbyte)(_pos + 1));
				}
			};

			for(int i = 0; i < dvls.Count; ++i){
				var cnt = (SByte)0;
				var mset = dvls[i].getMgtmSetEffects();
				if(mset != null) {
					for(int j = 0; j < mset.Length; ++j) {
						if(mset[j].type == Peltevex.Server.Define.Game.MAGATAMA_EFFECT_ORDER_CHANGE) cnt += (SByte)mset[j].val;
					}
				}
				var data = new SortData((sbyte)i, cnt, dvls[i].agi, dvls[i].uniq);
				var insertAt = (SByte)0;
				for(; insertAt < dataList.Count; ++insertAt) {
					if(dataList[insertAt].Pos < data.Pos) continue;
					if(dataList[insertAt].Pos > data.Pos){
						adjust(data.Pos, insertAt);
						break;
					}
					if(dataList[insertAt].HasMgtm && !data.HasMgtm) {
						data.SetPos((SByte)(data.Pos + 1));
						continue;
					}
					if(!dataList[insertAt].HasMgtm && data.HasMgtm) {
						adjust(data.Pos, insertAt);
						break;
					}
					if(dataList[insertAt].Agi < data.Agi) {
						adjust(data.Pos, insertAt);
						break;
					}
					data.SetPos((SByte)(data.Pos + 1));
				}
				dataList.Insert(insertAt, data);
			}

			// Each uniq is mapped back with Find, which returns the first devil carrying that
			// uniq.
			return dataList.Select(_data=>dvls.Find(_dvl=>_dvl.uniq == _data.Uniq)).ToList();
		}
	}
}
