using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

namespace TALVORA.Http {
	/// <summary>
	/// One HTTP exchange of a Request.
	///   The fields go out form-encoded (name=value&amp;...; a name may repeat), in the query for GET
	///   and as an application/x-www-form-urlencoded body for POST, with the User-Agent header and,
	///   once Login has handed one out, the cookie JSESSIONID=SessionID.
	///   With an EncryptKey the form text is sealed and sent as the single field "e", and the reply
	///   body comes back sealed with the same key. Sealing: AES-128-CBC, PKCS7 padding, key = MD5 of
	///   the UTF-8 key string, a random 16-byte IV put before the cipher text, all in Base64.
	/// </summary>
	public class Connection : IDisposable {
		const string ENCRYPTED_FIELD = "e";

		List<KeyValuePair<string, string>> fields_ = new List<KeyValuePair<string, string>>();
		UnityWebRequest request_ = null;
		byte[] bytes_ = null;
		bool error_ = false;

		public string UserAgent { get; set; }
		public string EncryptKey { get; set; }
		public bool IsPostMethod { get; set; }

		/// <summary>
		/// True from Request until the reply (or a failure) has arrived.
		/// </summary>
		public bool IsBusy {
			get {
				if (request_ == null || bytes_ != null || error_) return false;
				if (!request_.isDone) return true;
				Receive();
				return false;
			}
		}

		public bool IsError {
			get {
				if (IsBusy) return false;
				return error_;
			}
		}

		/// <summary>
		/// The reply body (opened when sealed); empty when there is none.
		/// </summary>
		public byte[] Bytes {
			get {
				if (IsBusy || bytes_ == null) return new byte[0];
				return bytes_;
			}
		}

		public void AddField(string name, string value) {
			fields_.Add(new KeyValuePair<string, string>(name, value));
		}

		public void Request(string url, Dictionary<string, string> headers, bool keepAlive) {
			string form = MakeForm(fields_);
			if (!string.IsNullOrEmpty(EncryptKey)) {
				form = ENCRYPTED_FIELD + "=" + Uri.EscapeDataString(Seal(form, EncryptKey));
			}

			if (IsPostMethod) {
				request_ = new UnityWebRequest(url, "POST");
				request_.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(form));
				request_.SetRequestHeader("Content-Type", "application/x-www-form-urlencoded");
			} else {
				request_ = new UnityWebRequest(form.Length > 0 ? url + "?" + form : url, "GET");
			}
			request_.downloadHandler = new DownloadHandlerBuffer();

			if (!string.IsNullOrEmpty(UserAgent)) {
				request_.SetRequestHeader("User-Agent", UserAgent);
			}
			if (!string.IsNullOrEmpty(Manager.SessionID)) {
				request_.SetRequestHeader("Cookie", "JSESSIONID=" + Manager.SessionID);
			}
			if (headers != null) {
				foreach (var pair in headers) {
					request_.SetRequestHeader(pair.Key, pair.Value);
				}
			}
			request_.SendWebRequest();
		}

		public void Dispose() {
			if (request_ != null) {
				if (!request_.isDone) {
					request_.Abort();
				}
				request_.Dispose();
				request_ = null;
			}
		}

		void Receive() {
			if (request_.error != null || request_.responseCode != 200) {
				error_ = true;
				return;
			}
			byte[] data = request_.downloadHandler.data;
			if (data == null) {
				data = new byte[0];
			}
			if (string.IsNullOrEmpty(EncryptKey)) {
				bytes_ = data;
				return;
			}
			try {
				bytes_ = Encoding.UTF8.GetBytes(Open(Encoding.UTF8.GetString(data), EncryptKey));
			} catch (Exception e) {
				Debug.LogWarning("[TALVORA.Http] reply could not be opened: " + e.Message);
				error_ = true;
			}
		}

		static string MakeForm(List<KeyValuePair<string, string>> fields) {
			StringBuilder sb = new StringBuilder();
			foreach (var pair in fields) {
				if (sb.Length > 0) sb.Append('&');
				sb.Append(Uri.EscapeDataString(pair.Key != null ? pair.Key : string.Empty));
				sb.Append('=');
				sb.Append(Uri.EscapeDataString(pair.Value != null ? pair.Value : string.Empty));
			}
			return sb.ToString();
		}

		static Aes MakeAes(string key) {
			Aes aes = Aes.Create();
			using (MD5 md5 = MD5.Create()) {
				aes.Key = md5.ComputeHash(Encoding.UTF8.GetBytes(key));
			}
			aes.Mode = CipherMode.CBC;
			aes.Padding = PaddingMode.PKCS7;
			return aes;
		}

		static string Seal(string text, string key) {
			using (Aes aes = MakeAes(key)) {
				aes.GenerateIV();
				byte[] plain = Encoding.UTF8.GetBytes(text);
				byte[] cipher;
				using (ICryptoTransform enc = aes.CreateEncryptor()) {
					cipher = enc.TransformFinalBlock(plain, 0, plain.Length);
				}
				byte[] all = new byte[aes.IV.Length + cipher.Length];
				Buffer.BlockCopy(aes.IV, 0, all, 0, aes.IV.Length);
				Buffer.BlockCopy(cipher, 0, all, aes.IV.Length, cipher.Length);
				return Convert.ToBase64String(all);
			}
		}

		static string Open(string sealedText, string key) {
			byte[] all = Convert.FromBase64String(sealedText.Trim());
			using (Aes aes = MakeAes(key)) {
				byte[] iv = new byte[16];
				Buffer.BlockCopy(all, 0, iv, 0, 16);
				aes.IV = iv;
				using (ICryptoTransform dec = aes.CreateDecryptor()) {
					return Encoding.UTF8.GetString(dec.TransformFinalBlock(all, 16, all.Length - 16));
				}
			}
		}
	}
}
