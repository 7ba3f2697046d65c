/*
 * Holds the bad-status rates of an active skill: six floats parsed from a JSON object and
 * converted to and from the plain SCAtvBad form. SCObsActive.IsBad reads them and treats any rate
 * above zero as a bad-status attack.
 */
using UnityEngine;
using TALVORA.Http;
using OHTTP = Peltevex.Http;
using TALVORA.Common;
using TALVORA;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Peltevex.Http.DevilSkill
{
public class SCObsAtvBad
{
	public ObscuredFloat				poison;	/* 毒状態付加確率付加率（回復と逆） */
	public ObscuredFloat				bind;	/* 束縛状態付加確率付加率（回復と逆） */
	public ObscuredFloat				charm;	/* 魅了状態付加確率付加率（回復と逆） */
	public ObscuredFloat				close;	/* 封印状態付加確率付加率（回復と逆） */
	public ObscuredFloat				curse;	/* 呪い状態付加確率付加率（回復と逆） */
	public ObscuredFloat				infirmity;	/* 衰弱状態付加確率付加率（回復と逆） */


public SCObsAtvBad(){}

/// <summary>
/// Reads key tokens until the closing brace and skips an opening brace if it has not been consumed
/// yet. A null reader leaves all rates at 0.
/// </summary>
public SCObsAtvBad(TALVORA.Common.Json.Reader __reader)
{
	if ( __reader == null)return;

	while(true)
	{
		var _token = __reader.GetToken();
		if (_token.type == TALVORA.Common.Json.Token.Type.ObjectBegin)
		{
			continue;
		}
		else if (_token.type == TALVORA.Common.Json.Token.Type.ObjectEnd)
		{
			break;
		}
		
		__parseResponse(_token.GetString(), __reader);
	}
}

protected virtual void __parseResponse(string __key,  TALVORA.Common.Json.Reader __reader)
{
    // Each known key reads one float token. Unknown keys have their value skipped, so later keys
    // still line up.
    switch (__key)
    {
		case "poison":
			poison = (ObscuredFloat)__reader.GetToken().Float;	break;
		case "bind":
			bind = (ObscuredFloat)__reader.GetToken().Float;	break;
		case "charm":
			charm = (ObscuredFloat)__reader.GetToken().Float;	break;
		case "close":
			close = (ObscuredFloat)__reader.GetToken().Float;	break;
		case "curse":
			curse = (ObscuredFloat)__reader.GetToken().Float;	break;
		case "infirmity":
			infirmity = (ObscuredFloat)__reader.GetToken().Float;	break;
    default:
        __reader.SkipValue();
        break;
    }
}



/// <summary>
/// Copies this instance to the specified destination.
/// </summary>
public void CopyTo( SCAtvBad dst )
{
	// Copies values only; dst keeps no link to this instance.
	dst.poison = (float)poison;	/* 毒状態付加確率付加率（回復と逆） */
	dst.bind = (float)bind;	/* 束縛状態付加確率付加率（回復と逆） */
	dst.charm = (float)charm;	/* 魅了状態付加確率付加率（回復と逆） */
	dst.close = (float)close;	/* 封印状態付加確率付加率（回復と逆） */
	dst.curse = (float)curse;	/* 呪い状態付加確率付加率（回復と逆） */
	dst.infirmity = (float)infirmity;	/* 衰弱状態付加確率付加率（回復と逆） */
}

/// <summary>
/// Copies the specified source to this instance.
/// </summary>
public void CopyFrom( SCAtvBad src )
{
	// Wraps each plain float from src back into the stored form, overwriting all six fields.
	poison = (ObscuredFloat)src.poison;	/* 毒状態付加確率付加率（回復と逆） */
	bind = (ObscuredFloat)src.bind;	/* 束縛状態付加確率付加率（回復と逆） */
	charm = (ObscuredFloat)src.charm;	/* 魅了状態付加確率付加率（回復と逆） */
	close = (ObscuredFloat)src.close;	/* 封印状態付加確率付加率（回復と逆） */
	curse = (ObscuredFloat)src.curse;	/* 呪い状態付加確率付加率（回復と逆） */
	infirmity = (ObscuredFloat)src.infirmity;	/* 衰弱状態付加確率付加率（回復と逆） */
}


}
} // Peltevex.Http.DevilSkill
