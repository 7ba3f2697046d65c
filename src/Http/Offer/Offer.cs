/*
 * Parses offer data from JSON: growth offers with level rewards, pack offers, and current and
 * upcoming gacha offers. Each of these can carry a display character and conversation words. Every
 * type reads keys until its object-end and passes the shared reader into child constructors for
 * nested values, so each case must read its entire value. SCChara adds no keys of its own and
 * sends all of them to SCDataImage; the other types skip keys they do not list.
 */
using System;
using System.Collections.Generic;

namespace Peltevex.Http.Offer
{
	/// <summary>
	/// A concrete SCDataImage with no extra fields, used below as the type of disp_chara.
	/// </summary>
	public class SCChara : SCDataImage
	{
        public SCChara() { }
        public SCChara(TALVORA.Common.Json.Reader __reader)
		{
			// A null reader leaves only the base defaults.
			if(__reader == null) { return; }
			while(true) {
				TALVORA.Common.Json.Token __token = __reader.GetToken();
				if(__token.type == TALVORA.Common.Json.Token.Type.ObjectBegin) { continue; }
				if(__token.type == TALVORA.Common.Json.Token.Type.ObjectEnd) { break; }
				__parseResponse(__token.GetString(), __reader); //派生元で読み込めたキーに対して、オーバーライドしたものにする
			}
		}

		protected override void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
		{
			// The switch has only a default branch, so every key goes to the base parser. A key
			// specific to SCChara would need its own case here.
			switch(__key) {
				default:
					base.__parseResponse(__key, __reader);
					break;
			}
		}
	}

	/// <summary>
	/// Purchasable growth offer: product id, price and bought flag, plus per-level rewards, a
	/// display character and words.
	/// </summary>
	public class SCGrowupOffer
	{
		public long			uniq           ; //オファーごとに設定するユニークID
		public string		name           ; //名前
		public string		desc           ; //説明文
		public string		img            ; //イメージ
		public string		sp_img         ; //特別イメージ(Resultで表示されるイメージ)
		public string		product_id     ; //課金アイテムID
		public bool			is_bought      ; //課金済みかどうか.
		public int			type           ; //タイプ.
		public int			price          ; //お値段.
		public SCLevelReward[]	prizes         ; //レベル報酬
		public SCChara		disp_chara     ; //表示キャラクタ
		public Peltevex.Http.Facility.SCWords words          ; //会話文
		public bool			is_new         ; //初回のみ
		public long			create_ts      ; //Create_ts

        public SCGrowupOffer() { }
        public SCGrowupOffer(TALVORA.Common.Json.Reader __reader)
		{
			if(__reader == null) { return; }
			while(true) {
				TALVORA.Common.Json.Token __token = __reader.GetToken();
				if(__token.type == TALVORA.Common.Json.Token.Type.ObjectBegin) { continue; }
				if(__token.type == TALVORA.Common.Json.Token.Type.ObjectEnd) { break; }
				__parseResponse(__token.GetString(), __reader); //派生元で読み込めたキーに対して、オーバーライドしたものにする
			}
		}

		protected virtual void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
		{
			switch(__key) {
				case "uniq": //オファーごとに設定するユニークID
					// uniq is read as a long, unlike the int fields type and price.
					uniq = __reader.GetToken().Long;
					break;
				case "name": //名前
					name = __reader.GetToken().String;
					break;
				case "desc": //説明文
					desc = __reader.GetToken().String;
					break;
				case "img": //イメージ
					img = __reader.GetToken().String;
					break;
				case "sp_img": //特別イメージ(Resultで表示されるイメージ)
					sp_img = __reader.GetToken().String;
					break;
				case "product_id": //課金アイテムID
					product_id = __reader.GetToken().String;
					break;
				case "is_bought": //課金済みかどうか.
					is_bought = __reader.GetToken().Bool;
					break;
				case "type": //タイプ.
					type = __reader.GetToken().Int;
					break;
				case "price": //お値段.
					price = __reader.GetToken().Int;
					break;
				// Elements are SCLevelReward, not SCPrize; each one wraps its own SCPrize under
				// reward. A non-array value leaves prizes unchanged, and [] gives an empty array.
				case "prizes": //レベル報酬
					{
						TALVORA.Common.Json.Token __t = __reader.GetToken();
						if(__t.type == TALVORA.Common.Json.Token.Type.ArrayEnd) { break; }
						if(__t.type == TALVORA.Common.Json.Token.Type.None) { break; }
						if(__t.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
							List<SCLevelReward> __list = new List<SCLevelReward>();
							while(true) {
								__t = __reader.GetToken();
								if(__t.type == TALVORA.Common.Json.Token.Type.ArrayEnd) { break; }
								if(__t.type == TALVORA.Common.Json.Token.Type.None) { break; }
								// Null rewards are stored as null, keeping positions aligned with
								// the JSON.
								if(__t.type == TALVORA.Common.Json.Token.Type.Null) { __list.Add(null); continue; }
								__list.Add(new SCLevelReward(__reader));
							}
							prizes = __list.ToArray();
						}
					}
					break;
				case "disp_chara": //表示キャラクタ
					// Because disp_chara is built as SCChara, all of its keys are interpreted by
					// SCDataImage.
					disp_chara = new SCChara(__reader);
					break;
				case "words": //会話文
					words = new Peltevex.Http.Facility.SCWords(__reader);
					break;
				case "is_new": //初回のみ
					is_new = __reader.GetToken().Bool;
					break;
				case "create_ts": //Create_ts
					create_ts = __reader.GetToken().Long;
					break;
				default:
					__reader.SkipValue();
					break;
			}
		}
	}

	/// <summary>
	/// One reward step of a growth offer. lv is the level the reward is tied to, and reward is read
	/// by SCPrize from the same reader.
	/// </summary>
	public class SCLevelReward
	{
		public string		name           ; //オファーの名前
		public int			lv             ; //リワード対象レベル
		public Peltevex.Http.Prize.SCPrize reward         ; //リワード内容

        public SCLevelReward() { }
        public SCLevelReward(TALVORA.Common.Json.Reader __reader)
		{
			if(__reader == null) { return; }
			while(true) {
				TALVORA.Common.Json.Token __token = __reader.GetToken();
				if(__token.type == TALVORA.Common.Json.Token.Type.ObjectBegin) { continue; }
				if(__token.type == TALVORA.Common.Json.Token.Type.ObjectEnd) { break; }
				__parseResponse(__token.GetString(), __reader); //派生元で読み込めたキーに対して、オーバーライドしたものにする
			}
		}

		protected virtual void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
		{
			switch(__key) {
				case "name": //オファーの名前
					name = __reader.GetToken().String;
					break;
				case "lv": //リワード対象レベル
					lv = __reader.GetToken().Int;
					break;
				case "reward": //リワード内容
					// SCPrize reads the nested object up to its closing brace, so the loop resumes
					// at the next key.
					reward = new Peltevex.Http.Prize.SCPrize(__reader);
					break;
				default:
					__reader.SkipValue();
					break;
			}
		}
	}

	/// <summary>
	/// Pack offer that lists SCPack items and flags whether more than one purchase is allowed.
	/// </summary>
	public class SCOffer
	{
		public string		name           ; //オファー名
		public Peltevex.Http.Item.SCPack[]	pcks           ; //商品一覧
		public bool			is_mlt         ; //複数購入できるかどうか
		public int			type           ; //購入タイプ
		public string		img            ; //オファーイラストURL(リザルト背景用)
		public SCChara		disp_chara     ; //表示キャラクタ
		public Peltevex.Http.Facility.SCWords words          ; //会話文
		public bool			is_new         ; //初回のみ

        public SCOffer() { }
        public SCOffer(TALVORA.Common.Json.Reader __reader)
		{
			if(__reader == null) { return; }
			while(true) {
				TALVORA.Common.Json.Token __token = __reader.GetToken();
				if(__token.type == TALVORA.Common.Json.Token.Type.ObjectBegin) { continue; }
				if(__token.type == TALVORA.Common.Json.Token.Type.ObjectEnd) { break; }
				__parseResponse(__token.GetString(), __reader); //派生元で読み込めたキーに対して、オーバーライドしたものにする
			}
		}

		protected virtual void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
		{
			switch(__key) {
				case "name": //オファー名
					name = __reader.GetToken().String;
					break;
				// pcks follows the same array rules: a non-array value leaves it unchanged, []
				// gives an empty array, and null entries stay null.
				case "pcks": //商品一覧
					{
						TALVORA.Common.Json.Token __t = __reader.GetToken();
						if(__t.type == TALVORA.Common.Json.Token.Type.ArrayEnd) { break; }
						if(__t.type == TALVORA.Common.Json.Token.Type.None) { break; }
						if(__t.type == TALVORA.Common.Json.Token.Type.ArrayBegin) {
							List<Peltevex.Http.Item.SCPack> __list = new List<Peltevex.Http.Item.SCPack>();
							while(true) {
								__t = __reader.GetToken();
								if(__t.type == TALVORA.Common.Json.Token.Type.ArrayEnd) { break; }
								if(__t.type == TALVORA.Common.Json.Token.Type.None) { break; }
								if(__t.type == TALVORA.Common.Json.Token.Type.Null) { __list.Add(null); continue; }
								__list.Add(new Peltevex.Http.Item.SCPack(__reader));
							}
							pcks = __list.ToArray();
						}
					}
					break;
				case "is_mlt": //複数購入できるかどうか
					is_mlt = __reader.GetToken().Bool;
					break;
				case "type": //購入タイプ
					type = __reader.GetToken().Int;
					break;
				case "img": //オファーイラストURL(リザルト背景用)
					img = __reader.GetToken().String;
					break;
				case "disp_chara": //表示キャラクタ
					disp_chara = new SCChara(__reader);
					break;
				case "words": //会話文
					words = new Peltevex.Http.Facility.SCWords(__reader);
					break;
				case "is_new": //初回のみ
					is_new = __reader.GetToken().Bool;
					break;
				default:
					__reader.SkipValue();
					break;
			}
		}
	}
	
	/// <summary>
	/// A running gacha offer. end_ts and add_tm are both read as longs, and nothing in this code
	/// relates one to the other.
	/// </summary>
	public class SCOfferGacha
	{
		public string		ofr_name       ; //オファー名
		public string		img            ; //オファーイラストURL(リザルト背景用)
		public long			end_ts         ; //終了時間
		public long			add_tm         ; //追加時間
		public SCChara		disp_chara     ; //表示キャラクタ
		public Peltevex.Http.Facility.SCWords words          ; //会話文

        public SCOfferGacha() { }
        public SCOfferGacha(TALVORA.Common.Json.Reader __reader)
		{
			if(__reader == null) { return; }
			while(true) {
				TALVORA.Common.Json.Token __token = __reader.GetToken();
				if(__token.type == TALVORA.Common.Json.Token.Type.ObjectBegin) { continue; }
				if(__token.type == TALVORA.Common.Json.Token.Type.ObjectEnd) { break; }
				__parseResponse(__token.GetString(), __reader); //派生元で読み込めたキーに対して、オーバーライドしたものにする
			}
		}

		protected virtual void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
		{
			switch(__key) {
				case "ofr_name": //オファー名
					ofr_name = __reader.GetToken().String;
					break;
				case "img": //オファーイラストURL(リザルト背景用)
					img = __reader.GetToken().String;
					break;
				case "end_ts": //終了時間
					end_ts = __reader.GetToken().Long;
					break;
				case "add_tm": //追加時間
					add_tm = __reader.GetToken().Long;
					break;
				case "disp_chara": //表示キャラクタ
					disp_chara = new SCChara(__reader);
					break;
				case "words": //会話文
					words = new Peltevex.Http.Facility.SCWords(__reader);
					break;
				default:
					__reader.SkipValue();
					break;
			}
		}
	}
	
	/// <summary>
	/// Same shape as SCOfferGacha, except it carries ofr_start_tm where SCOfferGacha carries
	/// end_ts. The two types share no base, so a change to one does not reach the other.
	/// </summary>
	public class SCOfferGachaNext
	{
		public string		ofr_name       ; //オファー名
		public string		img            ; //オファーイラストURL(リザルト背景用)
		public long			ofr_start_tm   ; //開始の時間(次回ぶんなので開始時刻)
		public long			add_tm         ; //追加時間
		public SCChara		disp_chara     ; //表示キャラクタ
		public Peltevex.Http.Facility.SCWords words          ; //会話文

        public SCOfferGachaNext() { }
        public SCOfferGachaNext(TALVORA.Common.Json.Reader __reader)
		{
			if(__reader == null) { return; }
			while(true) {
				TALVORA.Common.Json.Token __token = __reader.GetToken();
				if(__token.type == TALVORA.Common.Json.Token.Type.ObjectBegin) { continue; }
				if(__token.type == TALVORA.Common.Json.Token.Type.ObjectEnd) { break; }
				__parseResponse(__token.GetString(), __reader); //派生元で読み込めたキーに対して、オーバーライドしたものにする
			}
		}

		protected virtual void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
		{
			switch(__key) {
				case "ofr_name": //オファー名
					ofr_name = __reader.GetToken().String;
					break;
				case "img": //オファーイラストURL(リザルト背景用)
					img = __reader.GetToken().String;
					break;
				case "ofr_start_tm": //開始の時間(次回ぶんなので開始時刻)
					ofr_start_tm = __reader.GetToken().Long;
					break;
				case "add_tm": //追加時間
					add_tm = __reader.GetToken().Long;
					break;
				case "disp_chara": //表示キャラクタ
					disp_chara = new SCChara(__reader);
					break;
				case "words": //会話文
					words = new Peltevex.Http.Facility.SCWords(__reader);
					break;
				default:
					__reader.SkipValue();
					break;
			}
		}
	}
}
