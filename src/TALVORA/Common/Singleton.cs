/*
 * Generic MonoBehaviour base that keeps one live component per type T in a static field. The first
 * instance to awake claims the field and runs OnSingletonAwake, and later ones destroy their own
 * GameObject. A root-level instance survives scene loads, and the field is cleared and
 * OnSingletonDestroy called only when the registered instance is destroyed.
 */
using UnityEngine;

namespace TALVORA.Common
{
	/// <summary>
	/// シングルトンのスクリプト
	/// </summary>
	public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		/// <summary>
		/// インスタンス
		/// </summary>
		private static T instance;
		
		/// <summary>
		/// デフォルトのインスタンス
		/// </summary>
		public static T Instance
		{
			get
			{
				return Singleton<T>.instance;
			}
		}
		
		/// <summary>
		/// Awake内で親が破棄されることを担保して下さい
		/// </summary>
		protected virtual void OnSingletonAwake (){}
		
		/// <summary>
		/// 終了時の処理
		/// </summary>
		protected virtual void OnSingletonDestroy(){}
		
		/// <summary>
		/// 起動時のルーチン
		/// </summary>
		private void Awake()
		{
			if (Singleton<T>.instance != null)
			{
				Destroy(gameObject);
				return;
			}
			
			Singleton<T>.instance = this as T;
			if (Singleton<T>.instance == null)
			{
				Destroy(gameObject);
				return;
			}

			OnSingletonAwake();

			if (transform.parent == null)
			{
				DontDestroyOnLoad(gameObject);
			}
		}
		
		/// <summary>
		/// 終了時の処理
		/// </summary>
		private void OnDestroy()
		{
			if (Singleton<T>.instance == this)
			{
				Singleton<T>.instance = null;
				this.OnSingletonDestroy();
			}
		}
	}
}
