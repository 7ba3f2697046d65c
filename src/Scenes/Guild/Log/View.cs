/*
 * Builds the guild log screen: Create loads the overlay prefab in the "guild_log" group, then
 * Setup adds one row per log entry under the content root and plays the entry animation.
 */
using Peltevex.Http.Guild;
using TALVORA.uGUI;
using UnityEngine;

namespace Peltevex.Scenes.Guild.Log
{

	/// <summary>
	/// ビュークラス
	/// </summary>
	public class View : Utility.MVC.View
	{
		/// <summary>
		/// リストルート
		/// </summary>
		[SerializeField]
		private Transform trsContentRoot;

		[SerializeField]
		private Animator anim;

		/// <summary>
		/// 各種設定
		/// </summary>
		/// <param name="logs">Logs.</param>
		private void Setup(SCLogData[] logs)
		{
			// logs must not be null; an empty array adds no rows, but the animation still runs.
			for (int _i = 0; _i < logs.Length; ++_i)
			{
				ItemView.Create(logs[_i], this.trsContentRoot);
			}

			this.anim.SetTrigger("entry");
		}

		/// <summary>
		/// 生成
		/// </summary>
		/// <returns>The create.</returns>
		public static View Create(SCLogData[] logs)
		{
			var _view = Sys.UI.Manager.Create<View>(
				"Prefabs/Guild/Log/guild_log_ui",
				null,
				"guild_log",
				null,
				Layer.Overlay,
				true
			);
			_view.Setup(logs);

			return _view;
		}

	}

}
