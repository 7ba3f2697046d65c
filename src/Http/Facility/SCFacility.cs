/*
 * Represents one facility parsed from JSON on top of SCDataImage, whose parser takes any key not
 * listed here. It adds helpers for the map indicator and the badge. GetResourceStatus estimates
 * the current stock from the product data, the full-at timestamp and the client clock, then
 * compares that stock with the product's display minimum and maximum. CanUpgrade asks each upgrade
 * entry, and each entry checks the player's holdings.
 */
using System;
using System.Collections.Generic;
using TALVORA.Common.Json;

//SCFacility
namespace Peltevex.Http.Facility
{

public class SCFacility : Peltevex.Http.SCDataImage 
{
	public int type; // 施設タイプ
	public string desc; // 施設説明
	public string info_msg; // メッセージ（吹き出し右下、もっと見る）
	public bool is_open; // 開放済みか？
	public bool is_add; // 増設可能か?
	public bool is_badge; // バッジ表示するか
	public SCProduct product; // 生産品情報
	public long max_value_ts; // 生産品が満タンになる時間
	public int level; // 施設レベル
	public int lv_max; // 施設Lv最大値
	public SCFacilityUpgrade[] upgrade; // 強化情報
	public SCFacility()
	{
	}
	/// <summary>
	/// CApiResponse object.
	/// </summary>
	/// <param name="__reader">Json object.</param>
	public SCFacility(TALVORA.Common.Json.Reader __reader)
	{
		if (__reader == null) { return; }

		for (;;)
		{
			var __token = __reader.GetToken();
			if (__token.type == Token.Type.ObjectBegin) { continue; }
			if (__token.type == Token.Type.ObjectEnd) { break; }
			__parseResponse( __token.GetString(), __reader);
		}
	}

	protected override void __parseResponse(string __key, Reader __reader)
	{
		switch (__key)
		{
		    case "type":
			this.type = __reader.GetToken().Int;
			break;

		    case "desc":
			this.desc = __reader.GetToken().String;
			break;

		    case "info_msg":
			this.info_msg = __reader.GetToken().String;
			break;

		    case "is_open":
			this.is_open = __reader.GetToken().Bool;
			break;

		    case "is_add":
			this.is_add = __reader.GetToken().Bool;
			break;

		    case "is_badge":
			this.is_badge = __reader.GetToken().Bool;
			break;

		    case "product":
			this.product = new SCProduct(__reader);
			break;

		    case "max_value_ts":
			this.max_value_ts = __reader.GetToken().Long;
			break;

		    case "level":
			this.level = __reader.GetToken().Int;
			break;

		    case "lv_max":
			this.lv_max = __reader.GetToken().Int;
			break;

		    case "upgrade":
			// ArrayEnd, None or any token other than ArrayBegin leaves upgrade null. Null elements
			// become null entries, and [] gives an empty array.
			var __token_upgrade = __reader.GetToken();
			if (__token_upgrade.type == Token.Type.ArrayEnd) { break; }
			
			if (__token_upgrade.type == Token.Type.None) { break; }
        	if (__token_upgrade.type == Token.Type.ArrayBegin) {
	            var ___upgradeList = new List<SCFacilityUpgrade>();
	            for (;;)
	            {
	                __token_upgrade = __reader.GetToken();
	                if (__token_upgrade.type == Token.Type.ArrayEnd) {
	                    break;
	                } else if (__token_upgrade.type == Token.Type.None) {
	                    break;
	                } else if (__token_upgrade.type == Token.Type.Null) {
	                    ___upgradeList.Add(null);
	                } else {
	                    ___upgradeList.Add(new SCFacilityUpgrade(__reader));	/// get as typename object}
	                }
	            }
	
	            this.upgrade = ___upgradeList.ToArray();
			}
			break;

		    default:
			base.__parseResponse(__key, __reader);
			break;
		}
	}

/////////////////////// 特殊 //////////////////////////
	public enum ResourceStatus
	{
		None,			//表示しない
		Can,				//回収できる
		Max,			//満タン			
	}

	/// <summary>
	/// True only for a facility that has product data and whose type equals FACILITY_TYPE_HARVEST.
	/// </summary>
	public bool IsResourceFacility ()
	{		
		if (product == null) {
			return false;
		}

		if ( type == Peltevex.Server.Define.Game.FACILITY_TYPE_HARVEST) {
			return true;
		}

		return false;
	}


	/// <summary>
	/// The minimum test runs first, so a volume below map_min_value gives None even if it also
	/// reaches the maximum. Example: with max 100 and min 10, a volume of 70 gives Can and a volume
	/// of 100 gives Max.
	/// </summary>
	public ResourceStatus GetResourceStatus ()
	{
		if ( !IsResourceFacility () ) 
		{		
			return ResourceStatus.None;
		}

		double val = GetProductionVolume ();

		if ( val < GetMapMinValue () ) 
		{		
			return ResourceStatus.None;
		}
		else if ( val >= GetMaxValue () ) 
		{		
			return ResourceStatus.Max;
		}
		else
			return ResourceStatus.Can;
	}

	public double GetMaxValue ()
	{	
		if (product == null) {
			return 0;
		}

		return product.resource_max;	
	}

	/// <summary>
	/// True as soon as one non-null upgrade entry reports that it can be performed. A null or empty
	/// array gives false.
	/// </summary>
	public bool CanUpgrade()
	{
		if (upgrade == null) {
			return false;
		}

		foreach (SCFacilityUpgrade up in upgrade) {
			if (up == null) {
				continue;
			}

			if (up.CanUpgrade()) {
				return true;
			}
		}

		return false;
	}

	public bool IsBadgeForResourceFacility()
	{
		// IsLock is called with 30; when it returns true, no badge is shown whatever is_badge
		// holds.
		bool isLock = Peltevex.Common.Context.IsLock (30);

		//レベルアップのロック状態もチェック
		if (isLock) {
			return false;
		}

		// Otherwise the server's badge flag or any affordable upgrade turns the badge on.
		return (this.is_badge || this.CanUpgrade());
	}

	/// <summary>
	/// Counts backwards from the full time. If max_value_ts is at or before clientTime, the stock
	/// is resource_max. If not, the hours still left are multiplied by resource_value and
	/// subtracted from resource_max.
	/// </summary>
	private double GetProductionVolume ()
	{				
		if (product == null) {
			return 0;
		}
	
		long t = max_value_ts;			//生産品が満タンになる時間
		double g = product.resource_value;		//毎時の生産量
		int x = product.resource_max;		//Xは最大値

		double value = 0;
		long currentTime = TALVORA.Common.Time.Manager.clientTime;
		if (t <= currentTime) {
			value = x;
		} else {
			// Dividing by 3,600,000 treats the difference as milliseconds. Example: resource_max
			// 100, resource_value 10 and 10,800,000 ms left give 3 hours, so 100 - 30 = 70.
			long diffTime= t - currentTime;
			double diff_hour = diffTime / (60 * 60 * 1000.0);
			double s = x - g * diff_hour;
			// The int cast truncates toward zero, so 69.6 becomes 69, and a negative result is
			// clamped to 0.
			value = (int)s;
			if (value < 0) {
				value = 0;
			}
		}
	
		return value;
	}

	private double GetMapMinValue()
	{
		// Without product data the minimum is 0.
		if (product == null) {
			return 0;
		}

		return product.map_min_value;
	}
}

}// Http
