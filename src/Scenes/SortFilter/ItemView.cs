/*
 * Wraps a Toggle and its label as a selectable item. Create instantiates the prefab at path under
 * root. Setup then forwards toggle changes to onValueChanged, joins the given group and sets the
 * label text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Sys.UI;
using Peltevex.Utility;

namespace Peltevex.Scenes.SortFilter
{
	public class ItemView : MonoBehaviour
	{
		// イベント通知
		public Action<bool> onValueChanged;

		[SerializeField] protected Toggle tgl;
		[SerializeField] protected Text txt;

		// 選択
		public bool Selected
		{
			// Setting isOn fires the toggle's listener when the state changes, so onValueChanged
			// also runs.
			set { tgl.isOn = value;	}
			get { return tgl.isOn;	}
		}
		
		public static ItemView Create( string name, ToggleGroup group, string path, UnityEngine.Transform root )
		{
			ItemView root0 = Peltevex.Sys.UI.Manager.Create<ItemView>( path, root );
			root0.Setup( name, group );
			return( root0 );
		}

		// 初期化
		protected void Setup( string name, ToggleGroup group )
		{
			// ボタンイベント登録
			tgl.onValueChanged.AddListener( ( bool value ) =>
			{
				if( onValueChanged != null ) { onValueChanged( value ); }
			} );

			// グループを設定
			tgl.group = group;

			// テキスト編集
			this.txt.text = name;
		}
	}
}
