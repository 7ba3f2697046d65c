/*
 * Resolves drama asset names and passes them to the TALVORA.Ab Manager. Textures and effect
 * prefabs are fetched with LoadAsset and cast to Texture2D or GameObject. request and unload start
 * or release loads by path. The typed wrappers only choose a path-constant prefix and forward to
 * loadImage or loadGameObject, which return null when isEditor is true. Character images get a
 * two-digit face suffix built from faceId before the lookup.
 */
using TALVORA.Ab;
using System.IO;
using Peltevex.Game.Chara;
using Peltevex.Utility;

namespace Peltevex.Game.Drama
{
	public static class DramaResource
	{
		/// <summary>アセットパス.</summary>
		private const string AssetRoot = "Assets/DownloadAssets/AssetBundle/";

		/// <summary>背景のパス.</summary>
		public const string PathBGImage  = "Images/Drama/BG/";

		/// <summary>画像のパス.</summary>
		public const string PathImage    = "Images/Drama/Pict/";

		/// <summary>キャラクター.</summary>
		public const string PathCharacter = "Images/Drama/Chara/";

		/// <summary>エフェクト.</summary>
		public const string PathEffect2D = "Prefabs/Effects/Drama/";
		
		/// <summary>エフェクト.</summary>
		public const string PathEffect3D = "Prefabs/Effects/";
		
		/// <summary>画像取得</summary>
		public static UnityEngine.Texture2D loadCharacterImage(string imageId, string faceId, bool isEditor)
		{
			// The face suffix is inserted before any extension. imageId "hero.png" with faceId "3"
			// becomes "hero_03.png", and "hero" with "12" becomes "hero_12". A faceId that is not
			// an integer gives "_00".
			int faceNo = 0;
			if (!int.TryParse(faceId, out faceNo))
			{
				// TryParse already leaves 0 on failure; this line keeps the fallback explicit.
				faceNo = 0;
			}
			string suffix  = Path.GetExtension(imageId);
			string newPath = string.IsNullOrEmpty(suffix) ?
				SharedStringBuilder.get().Append(imageId).AppendFormat("_{0:D2}", faceNo).ToString() :
				SharedStringBuilder.get().Append(imageId, 0, imageId.Length - suffix.Length).AppendFormat("_{0:D2}", faceNo).Append(suffix).ToString();
			return loadImage(PathCharacter, newPath, isEditor);
		}
		
		/// <summary>背景取得</summary>
		public static UnityEngine.Texture2D loadBGImage(string path, bool isEditor)
		{
			return loadImage(PathBGImage, path, isEditor);
		}
		
		/// <summary>画像取得</summary>
		public static UnityEngine.Texture2D loadImage(string path, bool isEditor)
		{
			return loadImage(PathImage, path, isEditor);
		}
		
		/// <summary>画像取得</summary>
		public static UnityEngine.Texture2D loadImage(string prefix, string path, bool isEditor)
		{
			if (isEditor)
			{
				return null;
			}
			// The as cast gives null both when nothing is returned and when the loaded asset is
			// not a Texture2D.
			return Manager.LoadAsset(path) as UnityEngine.Texture2D;
		}
		
		/// <summary>エフェクト取得</summary>
		public static UnityEngine.GameObject loadEffect2D(string path, bool isEditor)
		{
			return loadGameObject(PathEffect2D, path, isEditor);
		}
		
		/// <summary>エフェクト取得</summary>
		public static UnityEngine.GameObject loadEffect3D(string path, bool isEditor)
		{
			return loadGameObject(PathEffect3D, path, isEditor);
		}
		
		/// <summary>エフェクト取得</summary>
		public static UnityEngine.GameObject loadGameObject(string prefix, string path, bool isEditor)
		{
			if (isEditor)
			{
				return null;
			}
			// Same rule as loadImage: an asset that is not a GameObject comes back as null.
			return Manager.LoadAsset(path) as UnityEngine.GameObject;
		}
		
		/// <summary>読み込み要求</summary>
		public static int request(string prefix, string path)
		{
			// Returns 1 when a data entry exists for path and Manager.Load was called on it,
			// otherwise 0. A null or empty path returns 0 without a lookup.
			if (string.IsNullOrEmpty(path))
			{
				return 0;
			}
			var data = Manager.GetData(path);
			if (data == null)
			{
				return 0;
			}
			Manager.Load(data);
			return 1;
		}
		
		/// <summary>キャラクター画像の読み込み要求</summary>
		public static int requestCharacterImage(string imageId)
		{
			// Gives the same 1/0 result as request, but the path comes from Chara.View.GetPath and
			// imageId gets no empty-string check.
			var path = Chara.View.GetPath(imageId);
			var data = Manager.GetData(path);
			if (data == null)
			{
				return 0;
			}
			Manager.Load(data);
			return 1;
		}
		
		/// <summary>解放</summary>
		public static void unload(string prefix, string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				return;
			}
			Manager.Unload(path);
		}
		
		/// <summary>キャラクター画像の解放</summary>
		public static void unloadCharacter(string imageId)
		{
			var path = Chara.View.GetPath(imageId);
			Manager.Unload(path);
		}
	}
}
