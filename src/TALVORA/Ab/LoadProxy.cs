using System;
using UnityEngine;

namespace TALVORA.Ab
{
	/// <summary>
	/// ProxyManager.Load の受け取り口( 読み込んだアセットと自分を onLoaded に渡す )
	/// 破棄されたものには届かない
	/// </summary>
	public class LoadProxy : MonoBehaviour
	{
		public Action<UnityEngine.Object, LoadProxy> onLoaded = null;
	}
}
