/*
 * Chapter list screen built on a recycling scroller whose items are LineView rows of LineView.NUM
 * chapters each. Setup reads the chapters from the cached response for the model's mode, computes
 * the row count, sets the row size from the itemSizes entry for that mode, registers _setup and
 * _refresh as the scroller's create and reuse handlers, and restores the saved scroll position.
 * Out hooks the animation event to onOutFinish and plays exit animations on the screen and its
 * rows. onClickChapter is reattached to each row whenever the row is set up or reused.
 */
using TALVORA.uGUI;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Utility.MVC;

namespace Peltevex.Scenes.ReadBack.Chapter
{
    public class View : Peltevex.Utility.MVC.View
    {
        /// <summary>
        /// カテゴリーのクリック
        /// </summary>
        public System.Action<int>      onClickChapter;
        /// <summary>
        /// 戻り始めた
        /// </summary>
        public System.Action           onOutFinish;

        // アニメーション
        [SerializeField]
        private Animator            anim;
        [SerializeField]
        private Common.Animation.EventReceiver  animEvent;
        [SerializeField]
        private Text                txtTitle;
        [SerializeField]
        private ReuseScrollEx       rscr;       // リサイクル対応のスクローラ
        /// <summary>
        /// The first entry whose category matches model.mode sets the row size; with no match, -1
        /// is passed and the scroller keeps its size.
        /// </summary>
        [SerializeField]
        private ItemSize[]          itemSizes;
        [Serializable]
        public class ItemSize
        {
            public Model.Mode       category;
            public float            size;
        }

        private Model                model_      = null;

        private List<LineView>      viewList;
        private Http.ReadBack.SCChapter[] chapters_;
        /// <summary>
        /// 5 chapters with NUM 2 give (5+1)/2 = 3 rows, the last holding one chapter.
        /// </summary>
        private int lineNum_;               // 2列なので要素数半分が必要

        /// <summary>
        /// 生成
        /// </summary>
        public static View Create( Model model, string group )
        {
            View view = Peltevex.Sys.UI.Manager.Create<View>( "Prefabs/DramaReadBack/read_back_chapter_ui", null, group );

            view.Setup( model );

            return view;
        }

        /// <summary>
        /// 外す
        /// </summary>
        public void Out()
        {
            // Replaced on each Out so only the current onOutFinish is called; the event data is
            // ignored, so any event from the receiver triggers it.
            this.animEvent.onEvent = ( d ) =>
            {
                if ( this.onOutFinish != null )
                {
                    this.onOutFinish();
                }
            };

            this.anim.SetTrigger( "out" );

            if ( viewList == null ) return;

            foreach ( var item in viewList )
            {
                item.Out();
            }
        }

        /// <summary>
        /// 再セットアップ
        /// </summary>
        public void Refresh( Model model )
        {
            this.Setup( model );
        }

        /// <summary>
        /// スクロールポジション取得
        /// </summary>
        public float GetScrollPosition( float default_value = 1f )
        {
            UnityEngine.UI.ScrollRect scrollView = this.rscr.GetComponent<UnityEngine.UI.ScrollRect>();
            // Vertical normalized position of the ScrollRect, 1 at the top and 0 at the bottom, so
            // the default means the top.
            if ( scrollView != null ) return scrollView.normalizedPosition.y;
            else return default_value;
        }

        /// <summary>
        /// スクロールポジションの設定
        /// </summary>
        private void SetScrollPosition( float pos_y )
        {
            UnityEngine.UI.ScrollRect scrollView = this.rscr.GetComponent<UnityEngine.UI.ScrollRect>();

            if ( scrollView != null )
            {
                Vector2 normalizedPos = scrollView.normalizedPosition;
                normalizedPos.y = pos_y;
                scrollView.normalizedPosition = normalizedPos;
            }
        }

        /// <summary>
        /// セットアップ
        /// </summary>
        private void Setup( Model model )
        {
            model_ = model;

            // With no cached response for the current mode nothing is rebuilt, and earlier content
            // stays.
            if ( model_.GetResponse( Model.Mode.None ) == null ) return;

            if ( model.category != null )
            {
                this.txtTitle.text         = TALVORA.Text.Manager.GetText( model.category.ab_text_cap );
            }

            this.chapters_             = model_.GetResponse( Model.Mode.None ).chapters;
            this.lineNum_                   = ( this.chapters_.Length + LineView.NUM - 1 ) / LineView.NUM;

            // 項目のサイズ調整
            int index = Array.FindIndex
            (
                this.itemSizes,
                ( T ) =>
                {
                    return T.category == model.mode;
                }
            );

            float itemSize = index >= 0 ? this.itemSizes[ index ].size : -1;
            this.rscr.SetItemSize( itemSize );
            // Size is set first, and the handlers are assigned before rscr.Setup with the row
            // count, so they are in place when the scroller starts creating rows.
            this.rscr.Clear();
            this.rscr.onStartItem  = this._setup;
            this.rscr.onUpdateItem = this._refresh;
            this.rscr.Setup( this.lineNum_, 0 );

            // Restores the Model's value: 1 after a new category was chosen, or the value saved
            // when a chapter was picked.
            SetScrollPosition( model_.scroll_2 );

            if ( this.anim != null )
            {
                // Out is reset so a pending out trigger from leaving the screen does not play over
                // the entry.
                this.anim.ResetTrigger( "out" );
                this.anim.SetTrigger( "entry" );
            } 
        }

        private void _setup( int idx, GameObject go )
        {
            // Indices at or beyond lineNum_ are ignored.
            if ( idx >= this.lineNum_ ) return;

            LineView view = go.GetComponent<LineView>();
            view.Setup( model_, this.chapters_, idx );
            // Reassigned on each call so a row always reports to this View.
            view.onClickChapter = ( _index ) =>
            {
                if ( this.onClickChapter != null )
                {
                    this.onClickChapter( _index );
                }
            };
        }

        private void _refresh( int idx, GameObject go )
        {
            if ( idx >= this.lineNum_ ) return;

            LineView view = go.GetComponent<LineView>();
            view.Restart( this.chapters_, idx );
            view.onClickChapter = ( _index ) =>
            {
                if ( this.onClickChapter != null )
                {
                    this.onClickChapter( _index );
                }
            };

        }
    }
}
