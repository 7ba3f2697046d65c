/*
 * Reads the reward block of a result from JSON: experience gains and level changes for summoner,
 * devils and user, updated summoner and devil lists, skill IDs, prize and tag lists, money values,
 * a drop rate, and the helper and assist players as SCResultUser. The constructor loop hands each
 * key to __parseResponse, which reads that key's value from the shared reader. Nested objects are
 * built by passing the same reader to their constructors, so each one must consume exactly its own
 * object. Every array key follows one pattern, and unknown keys go to SkipValue.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Peltevex.Http.Summoner;
using Peltevex.Http.Devil;
using Peltevex.Http.Prize;
using System.Linq;

namespace Peltevex.Http.Result
{
public class SCReward
{
	public SCReward(){
	}
	
	public SCReward( TALVORA.Common.Json.Reader __reader ){
		// A null reader leaves every field at 0, 0f or null.
		if( __reader == null ) return;
		for(;;) {
			TALVORA.Common.Json.Token token = __reader.GetToken();
			// Because ObjectBegin is only skipped, the loop can start either before the opening
			// brace or just after it, as happens when an array loop below has already read it.
			if( token.type == TALVORA.Common.Json.Token.Type.ObjectBegin)continue;
			if( token.type == TALVORA.Common.Json.Token.Type.ObjectEnd)break;
			__parseResponse(token.GetString(), __reader);
		}
	}

	
	protected virtual void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader) {
		// Each case must read exactly one value from the reader; a case that reads too few or too
		// many tokens would shift every later key.
		switch (__key) {
		
									/// <summary>
		/// 召喚士経験値獲得量
		/// </summary>
		/// [type=int]
							case "smn_exp_plus": this.smn_exp_plus = __reader.GetToken().Int; break;
									/// <summary>
		/// 召喚士レベル情報 (召喚士経験値獲得量で変化がない場合はnull)
		/// </summary>
		/// [type=Peltevex.Http.Result.SCLevelUp[]]
							case "smn_lv":
				// In the array pattern, if the first value token is ArrayEnd or Invalid, or
				// anything other than ArrayBegin such as a JSON null, smn_lv stays null.
				TALVORA.Common.Json.Token smn_lv_token = __reader.GetToken();
				if(smn_lv_token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)break;
				if(smn_lv_token.type == TALVORA.Common.Json.Token.Type.Invalid)break;
				if(smn_lv_token.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
					List<Peltevex.Http.Result.SCLevelUp> smn_lvlist = new List<Peltevex.Http.Result.SCLevelUp>();
					for(;;) {
						// Each element token is read before dispatch, and Null adds a null entry.
						// Otherwise SCLevelUp is built with that token already consumed; its loop
						// only skips an ObjectBegin, so it goes straight on to the keys.
						smn_lv_token = __reader.GetToken();
						if(smn_lv_token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)break;
						if(smn_lv_token.type == TALVORA.Common.Json.Token.Type.Invalid)break;

						if(smn_lv_token.type == TALVORA.Common.Json.Token.Type.Null) {smn_lvlist.Add( null );continue;}
						smn_lvlist.Add( new Peltevex.Http.Result.SCLevelUp(__reader) );
					};
				// For example, [{...}, null, {...}] gives a three-element array whose middle entry
				// is null, and [] gives an empty array.
				this.smn_lv = smn_lvlist.ToArray();
				}
				break;
			 
									/// <summary>
		/// SCSummoner配列
		/// </summary>
		/// [type=Peltevex.Http.Summoner.SCSummoner[]]
							case "smn":
				// This key uses the same array pattern as smn_lv, with SCSummoner elements built
				// from the shared reader.
				TALVORA.Common.Json.Token smn_token = __reader.GetToken();
				if(smn_token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)break;
				if(smn_token.type == TALVORA.Common.Json.Token.Type.Invalid)break;
				if(smn_token.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
					List<Peltevex.Http.Summoner.SCSummoner> smnlist = new List<Peltevex.Http.Summoner.SCSummoner>();
					for(;;) {
						smn_token = __reader.GetToken();
						if(smn_token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)break;
						if(smn_token.type == TALVORA.Common.Json.Token.Type.Invalid)break;

						if(smn_token.type == TALVORA.Common.Json.Token.Type.Null) {smnlist.Add( null );continue;}
						smnlist.Add( new Peltevex.Http.Summoner.SCSummoner(__reader) );
					};
				// An Invalid token mid-array ends the loop, but the entries read so far are still
				// stored.
				this.smn = smnlist.ToArray();
				}
				break;
			 
									/// <summary>
		/// 召喚士スキル ID配列 (変化がなければnullや空配列で帰ってくることがある)
		/// </summary>
		/// [type=int[]]
							case "smn_skill_ids":
				// Elements are plain ints read with Int, e.g. [3, 7] gives {3, 7}. A JSON null as
				// the whole value leaves smn_skill_ids null, while [] gives an empty array.
				TALVORA.Common.Json.Token smn_skill_ids_token = __reader.GetToken();
				if(smn_skill_ids_token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)break;
				if(smn_skill_ids_token.type == TALVORA.Common.Json.Token.Type.Invalid)break;
				if(smn_skill_ids_token.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
					List<int> smn_skill_idslist = new List<int>();
					for(;;) {
						smn_skill_ids_token = __reader.GetToken();
						if(smn_skill_ids_token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)break;
						if(smn_skill_ids_token.type == TALVORA.Common.Json.Token.Type.Invalid)break;

						smn_skill_idslist.Add( smn_skill_ids_token.Int );
					};
				this.smn_skill_ids = smn_skill_idslist.ToArray();
				}
				break;
			 
									/// <summary>
		/// 悪魔経験値獲得量
		/// </summary>
		/// [type=int]
							case "dbl_exp_plus": this.dbl_exp_plus = __reader.GetToken().Int; break;
									/// <summary>
		/// 悪魔レベル情報 (悪魔経験値獲得変化がない場合はnull)
		/// </summary>
		/// [type=Peltevex.Http.Result.SCLevelUp[]]
							case "dvl_lv":
				// This key uses the same pattern for devil level changes. It is an array, while
				// usr_lv below is a single SCLevelUp.
				TALVORA.Common.Json.Token dvl_lv_token = __reader.GetToken();
				if(dvl_lv_token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)break;
				if(dvl_lv_token.type == TALVORA.Common.Json.Token.Type.Invalid)break;
				if(dvl_lv_token.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
					List<Peltevex.Http.Result.SCLevelUp> dvl_lvlist = new List<Peltevex.Http.Result.SCLevelUp>();
					for(;;) {
						dvl_lv_token = __reader.GetToken();
						if(dvl_lv_token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)break;
						if(dvl_lv_token.type == TALVORA.Common.Json.Token.Type.Invalid)break;

						if(dvl_lv_token.type == TALVORA.Common.Json.Token.Type.Null) {dvl_lvlist.Add( null );continue;}
						dvl_lvlist.Add( new Peltevex.Http.Result.SCLevelUp(__reader) );
					};
				this.dvl_lv = dvl_lvlist.ToArray();
				}
				break;
			 
									/// <summary>
		/// SCDevilの配列。載せたい事情により、後はクライアントで好きに操れ
		/// </summary>
		/// [type=Peltevex.Http.Devil.SCDevil[]]
							case "dvl":
				// dvl and dvl_before are parsed the same way into separate arrays of SCDevil
				// records.
				TALVORA.Common.Json.Token dvl_token = __reader.GetToken();
				if(dvl_token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)break;
				if(dvl_token.type == TALVORA.Common.Json.Token.Type.Invalid)break;
				if(dvl_token.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
					List<Peltevex.Http.Devil.SCDevil> dvllist = new List<Peltevex.Http.Devil.SCDevil>();
					for(;;) {
						dvl_token = __reader.GetToken();
						if(dvl_token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)break;
						if(dvl_token.type == TALVORA.Common.Json.Token.Type.Invalid)break;

						if(dvl_token.type == TALVORA.Common.Json.Token.Type.Null) {dvllist.Add( null );continue;}
						dvllist.Add( new Peltevex.Http.Devil.SCDevil(__reader) );
					};
				this.dvl = dvllist.ToArray();
				}
				break;
			 
									/// <summary>
		/// SCDevilの配列。載せたい事情により、後はクライアントで好きに操れ
		/// </summary>
		/// [type=Peltevex.Http.Devil.SCDevil[]]
							case "dvl_before":
				// This list is built independently of dvl, and nothing here pairs its entries with
				// dvl by index.
				TALVORA.Common.Json.Token dvl_before_token = __reader.GetToken();
				if(dvl_before_token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)break;
				if(dvl_before_token.type == TALVORA.Common.Json.Token.Type.Invalid)break;
				if(dvl_before_token.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
					List<Peltevex.Http.Devil.SCDevil> dvl_beforelist = new List<Peltevex.Http.Devil.SCDevil>();
					for(;;) {
						dvl_before_token = __reader.GetToken();
						if(dvl_before_token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)break;
						if(dvl_before_token.type == TALVORA.Common.Json.Token.Type.Invalid)break;

						if(dvl_before_token.type == TALVORA.Common.Json.Token.Type.Null) {dvl_beforelist.Add( null );continue;}
						dvl_beforelist.Add( new Peltevex.Http.Devil.SCDevil(__reader) );
					};
				this.dvl_before = dvl_beforelist.ToArray();
				}
				break;
			 
									/// <summary>
		/// ユーザー経験値獲得量
		/// </summary>
		/// [type=int]
							case "usr_exp_plus": this.usr_exp_plus = __reader.GetToken().Int; break;
									/// <summary>
		/// ユーザーレベル情報 (ユーザー経験値獲得変化がない場合はnull)
		/// </summary>
		/// [type=Peltevex.Http.Result.SCLevelUp]
							case "usr_lv": this.usr_lv = new Peltevex.Http.Result.SCLevelUp(__reader); break;
									/// <summary>
		/// 強化ランク(成功時のみ
		/// </summary>
		/// [type=int]
							case "fusion_grade": this.fusion_grade = __reader.GetToken().Int; break;
									/// <summary>
		/// 拡張報酬
		/// </summary>
		/// [type=Peltevex.Http.Prize.SCPrizeEx[]]
							case "item":
				// This key uses the same pattern, with SCPrizeEx elements built from the shared
				// reader.
				TALVORA.Common.Json.Token item_token = __reader.GetToken();
				if(item_token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)break;
				if(item_token.type == TALVORA.Common.Json.Token.Type.Invalid)break;
				if(item_token.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
					List<Peltevex.Http.Prize.SCPrizeEx> itemlist = new List<Peltevex.Http.Prize.SCPrizeEx>();
					for(;;) {
						item_token = __reader.GetToken();
						if(item_token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)break;
						if(item_token.type == TALVORA.Common.Json.Token.Type.Invalid)break;

						if(item_token.type == TALVORA.Common.Json.Token.Type.Null) {itemlist.Add( null );continue;}
						// Null entries are kept, so code that reads item must allow for null
						// elements.
						itemlist.Add( new Peltevex.Http.Prize.SCPrizeEx(__reader) );
					};
				this.item = itemlist.ToArray();
				}
				break;
			 
									/// <summary>
		/// グループ情報 (参考：協力プレイイベント時 SCResultユーザのみ)
		/// </summary>
		/// [type=Peltevex.Http.Result.SCItemTag[]]
							case "item_tag":
				// Elements are SCItemTag objects, and any key a tag does not know goes to
				// SkipValue inside SCItemTag.
				TALVORA.Common.Json.Token item_tag_token = __reader.GetToken();
				if(item_tag_token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)break;
				if(item_tag_token.type == TALVORA.Common.Json.Token.Type.Invalid)break;
				if(item_tag_token.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
					List<Peltevex.Http.Result.SCItemTag> item_taglist = new List<Peltevex.Http.Result.SCItemTag>();
					for(;;) {
						item_tag_token = __reader.GetToken();
						if(item_tag_token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)break;
						if(item_tag_token.type == TALVORA.Common.Json.Token.Type.Invalid)break;

						if(item_tag_token.type == TALVORA.Common.Json.Token.Type.Null) {item_taglist.Add( null );continue;}
						item_taglist.Add( new Peltevex.Http.Result.SCItemTag(__reader) );
					};
				this.item_tag = item_taglist.ToArray();
				}
				break;
			 
									/// <summary>
		/// 魔玉ドロップ倍率
		/// </summary>
		/// [type=float]
							case "magatama_rate": this.magatama_rate = __reader.GetToken().Float; break;
									/// <summary>
		/// 所持金獲得量
		/// </summary>
		/// [type=int]
							case "get_money": this.get_money = __reader.GetToken().Int; break;
									/// <summary>
		/// 現在の所持金
		/// </summary>
		/// [type=int]
							case "curr_money": this.curr_money = __reader.GetToken().Int; break;
									/// <summary>
		/// ヘルパー（SCResultUserと同様）
		/// </summary>
		/// [type=Peltevex.Http.Result.SCResultUser]
							case "helper": this.helper = new Peltevex.Http.Result.SCResultUser(__reader); break;
									/// <summary>
		/// アシスト
		/// </summary>
		/// [type=Peltevex.Http.Result.SCResultUser[]]
							case "assist":
				// Each assist entry is a full SCResultUser, so this loop nests a second level of
				// array parsing over the same reader, e.g. assist, then that entry's devils.
				TALVORA.Common.Json.Token assist_token = __reader.GetToken();
				if(assist_token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)break;
				if(assist_token.type == TALVORA.Common.Json.Token.Type.Invalid)break;
				if(assist_token.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
					List<Peltevex.Http.Result.SCResultUser> assistlist = new List<Peltevex.Http.Result.SCResultUser>();
					for(;;) {
						assist_token = __reader.GetToken();
						if(assist_token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)break;
						if(assist_token.type == TALVORA.Common.Json.Token.Type.Invalid)break;

						if(assist_token.type == TALVORA.Common.Json.Token.Type.Null) {assistlist.Add( null );continue;}
						assistlist.Add( new Peltevex.Http.Result.SCResultUser(__reader) );
					};
				this.assist = assistlist.ToArray();
				}
				break;
			 
									/// <summary>
		/// 報酬
		/// </summary>
		/// [type=Peltevex.Http.Offer.SCLevelReward[]]
							case "level_reward":
				// Element type SCLevelReward comes from Peltevex.Http.Offer, which is referenced by
				// its full name because that namespace has no using directive.
				TALVORA.Common.Json.Token level_reward_token = __reader.GetToken();
				if(level_reward_token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)break;
				if(level_reward_token.type == TALVORA.Common.Json.Token.Type.Invalid)break;
				if(level_reward_token.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
					// This key uses the same pattern as the other object arrays, with
					// SCLevelReward elements.
					List<Peltevex.Http.Offer.SCLevelReward> level_rewardlist = new List<Peltevex.Http.Offer.SCLevelReward>();
					for(;;) {
						level_reward_token = __reader.GetToken();
						if(level_reward_token.type == TALVORA.Common.Json.Token.Type.ArrayEnd)break;
						if(level_reward_token.type == TALVORA.Common.Json.Token.Type.Invalid)break;

						if(level_reward_token.type == TALVORA.Common.Json.Token.Type.Null) {level_rewardlist.Add( null );continue;}
						level_rewardlist.Add( new Peltevex.Http.Offer.SCLevelReward(__reader) );
					};
				this.level_reward = level_rewardlist.ToArray();
				}
				break;
			 
						// Any key not matched above goes to SkipValue, so the loop's next GetToken
						// is expected to be the following key.
						default:
			__reader.SkipValue();
			break;
		}
	}	

		
	/// <summary>
	/// smn_exp_plus, dbl_exp_plus, usr_exp_plus and the other int fields stay 0 when their keys are
	/// absent, so an absent key and a sent 0 read the same.
	/// </summary>
	public int	smn_exp_plus;	// 召喚士経験値獲得量
	/// <summary>
	/// Entries may be null where the JSON array held null.
	/// </summary>
	public Peltevex.Http.Result.SCLevelUp[]	smn_lv;	// 召喚士レベル情報 (召喚士経験値獲得量で変化がない場合はnull)
	public Peltevex.Http.Summoner.SCSummoner[]	smn;	// SCSummoner配列
	public int[]	smn_skill_ids;	// 召喚士スキル ID配列 (変化がなければnullや空配列で帰ってくることがある)
	public int	dbl_exp_plus;	// 悪魔経験値獲得量
	public Peltevex.Http.Result.SCLevelUp[]	dvl_lv;	// 悪魔レベル情報 (悪魔経験値獲得変化がない場合はnull)
	/// <summary>
	/// dvl is null when the key is absent or its value is not an array, and it may hold null
	/// entries.
	/// </summary>
	public Peltevex.Http.Devil.SCDevil[]	dvl;	// SCDevilの配列。載せたい事情により、後はクライアントで好きに操れ
	public Peltevex.Http.Devil.SCDevil[]	dvl_before;	// SCDevilの配列。載せたい事情により、後はクライアントで好きに操れ
	public int	usr_exp_plus;	// ユーザー経験値獲得量
	/// <summary>
	/// Unlike the array fields, usr_lv is set by passing the reader straight to SCLevelUp; it stays
	/// null only when the key is absent.
	/// </summary>
	public Peltevex.Http.Result.SCLevelUp	usr_lv;	// ユーザーレベル情報 (ユーザー経験値獲得変化がない場合はnull)
	public int	fusion_grade;	// 強化ランク(成功時のみ
	public Peltevex.Http.Prize.SCPrizeEx[]	item;	// 拡張報酬
	public Peltevex.Http.Result.SCItemTag[]	item_tag;	// グループ情報 (参考：協力プレイイベント時 SCResultユーザのみ)
	/// <summary>
	/// This is the only field read with Float.
	/// </summary>
	public float	magatama_rate;	// 魔玉ドロップ倍率
	public int	get_money;	// 所持金獲得量
	public int	curr_money;	// 現在の所持金
	/// <summary>
	/// helper is parsed by SCResultUser from the shared reader, like each assist entry.
	/// </summary>
	public Peltevex.Http.Result.SCResultUser	helper;	// ヘルパー（SCResultUserと同様）
	/// <summary>
	/// Entries may be null where the JSON array held null.
	/// </summary>
	public Peltevex.Http.Result.SCResultUser[]	assist;	// アシスト
	public Peltevex.Http.Offer.SCLevelReward[]	level_reward;	// 報酬
}
	
	
}
