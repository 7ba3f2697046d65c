/*
 * Holds an active skill's stat-change parameters as signed bytes: a turn count, the atk, def and
 * agi changes, dekaja, dekunda and random. They are parsed from one JSON object through the shared
 * key loop and copied to and from the plain SCAtvBuff form field by field.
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
public class SCObsAtvBuff
{
	public ObscuredSByte				turn;	/* ターン数 */
	public ObscuredSByte				atk;	/* 増減攻撃力(-127～127)、マイナスなら減少 */
	public ObscuredSByte				def;	/* 増減災厄力(-127～127)、マイナスなら減少 */
	public ObscuredSByte				agi;	/* 増減砂起動力(-127～127)、マイナスなら減少 */
	public ObscuredSByte				dekaja;	/* 害邪ランク下降 */
	public ObscuredSByte				dekunda;	/* 呪文ランク下降 */
	public ObscuredSByte				random;	/* すごく出目が変わっちゃうかも?0なしとにかくどれか１つ／１以上それ以上下がりません・上がりません */


public SCObsAtvBuff(){}

/// <summary>
/// A null reader returns at once with every field at 0. Otherwise tokens are read until ObjectEnd,
/// and ObjectBegin is skipped.
/// </summary>
public SCObsAtvBuff(TALVORA.Common.Json.Reader __reader)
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
    // Each key reads one token through its Sbyte accessor. Keys not listed are skipped with
    // SkipValue, so the reader stays aligned on the next key.
    switch (__key)
    {
		case "turn":
			turn = (ObscuredSByte)__reader.GetToken().Sbyte;	break;
		case "atk":
			atk = (ObscuredSByte)__reader.GetToken().Sbyte;	break;
		case "def":
			def = (ObscuredSByte)__reader.GetToken().Sbyte;	break;
		case "agi":
			agi = (ObscuredSByte)__reader.GetToken().Sbyte;	break;
		case "dekaja":
			dekaja = (ObscuredSByte)__reader.GetToken().Sbyte;	break;
		case "dekunda":
			dekunda = (ObscuredSByte)__reader.GetToken().Sbyte;	break;
		case "random":
			random = (ObscuredSByte)__reader.GetToken().Sbyte;	break;
    default:
        __reader.SkipValue();
        break;
    }
}



/// <summary>
/// Copies this instance to the specified destination.
/// </summary>
public void CopyTo( SCAtvBuff dst )
{
	// Plain copies of all seven fields; nothing in dst refers back to this instance.
	dst.turn = (sbyte)turn;	/* ターン数 */
	dst.atk = (sbyte)atk;	/* 増減攻撃力(-127～127)、マイナスなら減少 */
	dst.def = (sbyte)def;	/* 増減災厄力(-127～127)、マイナスなら減少 */
	dst.agi = (sbyte)agi;	/* 増減砂起動力(-127～127)、マイナスなら減少 */
	dst.dekaja = (sbyte)dekaja;	/* 害邪ランク下降 */
	dst.dekunda = (sbyte)dekunda;	/* 呪文ランク下降 */
	dst.random = (sbyte)random;	/* すごく出目が変わっちゃうかも?0なしとにかくどれか１つ／１以上それ以上下がりません・上がりません */
}

/// <summary>
/// Copies the specified source to this instance.
/// </summary>
public void CopyFrom( SCAtvBuff src )
{
	// Overwrites all seven fields from src, zeros included, so no earlier value survives.
	turn = (ObscuredSByte)src.turn;	/* ターン数 */
	atk = (ObscuredSByte)src.atk;	/* 増減攻撃力(-127～127)、マイナスなら減少 */
	def = (ObscuredSByte)src.def;	/* 増減災厄力(-127～127)、マイナスなら減少 */
	agi = (ObscuredSByte)src.agi;	/* 増減砂起動力(-127～127)、マイナスなら減少 */
	dekaja = (ObscuredSByte)src.dekaja;	/* 害邪ランク下降 */
	dekunda = (ObscuredSByte)src.dekunda;	/* 呪文ランク下降 */
	random = (ObscuredSByte)src.random;	/* すごく出目が変わっちゃうかも?0なしとにかくどれか１つ／１以上それ以上下がりません・上がりません */
}


}
} // Peltevex.Http.DevilSkill
