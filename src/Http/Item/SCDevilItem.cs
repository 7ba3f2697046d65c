/*
 * Adds a devil id, a type code and a value to SCItem's id and num. It parses them through the same
 * key loop, and CopyTo can overwrite its fields from another instance.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using TALVORA.Common.Json;
using TALVORA.Http;


namespace Peltevex.Http.Item
{
	public class SCDevilItem : SCItem
	{
		/// <summary>
		/// devil_item_type. サーバーのITEM_EFFECT_*と同じ番号(5:スキルポイント 6:強化 7:進化).
		/// </summary>
		public enum DevilItemType
		{
			DEVIL_RANK_UP		= Peltevex.Server.Define.Game.ITEM_EFFECT_SKILL_LEVELUP_DEVIL,	// どのスキルにも使えるランクアップ
			SKILL_CARD_LEARN	= Peltevex.Server.Define.Game.ITEM_EFFECT_SKILL_LEARN_DEVIL,	// valueのスキル専用のスキルカード
		}

		public int devil_id;
		/// <summary>
		/// Stored as a raw int, not as DevilItemType, so codes outside the enum are kept exactly as
		/// read.
		/// </summary>
		public int devil_item_type;
		public int value;
		public SCDevilItem() {
		}
		/// <summary>
		/// A null reader leaves every field at 0. Keys other than the three below fall to SCItem's
		/// parser for id and num.
		/// </summary>
		public SCDevilItem(Reader __reader){
			if (__reader == null) {
				return;
			}
			for(;;){
				Token token = __reader.GetToken();
				switch(token.type){
					case Token.Type.ObjectBegin: continue;
					case Token.Type.ObjectEnd: goto ENDLOOP;
					default: __parseResponse(token.GetString(), __reader); break;
				}
			}
ENDLOOP:;
		}
		protected override void __parseResponse(string __key, Reader __reader){
			switch(__key){
				case "devil_id":
					devil_id = __reader.GetToken().Int;
					break;
				case "devil_item_type":
					devil_item_type = __reader.GetToken().Int;
					break;
				case "value":
					value = __reader.GetToken().Int;
					break;
				default: base.__parseResponse(__key, __reader); break;
			}
		}

		/// <summary>
		/// Data flows from the argument into this instance: after a.CopyTo(b), a holds b's id, num,
		/// devil_item_type, devil_id and value. The argument must not be null.
		/// </summary>
		public void CopyTo(SCDevilItem devilItem)
		{
			this.id					= devilItem.id;
			this.num				= devilItem.num;
			this.devil_item_type	= devilItem.devil_item_type;
			this.devil_id			= devilItem.devil_id;
			this.value				= devilItem.value;
		}
	}
}
