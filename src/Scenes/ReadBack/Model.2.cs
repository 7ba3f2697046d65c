/*
 * Holds the read-back screen's state: the chosen category and its Mode, the chapter index, server
 * responses cached per Mode, and loaded sprites. OnClickCategory sets the current mode. Many
 * queries pass Mode.None to GetResponse, which swaps it for that mode before looking in
 * cacheChapter. When a response has a body, dramas and counts come from body[chapterIndex];
 * otherwise they come from the top-level lists. A response for the mode must be cached before most
 * queries run, because only GetResponse, GetDramas, IsChapterChild and IsDramaChild check for a
 * missing one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Http.Drama;
using static Peltevex.Game.DramaReadBack.View;

namespace Peltevex.Scenes.ReadBack
{
    /// <summary>
    /// 1つのチャプターが持っているデータ
    /// </summary>
    public class Model
    {
        // =============== モデルデータ ===============

        /// <summary>
        /// 全て。選択判定
        /// </summary>
        public enum Mode
        {
            /// <summary>
            /// OnClickCategory casts a category id straight to this enum, so category ids must use
            /// these numbers. GetResponse also treats None as the current mode.
            /// </summary>
            None            = 0,    // 全選択
            Story           = 1,    // ストーリー
            Dungeon         = 2,// ダンジョン
            Chara           = 3,// キャラクエスト
            Tutorial        = 4,// チュートリアル

            RaidEvent       = 10,// レイドイベント
            Event           = 11,
        }

        public class Category
        {
            /// <summary>
            /// Every property below reads through data, so data must be set before any of them is
            /// used.
            /// </summary>
            public Http.ReadBack.SCCategory data = null;
            public int          id              { get { return data.id;             } }
            public string       ab_text         { get { return data.ab_text;        } }
            public string       ab_text_cap     { get { return data.ab_text_cap;    } }
            public string       img_name        { get { return data.img_name;       } }
            public string       ab_text_bonus   { get { return data.ab_text_bonus;  } }
            public int          bonus_count     { get { return data.bonus_count;    } }
            public int          id_tag          { get { return data.id_tag;         } }
            /// <summary>
            /// Filled asynchronously by Setup's image request callback.
            /// </summary>
            public Sprite       img;
        }

        // ====== SCROLLREUSE ======
        public readonly int     itemSize = (int)SizeType.Chapter;
        public readonly int     totalCount = 0;

        public enum SizeType
        {
            Category            = 160,
            Chapter             = 160,
            DramaList           = 115,
        }

        private Dictionary<Mode,Sprite>                 cacheImg            = new Dictionary<Mode,Sprite>();             // イメージキャッシュ(とりあえずのめもだし、使い捨て)

        // =============const=============
        public  const           string      MODEL_KEY       = "ReadBack";

        public  Mode                mode;
        public  Category            category    = null;
        public  Category[]          categoryArray = new Category[ 0 ];
        public  int                 chapterIndex = 0;
        public  Vector2             imageSize;

        /// <summary>
        /// 透明になっていたらドラマが読み込まれていないことを不正解とする
        /// </summary>
        public  Graphic             opeGraphic;

        // ======= 選択 =======
        public int                  selectedDramaIndex;

        // ======= 保存 =======
        public float                scroll_1;           // カテゴリー
        public float                scroll_2;           // チャプター
        public int                  scrollIndex_3;      // ドラマ一覧

        // ======= レスポンスのキャッシュ =======
        public Dictionary<Mode, Http.ReadBack.ReadBackResponse>   cacheChapter = new Dictionary<Mode, Http.ReadBack.ReadBackResponse>();

        public static Model Create()
        {
            var list    = new Model();

            list.Setup();

            return list;
        }


        /// <summary>
        /// セットアップ
        /// </summary>
        public void Setup()
        {
            // 画像を読み込む

            for ( int i = 0; i < this.categoryArray.Length; i++ )
            {
                // Copies of the element and index for this iteration, so each asynchronous
                // callback sees its own values rather than the shared loop variable.
                var category = this.categoryArray[i];
                var index    = i;

                // When the sprite arrives, it is stored on the category and cached under the
                // category's array position cast to Mode.
                Common.WWWImageLoader.Request( category.img_name, Common.WWWImageLoader.ImageSetting.@default,( sprite ) =>
                {
                    category.img = sprite;

                    this.AddCacheImg( (Mode)index, sprite );
                } );
            }
        }

        //=============event=========
        public void OnClickCategory( Category category )
        {
            this.category = category;
            this.mode = (Mode)category.id;
        }

        /// <summary>
        /// 画像イメージキャッシュ追加
        /// </summary>
        public void AddCacheImg( Mode chapter, Sprite img )
        {
            // A duplicate key is ignored, so the first image cached for a mode stays.
            if ( this.cacheImg.ContainsKey( chapter ) ) return;

            this.cacheImg.Add( chapter, img );
        }

        /// <summary>
        /// レスポンスを取得(全取得)
        /// </summary>
        public Http.ReadBack.ReadBackResponse GetResponse( Mode chapter )
        {
            // Mode.None means the mode chosen by OnClickCategory. Returns null when no response is
            // cached for the resolved mode.
            if ( chapter == Mode.None ) chapter = this.mode;

            if(cacheChapter.ContainsKey( chapter ) == false)
            {
                return null;
            }

            var response = this.cacheChapter[ chapter ];

            return response;
        }

        /// <summary>
        /// 子要素の数を取得
        /// </summary>
        public int GetChapterChildNum( Mode chapter )
        {
            var chapterInfo = this.GetResponse( chapter );

            // Requires a response cached for chapter, or for the current mode when chapter is
            // None.
            return chapterInfo.cnt;
        }

        /// <summary>
        /// 指定された要素の bodyid を取得
        /// </summary>
        public int GetBodyId( int dramaId )
        {
            var dramaInfo = this.GetResponse( Model.Mode.None ).drms;

            // dramaId is used as a position in the current mode's drms array, not matched against
            // drama ids.
            return dramaInfo[ dramaId ].bid;
        }

        /// <summary>
        /// 現在のチャプター名を取得
        /// </summary>
        public string GetChapterName()
        {
            var info = this.GetResponse( Model.Mode.None ).chapters[ this.chapterIndex ];

            string chapterName = string.Empty;
            // num is the last decimal digit of the chapter id. For Story, id 23 gives num 3 and a
            // suffix of ((23 - 1) % 10) + 1 = 3, so the result is the chapter text for 3 followed
            // by "-3". Id 20 gives num 0 and no suffix. Other modes always use the text for num
            // alone.
            int num = info.id % 10;
            if ( this.mode == Model.Mode.Story )
            {
                if ( num == 0 )
                {
                    chapterName = TALVORA.Text.Manager.GetText( "event_mission_drama_chapter", num );
                }
                else
                {
                    chapterName = TALVORA.Text.Manager.GetText( "event_mission_drama_chapter", num ) + "-" + ( ( ( info.id - 1 ) % 10 ) + 1 );
                }
            }
            else
            {
                chapterName = TALVORA.Text.Manager.GetText( "event_mission_drama_chapter", num );
            }
            return chapterName;
        }

        /// <summary>
        /// 現在の表題を取得
        /// </summary>
        public string GetDramaListTitle( int index )
        {
            // -1 selects the chapter heading instead of a drama entry. Any other value indexes the
            // top-level drms of the current mode's response.
            if ( index == -1 )
            {
                return GetChapterName(); // index != -1でドラマ一覧ではなくチャプター選択画面のH1を取得する
            }
            else
            {
                var drm = this.GetResponse( Model.Mode.None ).drms[ index ];

                // (id / 10) % 100 takes the tens and hundreds digits. Example: id 12035 gives 3,
                // which is within 1 to 4, so the arguments are 12, 0, 3. Id 12345 gives 34, so the
                // arguments are 12, 3, 5, with the last one from (10 + id) % 10.
                int id = drm.id;
                // 1桁目の水増し分を除いたうえで100の位を取得(1000以上なら4桁以上の数になるはずなので気にしない）
                if ( ( id / 10 ) % 100 >= 1 && ( ( id / 10 ) % 100 <= 4 ) )
                {
                    // シンデレラ達成報酬ダンジョンドラマは2桁目で改装を表す
                    return TALVORA.Text.Manager.GetText( "event_mission_drama_heading", id / 1000, ( id / 100 ) % 10, ( id / 10 ) % 100 );
                }
                else
                {
                    // 通常チャプター
                    return TALVORA.Text.Manager.GetText( "event_mission_drama_heading", id / 1000, ( id / 100 ) % 10, (10+id) % 10 );
                }
            }
        }

        /// <summary>
        /// 現在のチャプターの子要素を取得
        /// </summary>
        public SCDramaReadBack[] GetChapterChildren( Mode chapter )
        {
            var chapterInfo = this.GetResponse( Model.Mode.None );

            // Uses the current mode's response. With a body, it returns the dramas of chapter
            // chapterIndex; otherwise it returns the flat drms list.
            return chapterInfo.body==null ? chapterInfo.drms : chapterInfo.body[this.chapterIndex].drms;
        }

        /// <summary>
        /// 限定なら画像を取得
        /// </summary>
        public string GetChapterImageName( Mode chapter, Http.ReadBack.SCChapter info, bool isChapterView )
        {
            var chapterInfo = this.GetResponse( chapter );

            // A chapter view of a Story response with exactly one chapter shows that first
            // chapter's image. Every other case uses the image of the given chapter.
            if ( isChapterView && chapterInfo.cnt == 1 && chapterInfo.cat == (int)Mode.Story )
            {
                return chapterInfo.chapters[ 0 ].image;
            }

            return info.image;
        }

        /// <summary>
        /// 限定なら画像を取得
        /// </summary>
        public string GetChapterImageName( bool isChapterView )
        {
            var chapterInfo = this.GetResponse( Model.Mode.None );

            // Passes the chapter at chapterIndex of the current mode's response.
            return this.GetChapterImageName( Model.Mode.None, chapterInfo.chapters[this.chapterIndex], isChapterView );
        }

        /// <summary>
        /// ドラマリストの画像タイプを取得
        /// </summary>
        public ImageType GetDramaListImageType( Mode chapter )
        {
            var chapterInfo = this.GetResponse( chapter );

            // Same single-chapter Story test as GetChapterImageName: such lists use the top image
            // type, and all others use detail.
            return ( chapterInfo.cnt == 1 && chapterInfo.cat == (int)Mode.Story ) ? ImageType.top : ImageType.detail;
        }

        /// <summary>
        /// 子要素から
        /// </summary>
        
        public SCDramaReadBack[] GetDramas()
        {
            var response = GetResponse(Mode.None);
            // Returns null when no response is cached for the current mode; otherwise it selects
            // dramas the same way as GetChapterChildren.
            if ( response == null ) return null;
            
            return response.body==null ? response.drms : response.body[this.chapterIndex].drms;
        }

        /// <summary>
        /// 指定されたチャプターが見れるかどうかを判定
        /// </summary>
        public bool IsChapterChild( int index, Mode chapter )
        {
            var response = GetResponse( chapter );

            if ( response == null ) return false;
            // A chapter counts as viewable only when its status string is exactly "released". Any
            // other status, or no cached response, gives false.
            if ( "released".Equals( response.chapters[ index ].status ) == true ) return true;

            return false;
        }

        /// <summary>
        /// 指定された番号にドラマが存在しているかどうか確認
        /// </summary>
        
        public bool IsDramaChild( int index, Mode chapter )
        {
            var response = GetResponse( Model.Mode.None );

            if ( response != null )
            {
                int count;
                // The count comes from the current chapter's body entry when a body exists,
                // otherwise from the top-level cnt. An index is valid when it is below the count,
                // so cnt 5 accepts 0 to 4.
                if ( response.body == null )
                {
                    count = response.cnt;
                }
                else
                {
                    count = response.body[ this.chapterIndex ].cnt;
                }

                return ( index < count );
            }

            return false;
        }
    }
}
