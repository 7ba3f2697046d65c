/*
 * Loads each kind of master data in list order, one entry at a time, through a recursive chain
 * that only moves on once the current entry is stored in Context. An entry comes from its .d file
 * under Application.temporaryCachePath when PlayerPrefs holds the same version and the file's MD5
 * matches it. Otherwise it is requested from the server, written to the cache and then used. Both
 * paths pass the gzip bytes to DecompressJsonBinary and store the text with Context.SetBaseData. A
 * comma-separated type list in PlayerPrefs records the types seen, so RemoveBaseDataCaches can
 * delete every cached file and version key.
 */
using TALVORA.Common;
using TALVORA.uGUI;
using System;
using System.IO;
using System.Text;
using UnityEngine;
using Ionic.Zlib;
using Peltevex.Common;
using Peltevex.Http;
using System.Security.Cryptography;


///
/// マスターデータ Connect
///
namespace Peltevex.Game.BaseData
{
	public class Connect {
		// START: 順次取得
		public static void GetBaseDataStart(SCBDVersion[] bdvList, int index, Action finished){
			// 最後に到達したら、終了
			if(bdvList == null || index >= bdvList.Length){
				// A null list counts as finished. The finished callback runs once at the end of
				// the chain, possibly inside the network callback of the last fetched entry.
				if(finished != null){
					finished();
				}
				return;
			}

			SCBDVersion bdv = bdvList[index];

			// 保存されているバージョンと同じならキャッシュ読込、なければ取得
			string oldVersion = string.Empty;
			string savePath   = Application.temporaryCachePath + "/" + bdv.type;
			string dataPath   = savePath + ".d";

			if(PlayerPrefs.HasKey("basedata_version_" + bdv.type)){
				oldVersion = PlayerPrefs.GetString("basedata_version_" + bdv.type, string.Empty);
			}

			// Any one of three things sends the entry to the server: no stored version, a
			// different version, or a missing file. The file can be missing when SaveBaseDataStart
			// stored the version but failed to write the file.
			if(string.IsNullOrEmpty(oldVersion) || oldVersion != bdv.version || !File.Exists(dataPath)){
				// 取得
				RequestGetBaseData(bdv.type, delegate(GetBaseDataResponse _res){
					if(_res != null){
						// 成功したらbase64デコードしてキャッシュに保存
						byte[] data = System.Convert.FromBase64String(_res.data);
						// The compressed bytes are cached before decompressing, so the MD5 check
						// on the cache path hashes the same bytes the server sent.
						SaveBaseDataStart(bdv, data);

						// 保存したらコンテキスト内に一旦保存して次へ
						Context.SetBaseData(bdv, DecompressJsonBinary(data));
						GetBaseDataStart(bdvList, index + 1, finished);
					}
					else{
						// 失敗したら終了
						Static.ReturnInit();
					}
				});
			}
			else{
				try{
					byte[] dataB = null;

					// キャッシュから取得
					using(FileStream fsr = new FileStream(dataPath, FileMode.Open, FileAccess.Read)) {
						dataB = new byte[fsr.Length];
						fsr.Read(dataB, 0, dataB.Length);
						fsr.Close();
					}
					// The version string is the lowercase hex MD5 of the cached compressed bytes.
					// BitConverter gives "AB-CD-…", which becomes "abcd…".
					byte[] hash = MD5.Create().ComputeHash(dataB);
					string hashStr = BitConverter.ToString(hash).ToLower().Replace("-",string.Empty);
					if (hashStr != bdv.version) {
						// Removing the key and the file sends the retry at the same index down the
						// fetch path, so a bad cache costs one download rather than a loop.
						PlayerPrefs.DeleteKey("basedata_version_" + bdv.type);
						File.Delete(dataPath);
						GetBaseDataStart(bdvList, index, finished);
					}
					else {
						// Context内に一旦保存して次へ
						Context.SetBaseData(bdv, DecompressJsonBinary(dataB));
						GetBaseDataStart(bdvList, index + 1, finished);
					}
				}
				catch(System.Exception){
					if(File.Exists(dataPath)){
						File.Delete(dataPath);
					}
					// The file is gone now, so the retry at the same index downloads the entry.
					GetBaseDataStart(bdvList, index, finished);
				}
			}
		}

		/// <summary>
		/// マスターデータのバージョンとタイプのリストを保存する
		/// なんかデータがあればそれを消す際などにタイプのリストでキャッシュを掴んでいる
		/// </summary>
		/// <param name="bdvs">バージョン一覧</param>
		public static void SaveBaseDataVersionType(SCBDVersion[] bdvs){
			// Merges the types in bdvs into the stored list: stored "a,b" with types b and c
			// becomes "a,b,c". Each type is checked only against the list as read at the start, so
			// a new type that appears twice in bdvs is appended twice.
			string typeList = string.Empty;
			string[] typeListArray = null;

			// 保存済みのデータがあるかどうか
			if(PlayerPrefs.HasKey("basedata_type_list")){
				typeList = PlayerPrefs.GetString("basedata_type_list", string.Empty);
				typeListArray = typeList.Split(',');
			}

			foreach(SCBDVersion version in bdvs){
				// ローカルに保存しているタイプ一覧から検索して存在するかどうか
				bool exist = false;
				if(typeListArray != null){
					exist = Array.Exists(typeListArray, delegate(string t) {
						return t == version.type;
					});
				}

				if(exist == false){
					// タイプが存在してないならリストに追加して保存
					if(!string.IsNullOrEmpty(typeList)){
						typeList += ',';
					}

					typeList += version.type;
				}
			}

			// 追加したらローカルに保存
			PlayerPrefs.SetString("basedata_type_list", typeList);
		}

		// タイプを渡してマスターデータを取得する
		public static void RequestGetBaseData(string type, Action<GetBaseDataResponse> callback){
			// The response is cast with as, so an error or a different response type gives the
			// callback null. The response code and error message are not passed on.
			Game.Connect.Request(GetBaseDataRequest.Create(type), delegate(TALVORA.Http.Response _res, int _res_code, string _error_msg){
				GetBaseDataResponse response = _res as GetBaseDataResponse;

				if(callback != null){
					callback(response);
				}
			}, true, false, false);
		}

		// START: キャッシュ保存
		private static void SaveBaseDataStart(SCBDVersion bdv ,byte[] data){
			string savePath = Application.temporaryCachePath + "/" + bdv.type;
			string dataPath = savePath + ".d";

			// バージョンを保存
			PlayerPrefs.SetString("basedata_version_" + bdv.type, bdv.version);

			try{
				using (FileStream file = File.Create(dataPath)) {
					file.Write(data, 0, data.Length);
					file.Close ();
				}
			}catch(System.Exception){
			}
		}

		// END: キャッシュ保存

		// 小型化した圧縮マスターデータバイナリを文字列に変換
		private static string DecompressJsonBinary(byte[] compressJsonBinary){
			// Inflates in 128 KB chunks into memory, then decodes the whole output as UTF-8. Any
			// failure, such as input that is not gzip, returns an empty string instead of
			// throwing.
			MemoryStream cms = new MemoryStream();
			byte[] cs = new byte[1024*128];

			try{
				MemoryStream ms = new MemoryStream(compressJsonBinary);
				// leaveOpen is true, so ms stays open after the gzip stream is disposed and is
				// closed separately below.
				using(GZipStream cds = new GZipStream(ms, Ionic.Zlib.CompressionMode.Decompress, true)) {
					while(true){
						int readsize = cds.Read(cs, 0 , cs.Length);
						if(readsize == 0){
							break;
						}

						cms.Write(cs, 0, readsize);
					}
					cds.Close();
				}
				ms.Close();
				cs = null;

				// 文字列取得
				cms.Seek(0, SeekOrigin.Begin);
				byte[] cmsB = new byte[cms.Length];
				cms.Read(cmsB, 0, cmsB.Length);
				cms.Close();

				return System.Text.Encoding.UTF8.GetString(cmsB);
			}catch(System.Exception){
				return string.Empty;
			}
		}

		/// <summary>
		/// Walks the stored type list, removing each type's version key and .d file, then deletes
		/// the list itself. With no list stored it does nothing.
		/// </summary>
		private static void RemoveBaseDataCaches(){
			if(PlayerPrefs.HasKey("basedata_type_list")){
				string typeList = PlayerPrefs.GetString("basedata_type_list", string.Empty);
				string[] typeListArray = typeList.Split(',');

				foreach(string type in typeListArray){
					string savePath = Application.temporaryCachePath + "/" + type;
					string dataPath = savePath + ".d";

					// バージョンを削除
					if(PlayerPrefs.HasKey("basedata_version_" + type)){
						PlayerPrefs.DeleteKey("basedata_version_" + type);
					}

					// ファイルを削除
					if(File.Exists(dataPath)){
						File.Delete(dataPath);
					}
				}

				PlayerPrefs.DeleteKey("basedata_type_list");
			}
		}
	}
}
