/*
 * Auto-play toggle button built from a prefab. When locked, only the lock button is active and it
 * forwards taps to onLock. Otherwise the main button shows the on or off object and passes the
 * current on state to onClick.
 */
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common.UI;
using Peltevex.Sys;

namespace Peltevex.Game.AutoPlay
{
	public class ButtonView : MonoBehaviour
	{
		public System.Action<bool> onClick;
		public System.Action onLock;

		[SerializeField] private Button btn;
		[SerializeField] private GameObject goOn;
		[SerializeField] private GameObject goOff;
		[SerializeField] private Button btnLock;

		public bool IsOn
		{
			set
			{
				goOn.SetActive( value );
				goOff.SetActive( !value );
			}
			get
			{
				// Reads back from goOn's activeInHierarchy, so this returns false under an
				// inactive parent even after IsOn was set to true.
				return goOn.activeInHierarchy;
			}
		}

		public static ButtonView Create( bool isLock, bool value, Transform root )
		{
			ButtonView view = Sys.UI.Manager.Create<ButtonView>( "Prefabs/AutoPlay/autoplay_btn", root );
			view.Setup( isLock, value );
			return view;
		}

		void Setup( bool isLock, bool value )
		{
			if( isLock )
			{
				btnLock.gameObject.SetActive( true );
				btnLock.onClick.AddListener( () =>
				{
					if( onLock != null )
					{
						onLock();
					}
				});

				//仮
				btn.interactable = false;
			}
			else
			{
				btn.interactable = true;
				btnLock.gameObject.SetActive( false );
				IsOn = value;

				btn.onClick.AddListener( () =>
				{
					if( onClick != null )
					{
						onClick( IsOn );
					}
				});
			}
		}
	}
}
