using TALVORA.Common.Time;
using TALVORA.uGUI;
using UnityEngine;
using Peltevex.Http.Guild;
using System;

namespace Peltevex.Scenes.Guild.Log
{

	/// <summary>
	/// アイテムビュークラス
	/// </summary>
	public class ItemView : MonoBehaviour
	{
		/// <summary>
		/// テキスト
		/// </summary>
		[SerializeField]
		private UnityEngine.UI.Text txtTime;

		/// <summary>
		/// テキスト
		/// </summary>
		[SerializeField]
		private TextHyphenation txtMsg;

		/// <summary>
		///  コンストラクタ
		/// </summary>
		public ItemView() { }

		/// <summary>
		/// 生成
		/// </summary>
		/// <returns>The create.</returns>
		/// <param name="log">Log.</param>
		/// <param name="root">Root.</param>
		public static ItemView Create(SCLogData log, Transform root)
		{
			// Items are created without a group name and go away with their parent list.
			var _view = Sys.UI.Manager.Create<ItemView>(
				"Prefabs/Guild/Log/guild_log_item",
				root,
				null,
				null,
				Layer.UI,
				false
			);

			_view.Setup(log);
			return _view;
		}

		/// <summary>
		/// 設定
		/// </summary>
		/// <param name="log">Log.</param>
		private void Setup(SCLogData log)
		{
			// log.ts is in Unix time and is converted to a local DateTime before it is formatted
			// with the localized pattern.
			DateTime _time = UnixTime.ConvertDateTime(log.ts, TimeLocale.Default);
			this.txtTime.text = _time.ToString(TALVORA.Text.Manager.GetText("common_time_format"));

			this.txtMsg.Text = log.msg;
		}
	}

}
