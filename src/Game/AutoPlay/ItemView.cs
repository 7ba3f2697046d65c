/*
 * Warning row created from a prefab under a given parent. It shows one message and exposes it, so
 * View can skip duplicate warnings.
 */
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Sys;

namespace Peltevex.Game.AutoPlay
{
	public class ItemView : MonoBehaviour
	{
		[SerializeField] private Text txt;

		public string Message
		{
			get { return txt.text; }
		}

		public static ItemView Create( string msg, Transform root )
		{
			ItemView view = Sys.UI.Manager.Create<ItemView>( "Prefabs/AutoPlay/autoplay_warning_item", root );
			view.Setup( msg );
			return view;
		}

		void Setup( string msg )
		{
			txt.text = msg;
		}
	}
}
