/*
 * One chapter tile in the chapter list. Create picks a medium or small prefab by model.mode,
 * instantiates it under the given root, fills it through Setup and plays the entry animation.
 * Setup writes the title and subtitle, loads the chapter image into the RawImage that matches the
 * mode, and then either wires the button to report the chapter index through onClickChapter or
 * shows the lock overlay. Restart reruns Setup on a reused tile and plays a scroll-entry
 * animation, while Out plays the exit animation.
 */
using TALVORA.Text;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Peltevex.Scenes.ReadBack.Chapter
{
    public class ItemView : MonoBehaviour
    {
        /// <summary>
        /// Receives the chapter index passed to Setup, not the tile's slot position in its row.
        /// </summary>
        public System.Action<int> onClickChapter;   // ドラマをクリックしたとき

        [SerializeField]
        private Animator        anim;
        [SerializeField]
        private Button          btn;
        [SerializeField]
        private RawImage        rimg;
        [SerializeField]
        private RawImage        rimgTutorial;
        [SerializeField]
        private RawImage        rimgEvent;
        [SerializeField]
        private Text            txtTitle;           // タイトル
        [SerializeField]
        private Text            txtDetail;          // 詳細
        [SerializeField]
        private Transform       trsLock;            // クリア以外はグレーアウトする

        /// <summary>
        /// 生成
        /// </summary>
        public static ItemView Create( Model model, Http.ReadBack.SCChapter chapter, int index, Transform root )
        {
            string asset = "Prefabs/DramaReadBack/";

            // Story, Dungeon and Chara share the medium prefab; Tutorial and Event use the small
            // one.
            switch ( model.mode )
            {
                case Model.Mode.Story:
                case Model.Mode.Dungeon:
                case Model.Mode.Chara: asset += "read_back_chapter_item_m"; break;
                case Model.Mode.Tutorial:
                case Model.Mode.Event: asset += "read_back_chapter_item_s"; break;
            }

            var view = Sys.UI.Manager.Create<ItemView>( asset, root );

            view.Setup( model, chapter, index );
            view.anim.SetTrigger( "entry" );

            return view;
        }

        /// <summary>
        /// 外す
        /// </summary>
        public void Out()
        {
            // Triggers are set only on an active animator, so tiles hidden for empty slots are
            // skipped; entry is reset so a pending entry trigger cannot replay after out.
            if ( this.anim.gameObject.activeInHierarchy )
            {
                this.anim.ResetTrigger( "entry" );
                this.anim.SetTrigger( "out" );
            }
        }

        /// <summary>
        /// 再セットアップする
        /// </summary>
        public void Restart( Model model, Http.ReadBack.SCChapter chapter, int index )
        {
            Setup( model, chapter, index );

            if ( this.anim.gameObject.activeInHierarchy )
            {
                // A reused tile gets the scroll_entry trigger rather than the entry trigger Create
                // uses.
                this.anim.SetTrigger( "scroll_entry" );
            }
        }

        /// <summary>
        /// セットアップ
        /// </summary>
        public void Setup( Model model, Http.ReadBack.SCChapter chapter, int index )
        {
            // A null chapter, an empty slot past the end of the array, leaves the tile's earlier
            // content untouched; LineView hides such tiles.
            if ( chapter == null ) return;

            if ( this.txtTitle  != null ) { this.txtTitle.text  = chapter.name; }
            if ( this.txtDetail != null ) { this.txtDetail.text = chapter.sub;  }

            // The full-path name is requested; Chara mode loads nothing here because LineView
            // draws Chara chapters with character quest tiles instead.
            string image    = model.GetChapterImageName( model.mode, chapter, true );

            switch ( model.mode )
            {
                case Model.Mode.Story:
                    Common.UI.ImageLoader.Request( this.rimg, image, null );
                break;

                case Model.Mode.Dungeon:
                    Common.UI.ImageLoader.Request( this.rimg, image, null );
                break;

                case Model.Mode.Chara:
                break;

                case Model.Mode.Tutorial:
                    Common.UI.ImageLoader.Request( this.rimgTutorial, image, null );
                break;

                case Model.Mode.Event:
                    Common.UI.ImageLoader.Request( this.rimgEvent, image, null );
                break;
            }

            // A chapter counts as unlocked when the cached response's list has at least one entry
            // whose idx equals this index.
            bool unlocked = model.IsChapterChild( index, Model.Mode.None );

            if ( this.btn != null )
            {
                // Restart calls Setup again on the same tile, so old listeners must go; otherwise
                // each reuse would add one more and fire onClickChapter several times.
                this.btn.onClick.RemoveAllListeners();

                if ( unlocked == true )
                {
                    if ( this.trsLock != null ) { this.trsLock.gameObject.SetActive( false ); }
                    this.btn.onClick.AddListener
                    (
                        () =>
                        {
                            if ( this.onClickChapter != null )
                            {
                                this.onClickChapter( index );
                            }
                        }
                    );
                }
                else if ( this.trsLock != null )
                {
                    // The lock is switched on here and off for released chapters, since tiles are
                    // reused.
                    this.trsLock.gameObject.SetActive( true );
                }
            }
        }
    }
}
