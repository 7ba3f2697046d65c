/*
 * Holds the player-simple scene's state as plain get/set properties over private fields. It covers
 * which user is shown and their fetched data, the remark and reaction texts, the reaction-button
 * and remaining-count settings, and the route, review and how-to flags with a finish callback. The
 * scene copies these in from its argument and reads them later. The class itself has no logic or
 * validation.
 */
using System;

namespace Peltevex.Scenes.PlayerSimple
{
	public class Model
	{
		private int user_id; // ユーザーid
		/// <summary>
		/// Null until the argument supplies it or the scene's player request fills it in.
		/// </summary>
		private Peltevex.Http.Friend.SCFriend user_data; // ユーザーデータ
		private string current_text; // 現在の発言
		private long current_text_uniq; // リアクションをつけた発言用ID
		private string reaction_text; // リアクション発言
		private bool interactable_reaction_button; // リアクションボタンに触れるか
		private bool is_reaction; // リアクションをつけるかどうか
		private int reaction_remain; // リアクション送信可能数

		private int route;
		Action onFinish; // 終了時
		bool is_review;
		bool is_howto;
		#region プロパティ

		/// <summary>
		/// ユーザーID
		/// </summary>
		public int User_id { get => user_id; set => user_id = value; }

		/// <summary>
		/// 現在テキスト
		/// </summary>
		public string Current_text { get => current_text; set => current_text = value; }

		/// <summary>
		/// [プレイヤーシンプル]から取得したユーザー情報
		/// </summary>
		public Peltevex.Http.Friend.SCFriend User_data { get => user_data; set => user_data = value; }

		/// <summary>
		/// Identifies the remark a reaction targets. It stays 0 unless the scene argument supplies
		/// a value.
		/// </summary>
		public long Current_text_uniq { get => current_text_uniq; set => current_text_uniq = value; }
		/// <summary>
		/// リアクションテキスト
		/// </summary>
		public string Reaction_text { get => reaction_text; set => reaction_text = value; }

		/// <summary>
		/// リアクションボタン
		/// </summary>
		public bool Interactable_reaction_button { get => interactable_reaction_button; set => interactable_reaction_button = value; }

		/// <summary>
		/// リアクション用
		/// </summary>
		public bool IsReaction { get => is_reaction; set => is_reaction = value; }

		/// <summary>
		/// リアクション可能残数
		/// </summary>
		public int ReactionRemain { get => reaction_remain; set => reaction_remain = value; }
		public int Route { get => route; set => route = value; }
		/// <summary>
		/// The scene invokes this when it is destroyed, after clearing its UI group. It may be
		/// null.
		/// </summary>
		public Action OnFinish { get => onFinish; set => onFinish = value; }
		public bool IsReview { get => is_review; set => is_review = value; }
		public bool IsHowTo { get => is_howto; set => is_howto = value; }

		#endregion
	}
}
