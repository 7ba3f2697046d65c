/*
 * Routes named asset loads through Manager and hands each loaded asset to the LoadProxy that asked
 * for it. A pending request stays in entries until Manager's callback or a load error removes it.
 * purgeList records bundles that this class caused to load, so a scene change can unload them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TALVORA.Ab
{
	/// <summary>
	/// 名前を指定した読み込みを LoadProxy に届ける
	///   ClearLoadedCallback( シーン切り替え )で届いていないものを取り消し、
	///   purgePolicy が true を返せば、ここで読み込んだアセットバンドルのうち
	///   is_sceneapi_cache でないものを解放する。
	/// </summary>
	public static class ProxyManager
	{
		/// <summary>
		/// 解放してよいか
		/// </summary>
		public static Func<bool> purgePolicy = null;

		/// <summary>
		/// 読み込みエラー
		/// </summary>
		public static Action<string, Data, System.Exception> onError = null;

		private class Entry
		{
			public LoadProxy proxy;
			public Data data;
		}

		private static List<Entry> entries = new List<Entry>();
		private static List<Data> purgeList = new List<Data>();
		private static bool listening = false;

		/// <summary>
		/// 読み込み
		/// </summary>
		/// <param name="name">アセット名</param>
		/// <param name="proxy">受け取り口</param>
		/// <param name="is_sceneapi_cache">シーンを切り替えても解放しない</param>
		/// <param name="isPriority">Manager の待ち行列の先頭に入れる</param>
		public static void Load(string name, LoadProxy proxy, bool is_sceneapi_cache = false, bool isPriority = true)
		{
			// The error listener is added once, on the first Load, and is never removed.
			if (!listening)
			{
				listening = true;
				Manager.AddLoadErrorListener(OnLoadError);
			}

			Data data = Manager.GetData(name);
			if (data == null)
			{
				if (onError != null)
				{
					onError(name, null, new Exception(Exception.Code.Connect, "unknown asset : " + name));
				}
				return;
			}

			// Read before Manager.Load, so only bundles that this call newly loads are queued for
			// purging.
			bool wasLoaded = data.IsLoaded;

			Entry entry = new Entry() { proxy = proxy, data = data };
			entries.Add(entry);
			Manager.Load(data, (Data _data) =>
			{
				// A false result means ClearLoadedCallback or OnLoadError already dropped the
				// entry, so the asset is not delivered.
				if (!entries.Remove(entry))
				{
					return;
				}
				// A destroyed proxy compares equal to null under Unity's object equality, so
				// nothing is sent to it.
				if (entry.proxy != null && entry.proxy.onLoaded != null)
				{
					entry.proxy.onLoaded(Manager.LoadAsset(_data), entry.proxy);
				}
			}, isPriority);

			// Manager.Load で他から要求されたものは外れるので、その後で登録する
			if (is_sceneapi_cache)
			{
				purgeList.Remove(data);
			}
			else if (!wasLoaded && !purgeList.Contains(data))
			{
				purgeList.Add(data);
			}
		}

		/// <summary>
		/// Manager.Load で要求されたものは解放しない
		/// </summary>
		internal static void Keep(Data data)
		{
			purgeList.Remove(data);
		}

		/// <summary>
		/// 届いていない読み込みを取り消す
		/// </summary>
		public static void ClearLoadedCallback()
		{
			entries.Clear();

			// With no policy, or one that returns false, purgeList is kept for a later call.
			if (purgePolicy != null && purgePolicy())
			{
				foreach (var d in purgeList)
				{
					Manager.Unload(d, false);
				}
				purgeList.Clear();
			}
		}

		private static void OnLoadError(string path, Data data, System.Exception e)
		{
			// Every pending entry for the failed data is dropped. onError fires once, and only
			// when at least one entry belonged to this class.
			bool mine = entries.RemoveAll(x => x.data == data) > 0;
			if (mine && onError != null)
			{
				onError(path, data, e);
			}
		}
	}
}
