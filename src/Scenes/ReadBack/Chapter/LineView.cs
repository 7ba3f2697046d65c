/*
 * One row of the recycled chapter scroller, holding NUM chapter slots. Setup builds the slot views
 * for row lineIndex, which covers chapter indices lineIndex*NUM through lineIndex*NUM+NUM-1. In
 * Chara mode it builds character quest tiles through SetupChara; otherwise it builds chapter
 * ItemViews, hiding slots past the end of the array. Restart rebinds the same slot views to
 * another row when the scroller reuses this object, and Out plays exit animations on non-Chara
 * tiles. Each slot's click is relayed as its chapter index through onClickChapter.
 */
using TALVORA.uGUI;
using System.Collections.Generic;
using UnityEngine;
using Peltevex.Game.CharaQuestList;
using Peltevex.Http.Map;
using Peltevex.Http.ReadBack;

namespace Peltevex.Scenes.ReadBack.Chapter
{
    public class LineView : MonoBehaviour
    {
        public System.Action<int>           onClickChapter;             // リストのクリック
        /// <summary>
        /// Slots per row; trsContentArray needs at least this many parents, and View's row count is
        /// computed from this value.
        /// </summary>
        public const int NUM = 2;                                       // 2固定

        [SerializeField]
        private Transform[]         trsContentArray;
        [SerializeField]
        private AlphaMaskItem       alpha_mask_item;                    // レイアウトを再計算するのはここで
        
        /// <summary>
        /// Kept in slot order so Restart can index them by i; Setup fills only the list that
        /// matches the mode, and Restart reads that same list.
        /// </summary>
        private List<ItemView> viewList;
        private List<Game.CharaQuestList.ItemView> viewCharaList;
        /// <summary>
        /// Rebuilt for each slot, so after Setup or Restart it holds the record for the last slot
        /// processed.
        /// </summary>
        private SCCharaQuest charaQuest;

        private Model model_ = null;

        /// <summary>
        /// リスト作成
        /// </summary>
        public void Setup( Model model, SCChapter[] chapters_, int lineIndex )
        {
            this.model_ = model;
            // With NUM 2, lineIndex 3 covers chapter indices 6 and 7; with 7 chapters, index 7
            // gets a null chapter.
            int baseIndex = lineIndex * NUM;
            viewList = new List<ItemView>(NUM);
            viewCharaList = new List<Game.CharaQuestList.ItemView>(NUM);

            for ( int i = 0; i < NUM; i++ )
            {
                SCChapter chapter = null;
                int index = i + baseIndex;
                if ( index < chapters_.Length ) { chapter = chapters_[ index ]; }

                if ( model.mode != Model.Mode.Chara )
                {
                    ItemView view = ItemView.Create(model, chapter, index, trsContentArray[i] );
                    this.viewList.Add( view );

                    // A tile is still created for an out-of-range slot so Restart can reuse it
                    // later; it is only hidden.
                    if ( view != null && chapter == null )
                    {
                        view.gameObject.SetActive( false );
                    }

                    view.onClickChapter = ( _index ) =>
                    {
                        if ( this.onClickChapter != null )
                        {
                            this.onClickChapter( _index );
                        }
                    };
                }
                else
                {
                    SetupChara( model, chapter, chapters_, index, trsContentArray[i] );
                }
            }

            // Rerun after all slots are built or their visibility changes, so the alpha mask
            // layout matches the visible tiles.
            this.alpha_mask_item.Apply();
        }

        /// <summary>
        /// 外す
        /// </summary>
        public void Out()
        {
            // Character quest tiles get no out animation here, so Chara mode plays nothing.
            if ( model_.mode != Model.Mode.Chara )
            {
                if ( viewList == null ) return;

                foreach ( var item in viewList )
                {
                    item.Out();
                } 
            }
        }

        /// <summary>
        /// 再セットアップする
        /// </summary>
        public void Restart( SCChapter[] chapters_, int lineIndex )
        {
            // Reuses the views created by Setup rather than creating new ones.
            if( model_.mode != Model.Mode.Chara )
            {
                if ( viewList == null ) return;

                int baseIndex = lineIndex * NUM;
                for ( int i = 0; i < NUM; i++ )
                {
                    SCChapter chapter = null;
                    int index = i + baseIndex;
                    if ( index < chapters_.Length ) { chapter = chapters_[ index ]; }

                    // Visibility is set before Restart, since ItemView.Restart only triggers its
                    // animation on an active object.
                    this.viewList[ i ].gameObject.SetActive( chapter != null );

                    if ( chapter != null )
                    {
                        this.viewList[ i ].Restart( this.model_, chapter, index );
                    }
                }

                this.alpha_mask_item.Apply();
            }
            else
            {
                if ( viewCharaList == null ) return;

                int baseIndex = lineIndex * NUM;
                for ( int i = 0; i < NUM; i++ )
                {
                    SCChapter chapter = null;
                    int index = i + baseIndex;
                    if ( index < chapters_.Length ) { chapter = chapters_[ index ]; }

                    string image    = this.model_.GetChapterImageName( this.model_.mode, chapter, false );
                    // A fresh quest record is built per slot, with is_opn always true; smn_id
                    // falls back to 0 for empty slots, which are then hidden.
                    this.charaQuest = new SCCharaQuest()
                    {
                        is_opn  = true,
                        smn_id  = chapter != null ? chapter.id : 0,
                        img     = image,
                    };
                    this.viewCharaList[ i ].gameObject.SetActive( chapter != null );

                    if ( chapter != null )
                    {
                        this.viewCharaList[ i ].Refresh( null, this.charaQuest );
                    }
                }

                this.alpha_mask_item.Apply();
            }
        }

        /// <summary>
        /// キャラクエストのセットアップ
        /// </summary>
        private void SetupChara( Model model, SCChapter chapter, SCChapter[] chapters_, int chapterIndex, Transform root )
        {
            // The short name is requested; in Chara mode that is the summoner's image name, or
            // empty when the summoner is not found.
            string image    = model.GetChapterImageName( model.mode, chapter, false );
            this.charaQuest = new SCCharaQuest()
            {
                is_opn  = true,
                smn_id  = chapter != null ? chapter.id : 0,
                img     = image,
            };

            var view = Game.CharaQuestList.ItemView.Create( null, this.charaQuest, root );
            viewCharaList.Add( view );

            if ( view != null && chapter == null )
            {
                view.gameObject.SetActive( false );
            }

            // The dungeon argument is ignored and the captured chapterIndex is reported, the same
            // value chapter tiles report.
            view.onQuest = ( SCDungeon dungeon ) => 
            {
                if ( this.onClickChapter != null )
                {
                    this.onClickChapter( chapterIndex );
                }
            };
        }
    }
}
