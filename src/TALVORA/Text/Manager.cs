/*
 * Keeps a static key-to-string table filled from flat JSON objects and returns entries with
 * substitutions applied. AddJson walks the token stream of Reader and stores each key whose value
 * is not an object or array. GetText looks up a key, replaces {name} placeholders with the
 * systemData values through Process, then fills {0}, {1}, ... from its arguments. All state lasts
 * until Terminate.
 */
using System.Collections.Generic;
using TALVORA.Common.Json;

namespace TALVORA.Text
{
	/// <summary>
	/// スクリプトで使うテキストの管理
	///   テキストは { "キー" : "文字列", ... } の JSON で登録する。
	///   文字列の中の {名前} は SetSystemData で設定した値に置き換わり、
	///   GetText に引数があれば {0} {1} ... を string.Format で埋める。
	/// </summary>
	public static class Manager
	{
		private static Dictionary<string, string> texts = new Dictionary<string, string>();
		private static Dictionary<string, string> systemData = new Dictionary<string, string>();
		private static string[] customTags = new string[0];

		/// <summary>
		/// 初期化( カスタムタグは "|" 区切り )
		/// </summary>
		public static void Initialize(string customTag)
		{
			customTags = string.IsNullOrEmpty(customTag) ? new string[0] : customTag.Split('|');
		}

		/// <summary>
		/// 終了
		/// </summary>
		public static void Terminate()
		{
			texts.Clear();
			systemData.Clear();
			customTags = new string[0];
		}

		/// <summary>
		/// テキストを設定( 今までのものは破棄 )
		/// </summary>
		public static void SetJson(string json)
		{
			texts.Clear();
			AddJson(json);
		}

		/// <summary>
		/// テキストを追加( 同じキーは上書き )
		/// </summary>
		public static void AddJson(string json)
		{
			if (string.IsNullOrEmpty(json))
			{
				return;
			}

			Reader reader = new Reader(json);
			while (true)
			{
				Token t = reader.GetToken();
				// The opening brace is skipped; the loop ends at the first token that is neither
				// ObjectBegin nor Key, such as the closing brace.
				if (t.type == Token.Type.ObjectBegin)
				{
					continue;
				}
				if (t.type != Token.Type.Key)
				{
					break;
				}

				string key = t.GetString();
				Token v = reader.GetToken();
				// Nested values are skipped by counting depth. In {"a":[1,{"b":2}],"c":"x"} the
				// array gives depth 1 and the inner object 2, the two ends bring it back to 0, and
				// then "c" is read. None stops the scan on cut-off input.
				if (v.type == Token.Type.ObjectBegin || v.type == Token.Type.ArrayBegin)
				{
					// 文字列以外は使わない
					int depth = 1;
					while (depth > 0)
					{
						Token s = reader.GetToken();
						if (s.type == Token.Type.ObjectBegin || s.type == Token.Type.ArrayBegin) depth++;
						else if (s.type == Token.Type.ObjectEnd || s.type == Token.Type.ArrayEnd) depth--;
						else if (s.type == Token.Type.None) break;
					}
					continue;
				}
				// Any scalar is stored as a string; a later duplicate key overwrites the earlier
				// one.
				texts[key] = v.GetString();
			}
		}

		/// <summary>
		/// システムデータ( テキスト中の {key} に入る値 )の設定
		/// </summary>
		public static void SetSystemData(string key, string value)
		{
			systemData[key] = value;
		}

		/// <summary>
		/// 文字列中の {key} をシステムデータに置き換える
		/// </summary>
		public static string Process(string text)
		{
			// Text without a '{' cannot hold a placeholder, so the replacement loop is skipped.
			if (string.IsNullOrEmpty(text) || text.IndexOf('{') < 0)
			{
				return text;
			}
			foreach (var pair in systemData)
			{
				text = text.Replace("{" + pair.Key + "}", pair.Value);
			}
			return text;
		}

		/// <summary>
		/// テキストの取得( 無いキーはキーそのものを返す )
		/// </summary>
		public static string GetText(string key, params object[] args)
		{
			string text;
			// A missing key or a null value falls back to the key itself; a null key yields null.
			if (key == null || !texts.TryGetValue(key, out text) || text == null)
			{
				text = key;
			}
			text = Process(text);
			if (args != null && args.Length > 0 && text != null)
			{
				try
				{
					// On a FormatException, such as a stray brace or too few arguments, the text
					// is returned with only the system data applied.
					text = string.Format(text, args);
				}
				catch (System.FormatException)
				{
				}
			}
			return text;
		}
	}
}
