/*
 * Keeps a per-language catalog of downloadable files and works through download and load requests
 * one at a time. LoadInitializeData fetches and parses the catalog JSON into Data entries, looked
 * up by name, so Initialize and a finished catalog load must come before GetData, Load or Download
 * find anything. Load and Download only queue jobs. Update starts the next one as a coroutine, and
 * Run hands it to Fetch, which checks the disk, downloads, verifies the MD5, writes the file and,
 * for loads, opens it as an asset bundle. All state is static and shared by every caller, and
 * LoadFinished fires in the first Update that finds the queue empty after a request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.Networking;
using TALVORA.Common.Json;

namespace TALVORA.Ab
{
	/// <summary>
	/// アセットバンドルの管理
	///   カタログ   : [url][言語]/catalog.json
	///     { "version" : "1",
	///       "data" : [ { "name" : "home.unity", "file" : "home.ab", "size" : 10, "hash" : "(MD5 16進)", "tag" : [ "init_load" ] }, ... ] }
	///   ファイル   : [url][言語]/[file] → AssetPath + [言語]/[file] に保存
	///   Download はファイルを保存するだけ、Load は保存したファイルをアセットバンドルとして開く。
	///   要求は順に一つずつ処理し、全部終わったら LoadFinished を知らせる。
	/// </summary>
	public class Manager : MonoBehaviour
	{
		/// <summary>
		/// Joined after the url and the language folder, so url "base/" with language en gives
		/// "base/en/catalog.json".
		/// </summary>
		private const string CATALOG = "catalog.json";

		/// <summary>
		/// One queued request: load false means save the file only, and callback runs only when
		/// Fetch reports success.
		/// </summary>
		private class Job
		{
			public Data data;
			public bool load;
			public Action<Data> callback;
		}

		/// <summary>
		/// 一件の処理結果
		/// </summary>
		internal class Result
		{
			public bool done;
			public bool success;
		}

		/// <summary>
		/// Created on demand by Mount and cleared by OnDestroy, so every coroutine runs on this one
		/// object.
		/// </summary>
		private static Manager instance;

		private static string url = string.Empty;
		private static string version = string.Empty;
		private static Define.Language language = Define.Language.ja;
		/// <summary>
		/// Null means no catalog has been accepted yet, which lets LoadInitializeData return at
		/// once when it is not null.
		/// </summary>
		private static string dataVersion = null;
		/// <summary>
		/// Keyed by name: a duplicate name in the catalog leaves the later entry in the table,
		/// while both entries stay in dataList.
		/// </summary>
		private static Dictionary<string, Data> dataTable = new Dictionary<string, Data>();
		private static List<Data> dataList = new List<Data>();

		/// <summary>
		/// Jobs waiting to run, with current being the one Fetch is working on; Update starts at
		/// most one at a time.
		/// </summary>
		private static List<Job> queue = new List<Job>();
		private static Job current = null;
		/// <summary>
		/// Set by every Enqueue call, even an empty one, and cleared by Update when it raises
		/// LoadFinished.
		/// </summary>
		private static bool finishPending = false;
		/// <summary>
		/// Count jobs since the last finish, for LoadProgress; Update and Abort set both back to
		/// zero.
		/// </summary>
		private static int batchTotal = 0;
		private static int batchDone = 0;

		private static Action onLoadFinished;
		private static Action<string, Data, System.Exception> onLoadError;
		private static Action<string, Data, System.Exception> onFailedWrite;

		#region property

		/// <summary>
		/// 保存先のフォルダ( 末尾は "/" )
		/// </summary>
		public static string AssetPath
		{
			get { return Application.temporaryCachePath + "/ab/"; }
		}

		/// <summary>
		/// カタログのバージョン( 読み込み前は指定されたバージョン )
		/// </summary>
		public static string DataVersion
		{
			get { return dataVersion != null ? dataVersion : version; }
		}

		/// <summary>
		/// 処理待ち・処理中の件数
		/// </summary>
		public static int LoadDataNum
		{
			// Example: two jobs waiting and one running give 3.
			get { return queue.Count + (current != null ? 1 : 0); }
		}

		/// <summary>
		/// 今回の要求の進捗( 0～1 )
		/// </summary>
		public static float LoadProgress
		{
			// Example: 4 jobs queued and 1 finished give 0.25; with no batch it reports 1.
			get { return batchTotal > 0 ? (float)batchDone / batchTotal : 1f; }
		}

		/// <summary>
		/// 端末に保存できるすべてのデータ
		/// </summary>
		public static List<Data> StorageSaveDataList
		{
			// A new list each call, so callers can't add or remove catalog entries, but the Data
			// objects in it are the shared ones.
			get { return new List<Data>(dataList); }
		}

		#endregion

		#region initialize

		/// <summary>
		/// 初期化
		/// </summary>
		public static void Initialize(string assetBundleUrl, string assetBundleVersion, Define.Language lang)
		{
			url = assetBundleUrl != null ? assetBundleUrl : string.Empty;
			// Makes later joins safe: "base" becomes "base/", while an empty url stays empty.
			if (url.Length > 0 && !url.EndsWith("/"))
			{
				url += "/";
			}
			version = assetBundleVersion != null ? assetBundleVersion : string.Empty;
			language = lang;
		}

		/// <summary>
		/// カタログの読み込み
		/// </summary>
		/// <param name="reload">読み込み済みでも読み直す</param>
		public static void LoadInitializeData(bool reload, Action complete, Action<string, System.Exception> error)
		{
			if (!reload && dataVersion != null)
			{
				if (complete != null) complete();
				return;
			}
			Instance.StartCoroutine(LoadCatalog(complete, error));
		}

		private static IEnumerator LoadCatalog(Action complete, Action<string, System.Exception> error)
		{
			string path = url + Folder + CATALOG;
			UnityWebRequest req = new UnityWebRequest(path, "GET");
			req.downloadHandler = new DownloadHandlerBuffer();
			req.SendWebRequest();
			while (!req.isDone)
			{
				yield return null;
			}

			// A reply other than 200 is treated like a network error.
			bool failed = req.error != null || req.responseCode != 200;
			string text = failed ? null : req.downloadHandler.text;
			req.Dispose();
			if (failed)
			{
				if (error != null) error(path, new Exception(Exception.Code.Connect, "catalog not received : " + path));
				yield break;
			}

			string catalogVersion;
			List<Data> list;
			try
			{
				list = ParseCatalog(text, out catalogVersion);
			}
			catch (System.Exception e)
			{
				if (error != null) error(path, new Exception(Exception.Code.Parse, "catalog broken : " + e.Message, e));
				yield break;
			}

			// Version must match the one given to Initialize exactly; on any failure the previous
			// catalog and dataVersion stay in place.
			if (catalogVersion != version)
			{
				if (error != null) error(path, new Exception(Exception.Code.Version, string.Format("catalog version {0} (wanted {1})", catalogVersion, version)));
				yield break;
			}

			// The table is replaced only after the text parsed and the version matched.
			dataList = list;
			dataTable.Clear();
			foreach (var d in list)
			{
				dataTable[d.name] = d;
			}
			dataVersion = catalogVersion;

			if (complete != null) complete();
		}

		/// <summary>
		/// Reads the top-level object: unknown keys are skipped, entries come from "data", and a
		/// missing "version" throws, so LoadCatalog reports a parse error.
		/// </summary>
		private static List<Data> ParseCatalog(string text, out string catalogVersion)
		{
			catalogVersion = null;
			List<Data> list = new List<Data>();
			Reader reader = new Reader(text);
			if (reader.GetToken().type != Token.Type.ObjectBegin)
			{
				throw new FormatException("not an object");
			}
			while (true)
			{
				Token t = reader.GetToken();
				if (t.type == Token.Type.ObjectEnd)
				{
					break;
				}
				if (t.type != Token.Type.Key)
				{
					throw new FormatException("key expected");
				}
				switch (t.GetString())
				{
				case "version":
					catalogVersion = reader.GetToken().String;
					break;
				case "data":
					if (reader.GetToken().type != Token.Type.ArrayBegin)
					{
						throw new FormatException("data must be an array");
					}
					while (true)
					{
						Token e = reader.GetToken();
						if (e.type == Token.Type.ArrayEnd)
						{
							break;
						}
						if (e.type != Token.Type.ObjectBegin)
						{
							throw new FormatException("data entry must be an object");
						}
						list.Add(ParseData(reader));
					}
					break;
				default:
					reader.SkipValue();
					break;
				}
			}
			if (catalogVersion == null)
			{
				throw new FormatException("no version");
			}
			return list;
		}

		private static Data ParseData(Reader reader)
		{
			Data d = new Data();
			// The language folder is fixed when the entry is read, so FullPath keeps pointing at
			// that folder even if the language changes later.
			d.folder = Folder;
			while (true)
			{
				Token t = reader.GetToken();
				if (t.type == Token.Type.ObjectEnd)
				{
					break;
				}
				if (t.type != Token.Type.Key)
				{
					throw new FormatException("key expected");
				}
				switch (t.GetString())
				{
				case "name": d.name = reader.GetToken().String; break;
				case "file": d.file = reader.GetToken().String; break;
				case "size": d.size = reader.GetToken().Int; break;
				case "hash": d.hash = reader.GetToken().String; break;
				case "tag":
					{
						List<string> tags = new List<string>();
						// A value that is not an array is consumed as a single token and leaves
						// tags empty; the None check ends the loop if input runs out.
						if (reader.GetToken().type == Token.Type.ArrayBegin)
						{
							while (true)
							{
								Token g = reader.GetToken();
								if (g.type == Token.Type.ArrayEnd || g.type == Token.Type.None) break;
								tags.Add(g.String);
							}
						}
						d.tags = tags.ToArray();
					}
					break;
				default:
					reader.SkipValue();
					break;
				}
			}
			// A name is required because it is the table key; a missing file name falls back to
			// the name.
			if (string.IsNullOrEmpty(d.name))
			{
				throw new FormatException("data without name");
			}
			if (string.IsNullOrEmpty(d.file))
			{
				d.file = d.name;
			}
			return d;
		}

		/// <summary>
		/// カタログと読み込み状態を破棄
		/// </summary>
		public static void Clear()
		{
			// Stops queued and running jobs first so nothing can load a bundle after UnloadAll
			// releases them.
			Abort();
			UnloadAll(false);
			dataTable.Clear();
			dataList.Clear();
			dataVersion = null;
		}

		#endregion

		#region data

		/// <summary>
		/// データの取得( カタログに無い名前は null )
		/// </summary>
		public static Data GetData(string name)
		{
			Data d;
			if (name != null && dataTable.TryGetValue(name, out d))
			{
				return d;
			}
			return null;
		}

		/// <summary>
		/// データの取得( カタログに無い名前は除く )
		/// </summary>
		public static List<Data> GetData(IEnumerable<string> names)
		{
			List<Data> list = new List<Data>();
			if (names == null)
			{
				return list;
			}
			foreach (var n in names)
			{
				Data d = GetData(n);
				if (d != null)
				{
					list.Add(d);
				}
			}
			return list;
		}

		/// <summary>
		/// タグの付いたデータの取得
		/// </summary>
		public static List<Data> GetDataTag(params string[] tags)
		{
			// An entry is added once if it has any of the given tags, in catalog order.
			List<Data> list = new List<Data>();
			foreach (var d in dataList)
			{
				foreach (var tag in tags)
				{
					if (Array.IndexOf(d.tags, tag) >= 0)
					{
						list.Add(d);
						break;
					}
				}
			}
			return list;
		}

		/// <summary>
		/// 端末にあるかを調べる
		/// </summary>
		public static void CheckState(Data data)
		{
			// A loaded entry keeps its state so a bundle in use is not marked as missing.
			if (data == null || data.IsLoaded)
			{
				return;
			}
			data.state = IsCached(data) ? Data.State.Exists : Data.State.NotExists;
		}

		public static void CheckState(IEnumerable<Data> list)
		{
			if (list == null)
			{
				return;
			}
			foreach (var d in list)
			{
				CheckState(d);
			}
		}

		/// <summary>
		/// With a hash, the file's MD5 decides; without one, a size of 0 or less accepts any
		/// existing file. Example: size 10 and a 12-byte file give false.
		/// </summary>
		private static bool IsCached(Data data)
		{
			string path = AssetPath + data.FullPath;
			if (!File.Exists(path))
			{
				return false;
			}
			if (!string.IsNullOrEmpty(data.hash))
			{
				return string.Equals(Md5(File.ReadAllBytes(path)), data.hash, StringComparison.OrdinalIgnoreCase);
			}
			return data.size <= 0 || new FileInfo(path).Length == data.size;
		}

		#endregion

		#region load

		/// <summary>
		/// 読み込み( 保存されていなければダウンロードしてからアセットバンドルとして開く )
		/// </summary>
		/// <param name="onLoaded">一件ごとの完了</param>
		/// <param name="isPriority">true なら待ち行列の先頭に入れる</param>
		public static void Load(Data data, Action<Data> onLoaded = null, bool isPriority = true)
		{
			Load(new Data[] { data }, onLoaded, isPriority);
		}

		public static void Load(IEnumerable<Data> list, Action<Data> onLoaded = null, bool isPriority = true)
		{
			Enqueue(list, true, onLoaded, isPriority);
		}

		/// <summary>
		/// ダウンロードだけ( 保存のみ )
		/// </summary>
		public static void Download(Data data, Action<Data> onDownloaded = null)
		{
			Download(new Data[] { data }, onDownloaded);
		}

		public static void Download(IEnumerable<Data> list, Action<Data> onDownloaded = null)
		{
			// Downloads always go to the back of the queue.
			Enqueue(list, false, onDownloaded, false);
		}

		private static void Enqueue(IEnumerable<Data> list, bool load, Action<Data> callback, bool isPriority)
		{
			// Creating the object here is what makes Update run and drain the queue.
			Mount();
			finishPending = true;
			if (list == null)
			{
				return;
			}

			int index = 0;
			foreach (var d in list)
			{
				if (d == null)
				{
					continue;
				}
				if (load)
				{
					// Each Load request raises loadCount by one, so each needs its own Unload
					// before the bundle is released.
					ProxyManager.Keep(d);
					d.loadCount++;
				}
				Job job = new Job() { data = d, load = load, callback = callback };
				if (isPriority)
				{
					// Priority jobs keep their given order at the front: A and B go to 0 and 1,
					// ahead of anything already waiting.
					queue.Insert(index++, job);
				}
				else
				{
					queue.Add(job);
				}
				batchTotal++;
			}
		}

		/// <summary>
		/// 待っている要求をすべて取り消す
		/// </summary>
		public static void Abort()
		{
			// finishPending is left as is, so LoadFinished still fires on the next idle Update.
			queue.Clear();
			if (instance != null && current != null)
			{
				// StopAllCoroutines also stops a LoadCatalog coroutine running on this object.
				instance.StopAllCoroutines();
			}
			current = null;
			batchTotal = 0;
			batchDone = 0;
		}

		public static void AddLoadFinishedListener(Action listener) { onLoadFinished += listener; }
		public static void RemoveLoadFinishedListener(Action listener) { onLoadFinished -= listener; }
		public static void AddLoadErrorListener(Action<string, Data, System.Exception> listener) { onLoadError += listener; }
		public static void RemoveLoadErrorListener(Action<string, Data, System.Exception> listener) { onLoadError -= listener; }
		public static void AddFailedWriteListener(Action<string, Data, System.Exception> listener) { onFailedWrite += listener; }
		public static void RemoveFailedWriteListener(Action<string, Data, System.Exception> listener) { onFailedWrite -= listener; }

		#endregion

		#region asset

		/// <summary>
		/// 読み込み済みのアセットの取得( 拡張子で型を決める )
		/// </summary>
		public static UnityEngine.Object LoadAsset(string name)
		{
			return LoadAsset(GetData(name));
		}

		public static UnityEngine.Object LoadAsset(Data data)
		{
			if (data == null || data.bundle == null)
			{
				return null;
			}
			// The asset named like the entry is loaded with a type chosen from its extension.
			return data.bundle.LoadAsset(data.name, AssetType(data.name));
		}

		public static T[] LoadAllAssets<T>(Data data) where T : UnityEngine.Object
		{
			if (data == null || data.bundle == null)
			{
				return new T[0];
			}
			return data.bundle.LoadAllAssets<T>();
		}

		private static System.Type AssetType(string name)
		{
			// Example: "icon.PNG" gives Texture2D; an unlisted extension gives GameObject.
			switch (Path.GetExtension(name).ToLowerInvariant())
			{
			case ".txt":
			case ".json":
			case ".bytes":
			case ".csv":
			case ".xml":
				return typeof(TextAsset);
			case ".png":
			case ".jpg":
			case ".tga":
				return typeof(Texture2D);
			case ".mat":
				return typeof(Material);
			case ".shader":
				return typeof(Shader);
			}
			return typeof(GameObject);
		}

		#endregion

		#region unload

		public static void Unload(string name, bool unloadAllLoadedObjects = false)
		{
			Unload(GetData(name), unloadAllLoadedObjects);
		}

		public static void Unload(Data data, bool unloadAllLoadedObjects = false)
		{
			if (data == null)
			{
				return;
			}
			// Never goes below zero; the bundle is released only when the count reaches 0, and the
			// file is then treated as still on disk.
			data.loadCount = Math.Max(data.loadCount - 1, 0);
			if (data.loadCount > 0 || data.bundle == null)
			{
				return;
			}
			data.bundle.Unload(unloadAllLoadedObjects);
			data.bundle = null;
			data.state = Data.State.Exists;
		}

		public static void Unload(IEnumerable<Data> list, bool unloadAllLoadedObjects = false)
		{
			if (list == null)
			{
				return;
			}
			foreach (var d in list)
			{
				Unload(d, unloadAllLoadedObjects);
			}
		}

		public static void UnloadAll(bool unloadAllLoadedObjects)
		{
			foreach (var d in dataList)
			{
				// Zeroing first makes the following Unload release each bundle whatever its count
				// was.
				d.loadCount = 0;
				Unload(d, unloadAllLoadedObjects);
			}
		}

		/// <summary>
		/// 保存したファイルをすべて消す
		/// </summary>
		public static void RemoveCaches()
		{
			if (Directory.Exists(AssetPath))
			{
				Directory.Delete(AssetPath, true);
			}
			// Loaded entries keep their state; the rest become Unknown so the next Fetch checks
			// the disk again.
			foreach (var d in dataList)
			{
				if (!d.IsLoaded)
				{
					d.state = Data.State.Unknown;
				}
			}
		}

		public static void RemoveCacheFile(Data data)
		{
			if (data == null)
			{
				return;
			}
			string path = AssetPath + data.FullPath;
			if (File.Exists(path))
			{
				File.Delete(path);
			}
			if (!data.IsLoaded)
			{
				data.state = Data.State.NotExists;
			}
		}

		public static void RemoveCacheFile(IEnumerable<Data> list)
		{
			if (list == null)
			{
				return;
			}
			foreach (var d in list)
			{
				RemoveCacheFile(d);
			}
		}

		#endregion

		#region process

		private static string Folder
		{
			// Example: zh_hant gives "zh_hant/".
			get { return language.ToString() + "/"; }
		}

		private static Manager Instance
		{
			get
			{
				Mount();
				return instance;
			}
		}

		private static void Mount()
		{
			if (instance == null)
			{
				GameObject go = new GameObject("TALVORA.Ab.Manager");
				// Keeps the manager and its coroutines alive across scene changes.
				DontDestroyOnLoad(go);
				instance = go.AddComponent<Manager>();
			}
		}

		/// <summary>
		/// A job finishing in one frame lets the next start in a later Update, and LoadFinished is
		/// raised only when nothing is running or waiting.
		/// </summary>
		private void Update()
		{
			if (current != null)
			{
				return;
			}

			if (queue.Count > 0)
			{
				current = queue[0];
				queue.RemoveAt(0);
				StartCoroutine(Run(current));
				return;
			}

			if (finishPending)
			{
				finishPending = false;
				batchTotal = 0;
				batchDone = 0;
				if (onLoadFinished != null)
				{
					onLoadFinished();
				}
			}
		}

		private IEnumerator Run(Job job)
		{
			Result result = new Result();
			yield return Fetch(job.data, job.load, 0f, result, onLoadError, onFailedWrite);
			// If Abort or OnDestroy cleared or replaced current meanwhile, this run leaves the
			// counters and callback alone.
			if (current != job)
			{
				yield break;
			}
			current = null;
			batchDone++;
			if (result.success && job.callback != null)
			{
				job.callback(job.data);
			}
		}

		/// <summary>
		/// 一件の処理( ダウンロード・保存・読み込み ) Loader からも使う
		/// </summary>
		internal static IEnumerator Fetch(Data data, bool load, float timeout, Result result, Action<string, Data, System.Exception> error, Action<string, Data, System.Exception> failedWrite)
		{
			// An entry not yet checked is tested against the disk first, so a cached file is not
			// downloaded again.
			if (data.IsUnknown)
			{
				CheckState(data);
			}

			string local = AssetPath + data.FullPath;
			if (data.IsNeedDownload)
			{
				string remote = url + data.FullPath;
				UnityWebRequest req = new UnityWebRequest(remote, "GET");
				req.downloadHandler = new DownloadHandlerBuffer();
				req.SendWebRequest();
				// Timeout counts unscaled time, so a paused game still times out; 0 or less means
				// wait forever.
				float time = 0f;
				while (!req.isDone)
				{
					time += UnityEngine.Time.unscaledDeltaTime;
					if (timeout > 0f && time > timeout)
					{
						req.Abort();
						break;
					}
					yield return null;
				}

				// A request aborted by the timeout is not done, so it counts as a failure too.
				bool failed = !req.isDone || req.error != null || req.responseCode != 200;
				byte[] bytes = failed ? null : req.downloadHandler.data;
				req.Dispose();
				if (failed)
				{
					Finish(result, false);
					if (error != null) error(remote, data, new Exception(Exception.Code.Connect, "download failed : " + remote));
					yield break;
				}

				// The hash is checked before writing, so bytes that don't match never reach the
				// disk.
				if (!string.IsNullOrEmpty(data.hash) && !string.Equals(Md5(bytes), data.hash, StringComparison.OrdinalIgnoreCase))
				{
					Finish(result, false);
					if (error != null) error(remote, data, new Exception(Exception.Code.Hash, "hash mismatch : " + data.name));
					yield break;
				}

				try
				{
					// The language folder may not exist yet, for example after RemoveCaches
					// deleted AssetPath.
					Directory.CreateDirectory(Path.GetDirectoryName(local));
					File.WriteAllBytes(local, bytes);
				}
				catch (System.Exception e)
				{
					Finish(result, false);
					if (failedWrite != null) failedWrite(local, data, new Exception(Exception.Code.Write, "write failed : " + local, e));
					yield break;
				}
				data.state = Data.State.Exists;
			}

			// A download-only job or an already loaded entry skips opening the bundle.
			if (load && !data.IsLoaded)
			{
				AssetBundle bundle = AssetBundle.LoadFromFile(local);
				if (bundle == null)
				{
					Finish(result, false);
					if (error != null) error(local, data, new Exception(Exception.Code.Load, "not an asset bundle : " + local));
					yield break;
				}
				data.bundle = bundle;
				data.state = Data.State.Loaded;
			}

			Finish(result, true);
		}

		private static void Finish(Result result, bool success)
		{
			result.done = true;
			result.success = success;
		}

		private static string Md5(byte[] bytes)
		{
			using (MD5 md5 = MD5.Create())
			{
				// Lowercase hex without dashes, 32 characters, compared with the catalog hash
				// ignoring case.
				return BitConverter.ToString(md5.ComputeHash(bytes)).Replace("-", string.Empty).ToLowerInvariant();
			}
		}

		private void OnDestroy()
		{
			// 処理中・待ちの要求も一緒に捨てる
			if (instance == this)
			{
				instance = null;
				current = null;
				queue.Clear();
				finishPending = false;
				batchTotal = 0;
				batchDone = 0;
			}
		}

		#endregion
	}
}
