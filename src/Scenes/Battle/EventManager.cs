/*
 * Type-keyed publish and subscribe for battle code. Listeners register a callback under a tag for
 * an event type T; Trigger hands an event instance to every callback registered for exactly that
 * T. Each type has an inner listener table that is created when first needed and removed from the
 * map once it becomes empty. Static Safe* wrappers do nothing when the singleton does not exist,
 * and EventHolder reuses fixed event objects for common requests and notices.
 */
using System;
using System.Collections.Generic;

using static Peltevex.Scenes.Battle.BattleCommon;


namespace Peltevex.Scenes.Battle
{
	public class EventBase
	{
	}
	public class EventManager : Singleton<EventManager>
	{
		private interface IEventListener
		{
			bool Remove( object tag );
			bool AllRemove();
			bool IsEmpty();
		}

		/// <summary>
		/// Holds at most one callback per tag, so the same owner can subscribe once per event type
		/// and later unsubscribe by that tag.
		/// </summary>
		private class EventListener<T> : IEventListener
		{
			private Dictionary<object, Action<T>> listeners_ = new Dictionary<object, Action<T>>();

			public EventListener()
			{
			}

			public bool Add( object tag, Action<T> callFunc )
			{
				if( callFunc == null )
				{
					return false;
				}

				// A second Add with a tag already present is refused and the first callback is
				// kept.
				if( listeners_.ContainsKey( tag ) )
				{
					return false;
				}

				listeners_.Add( tag, callFunc );
				return true;
			}

			public bool Trigger( T instance )
			{
				if( IsEmpty() )
				{
					return false;
				}

				//	全てのリスナーにコールバック
				foreach( KeyValuePair<object, Action<T>> item in new List<KeyValuePair<object, Action<T>>>( listeners_ ) )
				{
					//	コールバック
					item.Value( instance );
				}

				return true;
			}

			public bool Remove( object tag )
			{
				if( !listeners_.ContainsKey( tag ) )
				{
					return false;
				}

				return listeners_.Remove( tag );
			}

			public bool AllRemove()
			{
				if( listeners_.Count == 0 )
				{
					return false;
				}

				listeners_.Clear();
				return true;
			}

			public bool IsEmpty()
			{
				return ( listeners_.Count == 0 );
			}
		}

		private Dictionary<Type, IEventListener> listenerMap_ = new Dictionary<Type, IEventListener>();

		public EventManager()
		{
		}

		public bool AddListener<T>( object tag, Action<T> callFunc )
		{
			if( tag == null )
			{
				return false;
			}

			if( callFunc == null )
			{
				return false;
			}

			// Creates the table for T on first use.
			EventListener<T> listener = GetListener<T>();
			return listener.Add( tag, callFunc );
		}

		public bool Remove<T>( object tag )
		{
			if( tag == null )
			{
				return false;
			}

			// This check comes first because GetListener would otherwise create an empty table
			// just to find nothing in it.
			if( IsEmpty<T>() )
			{
				return false;
			}

			EventListener<T> listener = GetListener<T>();
			bool ret = listener.Remove( tag );

			ListenerCheck( listener );

			return ret;
		}

		public bool AllRemove<T>()
		{
			if( IsEmpty<T>() )
			{
				return false;
			}

			EventListener<T> listener = GetListener<T>();
			bool ret = listener.AllRemove();

			ListenerCheck( listener );

			return ret;
		}

		public bool AllRemove( object tag )
		{
			if( tag == null )
			{
				return false;
			}

			bool success_flag = false;
			// Empty types are gathered first and removed after the loop, since the map cannot be
			// changed while it is being enumerated.
			var remove_keys = new List<Type>();
			foreach( KeyValuePair<Type, IEventListener> pair in listenerMap_ )
			{
				IEventListener listener = pair.Value;

				// 成功ならフラグ
				if( listener.Remove( tag ) )
				{
					success_flag = true;
				}

				if( listener.IsEmpty() )
				{
					remove_keys.Add( pair.Key );
				}
			}

			// 消す
			foreach( Type key  in remove_keys )
			{
				listenerMap_.Remove( key );
			}

			return success_flag;
		}

		/// <summary>
		/// Lookup uses the static type T, not the runtime type of instance, so a derived event
		/// passed as its base type reaches the base type's listeners only. Returns false when no
		/// one listens for T.
		/// </summary>
		public bool Trigger<T>( T instance )
		{
			if( IsEmpty<T>() )
			{
				return false;
			}

			return GetListener<T>().Trigger( instance );
		}

		public static bool SafeTrigger<T>( T instance )
		{
			if( Singleton<EventManager>.IsNull() )
			{
				return false;
			}

			return Singleton<EventManager>.Instance.Trigger( instance );
		}

		public static bool SafeRemove<T>( object tag )
		{
			if( Singleton<EventManager>.IsNull() )
			{
				return false;
			}

			return Singleton<EventManager>.Instance.Remove<T>( tag );
		}

		public static bool SafeAllRemove<T>()
		{
			if( Singleton<EventManager>.IsNull() )
			{
				return false;
			}

			return Singleton<EventManager>.Instance.AllRemove<T>();
		}

		public static bool SafeAllRemove( object tag )
		{
			if( Singleton<EventManager>.IsNull() )
			{
				return false;
			}

			return Singleton<EventManager>.Instance.AllRemove( tag );
		}

		private bool IsEmpty<T>()
		{
			return !listenerMap_.ContainsKey( typeof( T ) );
		}

		private EventListener<T> GetListener<T>()
		{
			IEventListener listener = null;
			Type type = typeof( T );
			if( !listenerMap_.TryGetValue( type, out listener ) )
			{
				listener = new EventListener<T>();
				listenerMap_[type] = listener;
			}

			return ( EventListener<T> )listener;
		}

		private void ListenerCheck<T>( EventListener<T> listener )
		{
			if( listener.IsEmpty() )
			{
				listenerMap_.Remove( typeof( T ) );
			}
		}
	}

	/// <summary>
	/// Keeps one event object for each kind of request or notice and reuses it on every call. The
	/// Get methods trigger the event and then return the same object, so listeners can fill it in
	/// before the caller reads it.
	/// </summary>
	public class EventHolder
	{
		private EventDevilModelInfo						eventDevilModelInfo_		= new EventDevilModelInfo();
		private UI.EventEnemyTargetObj					eventTargetObj_				= new UI.EventEnemyTargetObj();
		private UI.EventBattleInfo						eventInfo_					= new UI.EventBattleInfo();
		private UI.EventSituationDamage					eventSituationDamage_		= new UI.EventSituationDamage();

		public EventHolder()
		{
		}

		public EventDevilModelInfo GetDevilModelInfo()
		{
			EventManager.SafeTrigger( eventDevilModelInfo_ );
			return eventDevilModelInfo_;
		}

		public UI.EventEnemyTargetObj GetEnemyTargetObj()
		{
			EventManager.SafeTrigger( eventTargetObj_ );
			return eventTargetObj_;
		}

		public void Info( string text )
		{
			// The shared info event is cleared first, so text from one call and an enumerator from
			// another do not mix.
			eventInfo_.Clear();
			eventInfo_.text						= text;
			EventManager.SafeTrigger( eventInfo_ );
		}

		public void Info( List<string> textList )
		{
			eventInfo_.Clear();
			eventInfo_.enumerator				= textList.GetEnumerator();
			EventManager.SafeTrigger( eventInfo_ );
		}

		public void SituationDamage( long uniq, int damage )
		{
			eventSituationDamage_.uniq		= uniq;
			eventSituationDamage_.damage	= damage;
			EventManager.SafeTrigger( eventSituationDamage_ );
		}
	}
}
