/*
 * Full-screen auto-play overlay. A wall catches taps and forwards them to onTap, and an animator
 * plays the entry and exit. IsShow becomes true only when the animation sends event 1, and event 0
 * deactivates the object, so Hide marks the overlay hidden at once while the exit plays. Warnings
 * appear under a root, one row per distinct message.
 */
using UnityEngine;
using TALVORA.uGUI;
using Peltevex.Common;
using Peltevex.Common.Animation;
using Peltevex.Common.UI;
using Peltevex.Sys;

namespace Peltevex.Game.AutoPlay
{
	public class View : MonoBehaviour
	{
		public System.Action onTap;

		[SerializeField] private Wall wall;
		[SerializeField] private Animator anim;
		[SerializeField] private EventReceiver evtAnim;
		[SerializeField] private Transform trsWarningRoot;

		private bool isShow = false;
		private System.Collections.Generic.List<ItemView> itemList = new System.Collections.Generic.List<ItemView>();

		public bool IsShow
		{
			get { return isShow; }
		}

		/// <summary>
		/// 生成.
		/// </summary>
		public static View Create()
		{
			View item = Sys.UI.Manager.Create<View>( "Prefabs/AutoPlay/autoplay", null, "autoplay", null, Layer.System, true );
			item.Setup();
			return item;
		}

		public void Remove()
		{
			Destroy( this.gameObject );
		}

		/// <summary>
		/// 表示.
		/// </summary>
		public void Show()
		{
			// Reactivates the object that event 0 turned off, then replays the entry animation;
			// IsShow stays false until event 1 arrives.
			gameObject.SetActive( true );
			anim.SetTrigger( "entry" );
		}

		/// <summary>
		/// 非表示.
		/// </summary>
		public void Hide()
		{
			isShow = false;
			anim.SetTrigger( "out" );
		}

		public void AddWarning( string msg )
		{
			// Duplicate messages are ignored; for example, adding the devil-full warning twice
			// leaves one row.
			ItemView find = itemList.Find( ( t ) => { return ( t.Message == msg ); } );
			if( find != null ) return;

			find = ItemView.Create( msg, trsWarningRoot );
			itemList.Add( find );
		}

		/// <summary>
		/// セットアップ.
		/// </summary>
		void Setup()
		{
			wall.onClick = () =>
			{
				if( onTap != null )
				{
					onTap();
				}
			};
			
			evtAnim.onEvent = ( _value ) =>
			{
				if( _value == 1 )
				{
					isShow = true;
				}
				else if( _value == 0 )
				{
					gameObject.SetActive( false );
				}
			};

			anim.SetTrigger( "entry" );
		}
	}
}
