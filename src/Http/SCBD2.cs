/*
 * Parses a second JSON object from a Reader in the same way as SCBD1. The constructor reads keys
 * until ObjectEnd, and __parseResponse consumes each key's value on the shared reader. Four keys
 * are read as arrays: three hold objects built by element constructors and one holds plain ints.
 * fsn_chrt is read as a single object, and unknown keys are skipped.
 */
using System;
using System.Collections.Generic;
using TALVORA.Common.Json;
using TALVORA.Http;

namespace Peltevex.Http {

public class SCBD2
{
	/// <summary>
	/// Each field stays null until its key is read; an empty JSON array gives an empty array, not
	/// null.
	/// </summary>
	public Peltevex.Http.Devil.SCBD[] dvl;
	public Peltevex.Http.Devil.SCBDDevilRace[] dvl_race;
	public int[] dvl_lv;
	public Peltevex.Http.Fusion.SCBDRecipe[] fsn_recp;
	public Peltevex.Http.Fusion.SCChart fsn_chrt;

	public SCBD2(){}

	public SCBD2(Reader __reader)
	{
		// A null reader leaves every field null.
		if (__reader == null)
			return;
		while (true) {
			Token token = __reader.GetToken();
			// Skipping ObjectBegin lets this run whether or not the opening brace was already
			// consumed.
			if (token.type == Token.Type.ObjectBegin)
				continue;
			if (token.type == Token.Type.ObjectEnd)
				break;
			__parseResponse (token.GetString (), __reader);
		}
	}

	protected virtual void __parseResponse(string __key, Reader __reader)
	{
		switch (__key) {
		case "dvl":
			{
				// Any first token other than ArrayBegin is consumed and leaves dvl unchanged.
				Token __token = __reader.GetToken();
				if (__token.type == Token.Type.ArrayEnd)
					break;
				if (__token.type == Token.Type.None)
					break;
				if (__token.type == Token.Type.ArrayBegin) {
					List<Peltevex.Http.Devil.SCBD> __list_dvl = new List<Peltevex.Http.Devil.SCBD>();
					while (true) {
						__token = __reader.GetToken();
						if (__token.type == Token.Type.ArrayEnd)
							break;
						if (__token.type == Token.Type.None)
							break;
						// Null elements are kept as null entries so indexes match the JSON array.
						if (__token.type == Token.Type.Null) {
							__list_dvl.Add(null);
							continue;
						}
						__list_dvl.Add(new Peltevex.Http.Devil.SCBD(__reader));
					}
					dvl = __list_dvl.ToArray();
				}
				break;
			}
		case "dvl_race":
			{
				Token __token = __reader.GetToken();
				if (__token.type == Token.Type.ArrayEnd)
					break;
				if (__token.type == Token.Type.None)
					break;
				if (__token.type == Token.Type.ArrayBegin) {
					List<Peltevex.Http.Devil.SCBDDevilRace> __list_dvl_race = new List<Peltevex.Http.Devil.SCBDDevilRace>();
					while (true) {
						__token = __reader.GetToken();
						if (__token.type == Token.Type.ArrayEnd)
							break;
						if (__token.type == Token.Type.None)
							break;
						if (__token.type == Token.Type.Null) {
							__list_dvl_race.Add(null);
							continue;
						}
						__list_dvl_race.Add(new Peltevex.Http.Devil.SCBDDevilRace(__reader));
					}
					dvl_race = __list_dvl_race.ToArray();
				}
				break;
			}
		case "dvl_lv":
			{
				Token __token = __reader.GetToken();
				if (__token.type == Token.Type.ArrayEnd)
					break;
				if (__token.type == Token.Type.None)
					break;
				if (__token.type == Token.Type.ArrayBegin) {
					// Unlike the other arrays, this loop has no Null branch. Every element token
					// is read through Int, so [1, 5, 10] becomes an int array {1, 5, 10}.
					List<int> __list_dvl_lv = new List<int>();
					while (true) {
						__token = __reader.GetToken();
						if (__token.type == Token.Type.ArrayEnd)
							break;
						if (__token.type == Token.Type.None)
							break;
						__list_dvl_lv.Add(__token.Int);
					}
					dvl_lv = __list_dvl_lv.ToArray();
				}
				break;
			}
		case "fsn_recp":
			{
				Token __token = __reader.GetToken();
				if (__token.type == Token.Type.ArrayEnd)
					break;
				if (__token.type == Token.Type.None)
					break;
				if (__token.type == Token.Type.ArrayBegin) {
					List<Peltevex.Http.Fusion.SCBDRecipe> __list_fsn_recp = new List<Peltevex.Http.Fusion.SCBDRecipe>();
					while (true) {
						__token = __reader.GetToken();
						if (__token.type == Token.Type.ArrayEnd)
							break;
						if (__token.type == Token.Type.None)
							break;
						if (__token.type == Token.Type.Null) {
							__list_fsn_recp.Add(null);
							continue;
						}
						__list_fsn_recp.Add(new Peltevex.Http.Fusion.SCBDRecipe(__reader));
					}
					fsn_recp = __list_fsn_recp.ToArray();
				}
				break;
			}
		case "fsn_chrt":
			// The reader is passed with no token read first, so SCChart starts at its own opening
			// token.
			fsn_chrt = new Peltevex.Http.Fusion.SCChart(__reader);
			break;
		default:
			// Unknown keys are skipped whole so the next token read is the following key.
			__reader.SkipValue();
			break;
		}
	}
	
}
}
