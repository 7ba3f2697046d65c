/*
 * Runs one HTTP call per instance as a state machine that the caller advances by calling Execute
 * again and again, with timers driven by unscaled frame time. A subclass puts its fields on the
 * Connection in SetupField and turns the UTF-8 body into a Response in Parse, setting ResCode and
 * ErrMsg. ResCode 0 leads to onSuccess, any other value to onError, and both then reach
 * onFinished. No network, a Connection error or a timeout raises its callback and leaves the
 * request in Pause until Retry, Exit or Abort is called.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;

namespace TALVORA.Http {
	public abstract class Request {
		protected abstract void SetupField(Connection connect);
		protected abstract Response Parse(string text);

		/// <summary>
		/// Phases chain with goto case inside a single Execute call, so one call can pass through
		/// several of them; a call ends with the phase at Wait, ReqWait, ReqFinished, Pause or
		/// Exit.
		/// </summary>
		private enum Phase {
			Begin,
			Check,
			Wait,
			ReqStart,
			ReqWait,
			ReqFinished,
			ResSuccess,
			ResError,
			InternetUnavailable,
			ClientError,
			Timeout,
			Pause,
			Exit
		}
		private Phase phase;
		private bool isAccessing = false;

		protected const float DEFAULT_TIMEOUT_TIMER = 15f;
		/// <summary>
		/// Static, so one value delays every request: above zero, each attempt stays in Wait for
		/// this many seconds before sending.
		/// </summary>
		public static float waitTime;
		private float waitTimer = 0f;
		/// <summary>
		/// Grows on every Execute call and is zeroed when the request is sent, so in ReqWait it
		/// counts seconds since sending; with TimeoutTime 15, the first call made 15 s or more
		/// after ReqStart times out.
		/// </summary>
		private float accessTimer = 0f;
		private Connection connection = null;

		public Action<Response> onSuccess = null;
		public Action<int, string> onError = null;
		public Action<Request> onFinished = null;
		public Action<Request> onUnavailable = null;
		public Action<Request> onClientError = null;
		public Action<Request> onTimeout = null;
		public Action<Request> onAbort = null;

		public bool IsAccessing { get { return this.isAccessing; } }
		/// <summary>
		/// Sent as the _tm_ field; it is kept across Retry and replaced only by Clear.
		/// </summary>
		string tm;
		Response jsonResult = null;
		public Response JsonResult { get { return this.jsonResult; } }
		public string Url { get; protected set; }
		/// <summary>
		/// Reset to 0 in Begin and raised on each pass through Check, so it reads 1 after the first
		/// send and 2 after one Retry.
		/// </summary>
		int counter;
		public int Counter { get { return this.counter; } }
		public Request() {
			tm = GenerateTM();
		}
		protected string Server { get; set; }
		protected string EncryptKey { get; set; }
		protected string UserAgent { get; set; }
		protected float TimeoutTime { get; set; }
		protected bool IsPostMethod { get; set; }
		protected int ResCode { get; set; }
		protected string ErrMsg { get; set; }
		bool keepAlive;

		public void Execute() {
			accessTimer += Time.unscaledDeltaTime;
			switch (this.phase) {
			case Phase.Begin:
				counter = 0;
				keepAlive = true;
				goto case Phase.Check;

			case Phase.Check:
				this.phase = Phase.Check;

				counter++;
				if (Application.internetReachability == NetworkReachability.NotReachable) {
					goto case Phase.InternetUnavailable;
				}

				this.isAccessing = true;
				if (waitTime > 0f) {
					this.waitTimer = 0f;
					this.phase = Phase.Wait;
					break;
				}

				goto case Phase.ReqStart;

			case Phase.Wait:
				this.phase = Phase.Wait;
				this.waitTimer += Time.unscaledDeltaTime;
				if (this.waitTimer < waitTime) {
					break;
				}

				goto case Phase.ReqStart;

			case Phase.ReqStart:
				this.phase = Phase.ReqStart;
				// A new Connection is built for each attempt, and SetupField reads the subclass
				// fields only now, so values assigned after Create still go out.
				this.connection = new Connection();
				this.SetupField(this.connection);
				this.connection.AddField("_tm_", this.tm);
				this.connection.UserAgent = this.UserAgent;
				this.connection.EncryptKey = this.EncryptKey;
				this.connection.IsPostMethod = this.IsPostMethod;
				this.connection.Request(Path.Combine(this.Server, this.Url), null, keepAlive);

				this.accessTimer = 0.0f;

				this.phase = Phase.ReqWait;
				break;

			case Phase.ReqWait:
				this.phase = Phase.ReqWait;
				// The timeout is tested before reachability and completion, so a reply that
				// finishes on the same call as the deadline still counts as a timeout.
				if (this.accessTimer >= this.TimeoutTime) {
					goto case Phase.Timeout;
				}

				if (Application.internetReachability == NetworkReachability.NotReachable) {
					goto case Phase.InternetUnavailable;
				}

				// Completion only moves to ReqFinished; the body is handled on the next Execute
				// call.
				if (!this.connection.IsBusy) {
					this.phase = Phase.ReqFinished;
				}
				break;

			case Phase.ReqFinished:
				this.phase = Phase.ReqFinished;
				if (this.connection.IsError) {
					goto case Phase.ClientError;
				}

				// The connection is disposed before Parse, so Parse works from the decoded text
				// alone.
				string text = Encoding.UTF8.GetString(this.connection.Bytes);
				this.connection.Dispose();
				this.connection = null;
				this.jsonResult = this.Parse(text);
				if (this.ResCode == 0) {
					goto case Phase.ResSuccess;
				} else {
					goto case Phase.ResError;
				}
			case Phase.ResSuccess:
				this.phase = Phase.ResSuccess;
				if (this.onSuccess != null) {
					this.onSuccess.Invoke(this.jsonResult);
				}
				goto case Phase.Exit;

			case Phase.ResError:
				this.phase = Phase.ResError;
				if (this.onError != null) {
					this.onError.Invoke(this.ResCode, this.ErrMsg);
				}
				goto case Phase.Exit;

			case Phase.InternetUnavailable:
				this.phase = Phase.InternetUnavailable;
				if (this.connection != null) {
					this.connection.Dispose();
					this.connection = null;
				}
				if (this.onUnavailable != null) {
					this.onUnavailable.Invoke(this);
				}
				goto case Phase.Pause;

			case Phase.ClientError:
				this.phase = Phase.ClientError;
				if (this.connection != null) {
					this.connection.Dispose();
					this.connection = null;
				}
				if (this.onClientError != null) {
					this.onClientError.Invoke(this);
				}
				goto case Phase.Pause;

			case Phase.Timeout:
				this.phase = Phase.Timeout;
				if (this.connection != null) {
					this.connection.Dispose();
					this.connection = null;
				}
				if (this.onTimeout != null) {
					this.onTimeout.Invoke(this);
				}
				goto case Phase.Pause;

			// Pause does nothing by itself; Retry, Exit or Abort must change the phase before the
			// request moves on.
			case Phase.Pause:
				this.phase = Phase.Pause;
				break;

			case Phase.Exit:
				this.phase = Phase.Exit;
				this.isAccessing = false;
				if (this.onFinished != null) {
					this.onFinished.Invoke(this);
				}
				break;
			}
		}

		/// <summary>
		/// The next Execute counts a new attempt, checks reachability, waits again and sends with
		/// keepAlive false and the same _tm_ value.
		/// </summary>
		public void Retry() {
			this.phase = Phase.Check;
			keepAlive = false;
		}

		/// <summary>
		/// Only sets the phase; the next Execute clears isAccessing and raises onFinished.
		/// </summary>
		public void Exit() {
			this.phase = Phase.Exit;
		}

		/// <summary>
		/// Raises onAbort at once; because the phase becomes Exit, a later Execute call still
		/// raises onFinished.
		/// </summary>
		public void Abort() {
			this.isAccessing = false;
			if (this.connection != null) {
				this.connection.Dispose();
				this.connection = null;
			}
			this.phase = Phase.Exit;
			if (this.onAbort != null) {
				this.onAbort.Invoke(this);
			}
		}

		/// <summary>
		/// Removes every callback as well as the state, so callers must attach their callbacks
		/// again before they reuse the instance.
		/// </summary>
		public void Clear() {
			this.accessTimer = 0.0f;
			this.phase = Phase.Begin;
			this.isAccessing = false;
			waitTimer = 0f;
			tm = GenerateTM();
			jsonResult = null;
			keepAlive = true;
			if (this.connection != null) {
				this.connection.Dispose();
				this.connection = null;
			}
			onSuccess = null;
			onError = null;
			onFinished = null;
			onUnavailable = null;
			onClientError = null;
			onTimeout = null;
			onAbort = null;
		}

		static long _tmSeed = 0;
		/// <summary>
		/// Returns the next value of a static counter as decimal text, so the first call returns
		/// "1" and the second "2".
		/// </summary>
		public static string GenerateTM() {
			return (++_tmSeed).ToString();
		}
		protected static void Log(string log) {
		}
	}
}
