/*
 * Loads a given set of catalog entries one at a time on a coroutine, apart from Manager's queue.
 * Request cancels any earlier run, keeps the non-null entries and starts Run. Run waits a frame,
 * then for each entry checks its state and fetches it through Manager.Fetch with retries. It
 * reports each entry to onLoaded, onFailedWrite or onError, and at the end calls onFinished. Exit
 * and the inCallback flag decide whether a cancel stops the coroutine at once or lets it wind down
 * to onFinished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TALVORA.Ab
{
	/// <summary>
	/// 個別のローダー( Manager の待ち行列とは別に、渡された分だけを順に処理する )
	///   Request の後、毎フレーム一件ずつ処理し、全部終わったら onFinished を呼ぶ。
	///   Exit は残りを取り消す。コールバックの中で呼んだ時は onFinished まで進み、
	///   外から呼んだ時はそこで止まる( コールバックは呼ばない )。
	/// </summary>
	public class Loader : MonoBehaviour
	{
		public Action onFinished = null;
		public Action<string, Data, System.Exception> onError = null;
		public Action<string, Data, System.Exception> onFailedWrite = null;

		/// <summary>
		/// Seconds allowed for each fetch attempt, passed on to Manager.Fetch.
		/// </summary>
		private float timeout = 0f;
		/// <summary>
		/// Extra attempts after the first one; retry 2 allows up to 3 fetches of one entry.
		/// </summary>
		private int retry = 0;
		private List<Data> list = new List<Data>();
		private Action<Data> onLoaded = null;
		private bool download = true;
		private bool load = true;
		private bool running = false;
		/// <summary>
		/// True while a callback runs, so Exit called from inside it lets the coroutine finish
		/// instead of stopping it mid-step.
		/// </summary>
		private bool inCallback = false;

		/// <summary>
		/// 要求された件数
		/// </summary>
		public int DataNum
		{
			get { return list.Count; }
		}

		/// <summary>
		/// 生成
		/// </summary>
		/// <param name="parent">親</param>
		/// <param name="timeout">一件のタイムアウト( 秒 )</param>
		/// <param name="retry">通信エラーの再試行回数</param>
		public static Loader Create(Transform parent, float timeout, int retry = 0)
		{
			GameObject go = new GameObject("TALVORA.Ab.Loader");
			go.transform.SetParent(parent, false);
			Loader loader = go.AddComponent<Loader>();
			loader.timeout = timeout;
			loader.retry = retry;
			return loader;
		}

		public void Request(Data data, Action<Data> onLoaded = null, bool download = true, bool load = true)
		{
			Request(new Data[] { data }, onLoaded, download, load);
		}

		/// <summary>
		/// 要求( 前の要求は取り消す )
		/// </summary>
		/// <param name="download">保存されていなければダウンロードする</param>
		/// <param name="load">アセットバンドルとして開く</param>
		public void Request(IEnumerable<Data> datas, Action<Data> onLoaded = null, bool download = true, bool load = true)
		{
			// Cancels any run still going before the list and settings are replaced.
			Exit();
			list.Clear();
			if (datas != null)
			{
				foreach (var d in datas)
				{
					if (d != null)
					{
						list.Add(d);
					}
				}
			}
			this.onLoaded = onLoaded;
			this.download = download;
			this.load = load;
			if (list.Count > 0)
			{
				running = true;
				// Run gets a copy, so removing processed entries from pending leaves list, and so
				// DataNum, at the full requested count.
				StartCoroutine(Run(new List<Data>(list)));
			}
		}

		/// <summary>
		/// 残りを取り消す
		/// </summary>
		public void Exit()
		{
			if (!running)
			{
				return;
			}
			// Clearing pending ends Run's loop after the current entry; inside a callback this is
			// all Exit does, so Run still resets running and calls onFinished.
			pending = null;
			if (!inCallback)
			{
				StopAllCoroutines();
				running = false;
			}
		}

		private List<Data> pending = null;

		private IEnumerator Run(List<Data> datas)
		{
			// 一フレーム待つ( Request の後にコールバックを設定できるように )
			yield return null;

			pending = datas;
			while (pending != null && pending.Count > 0)
			{
				Data data = pending[0];
				pending.RemoveAt(0);

				if (data.IsUnknown)
				{
					Manager.CheckState(data);
				}
				// When download is false, an entry that is not on the device is reported as a
				// Connect error without any fetch.
				if (!download && data.IsNeedDownload)
				{
					Call(onError, data.FullPath, data, new Exception(Exception.Code.Connect, "not downloaded : " + data.name));
					continue;
				}

				Manager.Result result = null;
				System.Exception lastError = null;
				string lastPath = null;
				bool writeFailed = false;
				// Each attempt gets a fresh Result. The loop stops on success, on a write failure,
				// or on an Ab.Exception whose code is not Connect, so hash or parse errors are not
				// retried while other errors are.
				for (int i = 0; i <= retry; i++)
				{
					result = new Manager.Result();
					yield return Manager.Fetch(data, load, timeout, result,
						(p, d, e) => { lastPath = p; lastError = e; },
						(p, d, e) => { lastPath = p; lastError = e; writeFailed = true; });
					if (result.success || writeFailed)
					{
						break;
					}
					// ハッシュ不一致は再試行しない
					Exception ex = lastError as Exception;
					if (ex != null && ex.code != Exception.Code.Connect)
					{
						break;
					}
				}

				if (result.success)
				{
					if (onLoaded != null)
					{
						inCallback = true;
						onLoaded(data);
						inCallback = false;
					}
				}
				else if (writeFailed)
				{
					Call(onFailedWrite, lastPath, data, lastError);
				}
				else
				{
					Call(onError, lastPath, data, lastError);
				}
			}

			running = false;
			pending = null;
			if (onFinished != null)
			{
				onFinished();
			}
		}

		private void Call(Action<string, Data, System.Exception> action, string path, Data data, System.Exception e)
		{
			if (action == null)
			{
				return;
			}
			inCallback = true;
			action(path, data, e);
			inCallback = false;
		}
	}
}
