/*
 * Holds six integer resistance values for poison, bind, charm, close, curse and infirmity. They
 * are parsed from one JSON object and copied to and from the plain SCAtvBadResist form. Keys
 * missing from the JSON leave their value at 0.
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
public class SCObsAtvBadResist
{
	public ObscuredInt				poison;	/* 毒状態付加耐性（回復と逆） */
	public ObscuredInt				bind;	/* 束縛状態付加耐性  */
	public ObscuredInt				charm;	/* 魅了状態付加耐性（回復と逆） */
	public ObscuredInt				close;	/* 封印状態付加耐性（回復と逆） */
	public ObscuredInt				curse;	/* 呪い状態付加耐性（回復と逆） */
	public ObscuredInt				infirmity;	/* 衰弱状態付加耐性（回復と逆） */


public SCObsAtvBadResist(){}

/// <summary>
/// Same reading loop as the other parameter classes: the opening brace is skipped, each key is
/// dispatched to __parseResponse, and the closing brace ends the object.
/// </summary>
public SCObsAtvBadResist(TALVORA.Common.Json.Reader __reader)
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
    // Values are read with the token's Int accessor, and unknown keys are skipped whole.
    switch (__key)
    {
		case "poison":
			poison = (ObscuredInt)__reader.GetToken().Int;	break;
		case "bind":
			bind = (ObscuredInt)__reader.GetToken().Int;	break;
		case "charm":
			charm = (ObscuredInt)__reader.GetToken().Int;	break;
		case "close":
			close = (ObscuredInt)__reader.GetToken().Int;	break;
		case "curse":
			curse = (ObscuredInt)__reader.GetToken().Int;	break;
		case "infirmity":
			infirmity = (ObscuredInt)__reader.GetToken().Int;	break;
    default:
        __reader.SkipValue();
        break;
    }
}



/// <summary>
/// Copies this instance to the specified destination.
/// </summary>
public void CopyTo( SCAtvBadResist dst )
{
	// Unwraps each value into the matching int field of dst.
	dst.poison = (int)poison;	/* 毒状態付加耐性（回復と逆） */
	dst.bind = (int)bind;	/* 束縛状態付加耐性  */
	dst.charm = (int)charm;	/* 魅了状態付加耐性（回復と逆） */
	dst.close = (int)close;	/* 封印状態付加耐性（回復と逆） */
	dst.curse = (int)curse;	/* 呪い状態付加耐性（回復と逆） */
	dst.infirmity = (int)infirmity;	/* 衰弱状態付加耐性（回復と逆） */
}

/// <summary>
/// Copies the specified source to this instance.
/// </summary>
public void CopyFrom( SCAtvBadResist src )
{
	// Wraps the ints from src; every field is overwritten, so no partial copy remains.
	poison = (ObscuredInt)src.poison;	/* 毒状態付加耐性（回復と逆） */
	bind = (ObscuredInt)src.bind;	/* 束縛状態付加耐性  */
	charm = (ObscuredInt)src.charm;	/* 魅了状態付加耐性（回復と逆） */
	close = (ObscuredInt)src.close;	/* 封印状態付加耐性（回復と逆） */
	curse = (ObscuredInt)src.curse;	/* 呪い状態付加耐性（回復と逆） */
	infirmity = (ObscuredInt)src.infirmity;	/* 衰弱状態付加耐性（回復と逆） */
}


}
} // Peltevex.Http.DevilSkill
