/*
 * Keeps instances of a prefab, held by their T component, in an array used as a stack: push stores
 * at size_ and re-parents to the pool's parent, and the pop methods take from the top. Create
 * loads the prefab from Resources and pre-fills inactive copies. popOrCreate and popOrInstantiate
 * instantiate a new copy when empty and return true then, false when the object came from the
 * pool.
 */
using UnityEngine;

namespace Peltevex.Utility
{

/// <summary>
/// ゲームオブジェクト用のプールクラス.
/// </summary>
public class ObjectPool<T> where T : Component
{
	public const int IncSize = 8;
	int size_;
	GameObject prefab_;
	T[] objects_;
	Transform parent_;

	/// <summary>
	/// プールを生成する.
	/// </summary>
	public ObjectPool(int capacity, GameObject prefab, Transform parent)
	{
		size_ = 0;
		// Capacity is raised to at least IncSize: a request of 3 gives 8 slots, 20 gives 20.
		capacity = Mathf.Max(IncSize, capacity);
		objects_ = new T[capacity];
		prefab_ = prefab;
		parent_ = parent;
	}

	/// <summary>
	/// プールのサイズ.
	/// </summary>
	public int Size
	{
		get
		{
			return size_;
		}
	}

	/// <summary>
	/// プールの元になるPrefab.
	/// </summary>
	public GameObject Prefab
	{
		get
		{
			return prefab_;
		}
	}

	/// <summary>
	/// 親ノード.
	/// </summary>
	public Transform Parent
	{
		get
		{
			return parent_;
		}
	}

	/// <summary>
	/// プールを生成する.
	/// </summary>
	public static ObjectPool<T> Create(int capacity, int createNum, string filePath, Transform parent)
	{
		var prefab = Resources.Load(filePath) as GameObject;
		if(prefab == null)
		{
			return null;
		}
		
		var pool = new ObjectPool<T>(capacity, prefab, parent);
		for(var i = 0; i < createNum; ++i)
		{
			// A copy lacking T gets it added; if AddComponent returns null the loop stops early,
			// leaving fewer than createNum pooled.
			var gobj = GameObject.Instantiate(prefab);
			var t = gobj.GetComponent<T>();
			if(null == t)
			{
				t = gobj.AddComponent<T>();
				if(null == t)
				{
					break;
				}
			}
			gobj.SetActive(false);
			pool.push(t);
		}

		return pool;
	}

	// 破棄するために使用. obj.Destroyする.
	public void destroy()
	{
		for(int i = 0; i < objects_.Length; ++i)
		{
			if(null != objects_[i])
			{
				Object.Destroy(objects_[i].gameObject);
				objects_[i] = null;
			}
		}
		size_ = 0;
		prefab_ = null;
	}

	// 破棄するために使用. obj.DestroyImmediateする.
	public void destroyImmediate()
	{
		for(int i = 0; i < objects_.Length; ++i)
		{
			if(null != objects_[i])
			{
				Object.DestroyImmediate(objects_[i].gameObject);
				objects_[i] = null;
			}
		}
		size_ = 0;
		prefab_ = null;
	}

	// プールからオブジェクトを取得する.
	public T pop()
	{
		if(size_ <= 0)
		{
			return null;
		}
		// size_ is the count, so the top item sits at size_ - 1; clearing the slot drops the
		// pool's reference.
		--size_;

		var pop = objects_[size_];
		objects_[size_] = null;
		return pop;
	}

	// プールからオブジェクトを取得する. 無ければ新規に作成する.
	public bool popOrCreate(out T ret)
	{
		if(size_ <= 0)
		{
			var gobj = GameObject.Instantiate(prefab_);
			ret = gobj.GetComponent<T>();
			if(null == ret)
			{
				ret = gobj.AddComponent<T>();
			}
			return true;
		}
		--size_;

		ret = objects_[size_];
		objects_[size_] = null;
		return false;
	}

	// プールからオブジェクトを取得する. 無ければ新規に作成しInstantiateコンポーネントを返す.
	public bool popOrInstantiate(out T ret)
	{
		if(size_ <= 0)
		{
			// Unlike popOrCreate, no component is added, so ret is whatever GetComponent<T> finds.
			var com = GameObject.Instantiate(prefab_);
			ret = com.GetComponent<T>();
			return true;
		}
		--size_;

		ret = objects_[size_];
		objects_[size_] = null;
		return false;
	}
	
	// プールにオブジェクトを戻す.
	public void push(T obj)
	{
		if(objects_.Length <= size_)
		{
			// Grows by IncSize when full: 8 slots holding 8 items become 16.
			System.Array.Resize(ref objects_, size_ + IncSize);
		}

		obj.transform.SetParent(parent_);
		objects_[size_] = obj;
		++size_;
	}
}

}
