using System;
using UnityEngine;

namespace Peltevex.Scenes.Home
{
	/// <summary>
	/// バナーのページ送り.
	/// One page object is shown at a time; each page change hands its index and object to onChange.
	/// </summary>
	public class PageView : MonoBehaviour
	{
		/// <summary>ページ切り替え時(番号, ページのオブジェクト)</summary>
		public Action<int, GameObject> onChange;

		[SerializeField]
		private GameObject page = null;

		private int count = 0;
		private int index = 0;

		/// <summary>
		/// ページ数を設定して先頭ページを表示する.
		/// </summary>
		public void Setup(int count)
		{
			this.count = count;
			this.index = 0;
			Change();
		}

		/// <summary>
		/// 次(true)または前(false)のページへ送る. 端からは反対側へ回る.
		/// </summary>
		public void Play(bool next)
		{
			if (count <= 0) return;

			index = next ? (index + 1) % count : (index + count - 1) % count;
			Change();
		}

		private void Change()
		{
			if (count > 0 && onChange != null)
			{
				onChange(index, page);
			}
		}
	}
}
