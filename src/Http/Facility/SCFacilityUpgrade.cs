/*
 * Describes one upgrade level of a facility, parsed from JSON together with its SCEffect entries.
 * CanUpgrade decides whether this level is affordable, and it needs both the server flag
 * can_upgrade and enough of the required resource in the player's current counts under
 * PlayerInfo.Model.User.
 */
using System.Collections.Generic;
using TALVORA.Common.Json;
using static Peltevex.Game.PlayerInfo.Model;	

namespace Peltevex.Http.Facility
{

public class SCFacilityUpgrade 
{
	public int level; // レベル 0は現在のレベル
	public int require_type; // 強化条件の:1.缶詰　2.キャットフード　3.ミネラルウォーター
	public int require_num; // 強化条件の数
	public string require_text; // 強化条件のテキスト
	public bool can_upgrade; // 強化条件を満たしているかどうか
	public SCEffect[] effect; // 推定効果
	public SCFacilityUpgrade()
	{
	}
	/// <summary>
	/// CApiResponse object.
	/// </summary>
	/// <param name="__reader">Json object.</param>
	public SCFacilityUpgrade(TALVORA.Common.Json.Reader __reader)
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

	protected virtual void __parseResponse(string __key, Reader __reader)
	{
		switch (__key)
		{
		    case "level":
			this.level = __reader.GetToken().Int;
			break;

		    case "require_type":
			this.require_type = __reader.GetToken().Int;
			break;

		    case "require_num":
			this.require_num = __reader.GetToken().Int;
			break;

		    case "require_text":
			this.require_text = __reader.GetToken().String;
			break;

		    case "can_upgrade":
			this.can_upgrade = __reader.GetToken().Bool;
			break;

		    case "effect":
			// ArrayEnd, None or any token other than ArrayBegin leaves effect null. Null elements
			// become null entries, and [] gives an empty array.
			var __token_effect = __reader.GetToken();
			if (__token_effect.type == Token.Type.ArrayEnd) { break; }
			
			if (__token_effect.type == Token.Type.None) { break; }
        	if (__token_effect.type == Token.Type.ArrayBegin) {
	            var ___effectList = new List<SCEffect>();
	            for (;;)
	            {
	                __token_effect = __reader.GetToken();
	                if (__token_effect.type == Token.Type.ArrayEnd) {
	                    break;
	                } else if (__token_effect.type == Token.Type.None) {
	                    break;
	                } else if (__token_effect.type == Token.Type.Null) {
	                    ___effectList.Add(null);
	                } else {
	                    ___effectList.Add(new SCEffect(__reader));	/// get as typename object}
	                }
	            }
	
	            this.effect = ___effectList.ToArray();
			}
			break;

		    default:
			// Skips the value of an unknown key so the next token read is a key.
			__reader.SkipValue();
			break;
		}
	}


	/// <summary>
	/// Needs can_upgrade, then compares require_num with the player count chosen by require_type: 2
	/// uses User.mc, 3 uses User.mg and 1 uses User.cp. Any other type returns false. An equal
	/// amount passes: require_type 3 with require_num 50 returns true when mg is 50 and false when
	/// mg is 49.
	/// </summary>
	public bool CanUpgrade ()
	{
		if (can_upgrade) {
			switch (require_type) {
			case 2:	//Can
				if ( require_num <= Peltevex.Game.PlayerInfo.Model.User.mc) {
					return true;
				}
				break;
			case 3:	//Water
				if ( require_num <= Peltevex.Game.PlayerInfo.Model.User.mg) {
					return true;
				}
				break;
			case 1:
				if ( require_num <= Peltevex.Game.PlayerInfo.Model.User.cp) {		//Cp
					return true;
				}
				break;
			}
		}

		return false;
	}
}


}// Http
