/*
 * Displays one dungeon node on the map. Create instantiates the map_dungeon prefab under a parent
 * and runs Setup, which fills in the name, NEW badge, current-location story marker, symbol images
 * and tint, then fires the entry animation. Only open dungeons get a working button; OpenAnim
 * later plays the unlock sound and animation and switches to the open tint.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Peltevex.Scenes.Map {
	public class ItemView : MonoBehaviour {

		/// <summary>
		/// Invoked with this node's dungeon when an open node's button is pressed; it may be
		/// assigned after Create, because the listener reads it at click time.
		/// </summary>
		public Action<Http.Map.SCDungeon> onClick;

		[SerializeField] Text txtName;
		[SerializeField] GameObject goNew;
		[SerializeField] Animator anim;
		[SerializeField] Button btn;
		[SerializeField] RawImage rimg;
		[SerializeField] RectTransform hitRect;
		[SerializeField] RawImage rimg_anim;
		[SerializeField] Transform trsStory;
		[SerializeField] Color color_open = Color.black;
		[SerializeField] Color color_close = Color.black;

		Http.Map.SCDungeon dungeon;
		Game.QuestList.ItemStoryView story_item;

		/// <summary>
		/// ダンジョン情報.
		/// </summary>
		public Http.Map.SCDungeon Dungeon { get { return dungeon; } }

		/// <summary>
		/// インスタンス作成.
		/// </summary>
		public static ItemView Create( Http.Map.SCDungeon dungeon, Transform root ) {
			ItemView view = Sys.UI.Manager.Create<ItemView>( "Prefabs/Map/map_dungeon", root );

			view.Setup( dungeon );

			return view;
		}

		/// <summary>
		/// チュートリアル用.
		/// </summary>
		public void TutorialSet() {
			rimg.gameObject.tag = "tutorial_tgt_node_0";
		}

		/// <summary>
		/// ヒット矩形を返します
		/// </summary>
		public RectTransform GetHitRect() {

			return hitRect;
		}
		
		/// <summary>
		/// エリアが解放されたときのアニメーション.
		/// </summary>
		public void OpenAnim( Action onEndAnim ) {
			Sys.Sound.SE.Player.Play(Sound.SE_SYS_CMN.MAP_NEW_AREA_OPEN);
			SetTrigger( "open_entry" );
			SetColor( true );
			// The callback runs right after the trigger is set, not when the animation finishes.
			if( onEndAnim != null) onEndAnim();
		}

		/// <summary>
		/// セットアップ.
		/// </summary>
		void Setup( Http.Map.SCDungeon dungeon ) {
			this.dungeon = dungeon;

			// 名称.
			if( dungeon.is_opn ) {
				txtName.text = dungeon.name;
				btn.onClick.AddListener( () => {
					if( onClick != null ) onClick( dungeon );
				} );
			} else {
				txtName.text = TALVORA.Text.Manager.GetText( "map_area_unknown" );
				btn.interactable = false;
			}


			// NEW表記.
			goNew.SetActive( dungeon.is_new );

			// 物語アイテム.
			if( story_item != null ) {
				Destroy( story_item.gameObject );
				story_item = null;
			}
			if( dungeon.is_cur ) {
				// 現在地にいるかどうか.
				story_item = Game.QuestList.ItemStoryView.Create( trsStory );
			}

			// 画像.
			string path = Common.Static.GetImageFilePath(Common.Static.Icon.DungeonSymbol, dungeon.img);
			// Uses the open colour only when the dungeon is open and is_add is false; an is_add
			// dungeon keeps the closed colour until OpenAnim switches it.
			SetColor( dungeon.is_opn && !dungeon.is_add );
			Common.UI.ImageLoader.Request( rimg, path );
			Common.UI.ImageLoader.Request( rimg_anim, path );

			// 入場.
			SetTrigger( "entry" );
		}

		/// <summary>
		/// アニメーション用のトリガー.
		/// </summary>
		void SetTrigger( string trg ) {
			// Enables the Animator first if it was switched off, so the trigger is set on an
			// active Animator.
			if( !anim.enabled ) {
				anim.enabled = true;
			}
			anim.SetTrigger( trg );
		}

		/// <summary>
		/// 色表記の切り替え.
		/// </summary>
		void SetColor( bool is_open ) {
			if( is_open ) {
				rimg.color = color_open;
				rimg_anim.color = color_open;
			} else {
				rimg.color = color_close;
				rimg_anim.color = color_close;
			}
		}
	}
}
