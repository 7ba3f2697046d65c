using UnityEngine;

namespace TALVORA.Ab
{
	/// <summary>
	/// カタログの一件( ダウンロードするファイル一つ )
	/// </summary>
	public class Data
	{
		public enum State
		{
			/// <summary>まだ調べていない</summary>
			Unknown,
			/// <summary>端末に無い( ダウンロードが必要 )</summary>
			NotExists,
			/// <summary>端末にある</summary>
			Exists,
			/// <summary>アセットバンドルとして読み込み済み</summary>
			Loaded,
		}

		/// <summary>アセット名( "home.unity" など )</summary>
		public string name;
		/// <summary>ファイル名( 言語フォルダの下 )</summary>
		public string file;
		/// <summary>サイズ( byte )</summary>
		public int size;
		/// <summary>ファイルのMD5( 16進 空ならしらべない )</summary>
		public string hash;
		/// <summary>タグ</summary>
		public string[] tags = new string[0];

		public State state = State.Unknown;
		internal AssetBundle bundle = null;
		/// <summary>Manager.Load の要求数( Unload で減らし、0 になったら解放する )</summary>
		internal int loadCount = 0;
		internal string folder = string.Empty;

		/// <summary>
		/// 保存先( Manager.AssetPath からの相対パス )
		/// </summary>
		public string FullPath { get { return folder + file; } }

		public bool IsUnknown { get { return state == State.Unknown; } }
		public bool IsNeedDownload { get { return state == State.NotExists; } }
		public bool IsExists { get { return state == State.Exists || state == State.Loaded; } }
		public bool IsLoaded { get { return state == State.Loaded; } }
	}
}
