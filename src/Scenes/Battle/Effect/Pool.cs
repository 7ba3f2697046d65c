/*
 * Keeps reusable effect objects, grouped by asset name, under this component's transform. Create
 * loads a prefab through the asset manager, makes a number of inactive copies, attaches a Data
 * component to each and files them into a per-name DataList. Get hands out the first copy that is
 * not in use and marks it used. GetCreate falls back to building one more copy when none is free.
 * TimeUpdate counts down the timers of in-use entries, and Clear disposes every entry.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using TALVORA.Ab;


namespace Peltevex.Scenes.Battle.Effect
{
	/// <summary>
	///		エフェクトのプール解放監視.
	/// </summary>
	public class Pool : MonoBehaviour
	{
		public Pool()
		{
		}

		public void Setup( Manager manager, string name )
		{
		}

		/// <summary>
		///		エフェクトの事前確保
		///		シーン開始時に呼ばれる
		/// </summary>
		public void Create( string name, int initNum = 1 )
		{
			// If the asset fails to load, nothing is made and no list is registered for this name,
			// so later Get calls for it return null.
			GameObject source = TALVORA.Ab.Manager.LoadAsset( name ) as GameObject;
			if( source == null )
			{
				return;
			}

			for( int n = 0 ; n < initNum ; ++n )
			{
				// Copies are parented under this pool's transform; one failed copy is skipped and
				// the loop still tries the remaining count.
				GameObject success = Instantiate( source, transform );
				if( success == null )
				{
					continue;
				}

				Data data = success.AddComponent<Data>();
				if( data == null )
				{
					continue;
				}

				Add( name, data );
			}
		}

		/// <summary>
		///		現在使われていないオブジェクトを返す
		/// </summary>
		public Data Get( string name )
		{
			DataList dataList = null;
			// An unknown name returns null rather than creating a list; GetCreate relies on this
			// to know when to build.
			if( !pool_.TryGetValue( name, out dataList ) )
			{
				return null;
			}

			// 空いてるとこを提供する
			Data data = dataList.GetData();
			if( data != null )
			{
				// Marking the entry used here stops the next GetData scan from handing out the
				// same object twice.
				data.SetUse();
				return data;
			}

			return null;
		}

		/// <summary>
		///		空いてるエフェクトを提供 or 新規に作成して提供する
		/// </summary>
		public Data GetCreate( string name )
		{
			//	なければ作る

			// 空いてるとこを提供する
			Data data = Get( name );
			if( data != null )
			{
				return data;
			}

			// 作成する
			Create( name, 1 );

			//	もう一度チャレンジ

			// 空いてるとこを提供する
			data = Get( name );
			if( data != null )
			{
				return data;
			}

			return null;
		}

		/// <summary>
		///		解放
		/// </summary>
		public void Clear()
		{
			foreach( KeyValuePair<string, DataList> key_value in pool_ )
			{
				key_value.Value.DataDispose();
			}
		}

		/// <summary>
		/// t is the elapsed amount passed to each in-use entry's timer; idle and destroyed (null)
		/// entries are skipped.
		/// </summary>
		public void TimeUpdate( float t )
		{
			foreach( KeyValuePair<string, DataList> key_value in pool_ )
			{
				foreach( Data obj in key_value.Value )
				{
					if( obj == null )
					{
						continue;
					}

					if( !obj.IsUse )
					{
						continue;
					}

					obj.Timer.Reduce( t );
				}
			}
		}

		private void Add( string name, Data data )
		{
			DataList dataList = null;
			if( !pool_.TryGetValue( name, out dataList ) )
			{
				dataList = new DataList( name );
				pool_.Add( name, dataList );
			}
			dataList.Add( data, transform );
		}

		public class DataList : Collection<Data>
		{
			public DataList( string name )
			{
			}

			public void Add( Data data, Transform root )
			{
				// Each entry is deactivated and set up against the pool root before it becomes
				// visible to GetData.
				data.SetActive( false );
				data.Setup( root );
				Add( data );
			}

			/// <summary>
			///		空いているデータを返す
			/// </summary>
			public Data GetData()
			{
				// The scan runs in insertion order, so the oldest free entry wins.
				foreach( Data data in this )
				{
					if( data == null )
					{
						continue;
					}

					// すでに使われている
					if( data.IsUse )
					{
						continue;
					}

					return data;
				}
				return null;
			}

			public void DataDispose()
			{
				foreach( Data item in this )
				{
					if( item == null )
					{
						continue;
					}

					item.Dispose();
				}
			}
		}

		private Dictionary<string, DataList> pool_ = new Dictionary<string, DataList>();
	}
}
