/*
 * Creates one upgrade-effect description line from a prefab under the given parent and fills its
 * text. When textBlack is set, the text is drawn in dark grey. An empty text leaves the prefab's
 * own text in place.
 */
using TALVORA.uGUI;
using UnityEngine;
using Peltevex.Sys.UI;
using Manager = Peltevex.Sys.UI.Manager;


namespace Peltevex.Game.Upgrade
{

	public class ItemDescView : MonoBehaviour
	{
		[SerializeField]
		TextWithRawImage txt1;

		public static ItemDescView Create( string text1, Transform root, bool textBlack = false )
		{
			ItemDescView view = Manager.Create<ItemDescView>( "Prefabs/Upgrade/upgrade_desc_item", root );
			view.Setup( text1, textBlack );
			return view;
		}

		void Setup( string text1, bool textBlack )
		{
			if( txt1 != null && !string.IsNullOrEmpty( text1 ) )
			{
				txt1.text = text1;
			}

			if( textBlack )
			{
				if( txt1 != null )
				{
					txt1.color = new Color( 0.14f, 0.14f, 0.14f, 1.0f );
				}
			}
		}
	}
}
