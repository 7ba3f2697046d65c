/*
 * A variant of MegakinControl that builds an FAQ view in place of the usual view. Its IsFrame
 * returns false, which makes the base Entry and Out return at once. Create reuses the shared
 * instance if there is one. Otherwise it builds a new GameObject, sets up the FAQ view and stores
 * itself as the shared instance that MegakinControl.Remove later destroys.
 */
using UnityEngine;

namespace Peltevex.Game.LoginBonus
{
    /////////////////////////////////////////////////////////////
    /// <summary>
    /// 【FAQメガキン操作】
    /// </summary>
    public class FaqMegakinControl : MegakinControl
    {
        /////////////////////////////////////////////////
        // プロパティ
        //----------------------------------------------
        /// <summary>
        /// 【フラグ】
        /// </summary>
        protected override bool IsFrame
        {
            get{ return false; }
        }

        /////////////////////////////////////////////////
        // パブリックメソッド
        //----------------------------------------------
        public static FaqMegakinControl Create( Transform parent, string group )
        {
            // If the shared instance is a plain MegakinControl, the as-cast yields null instead of
            // an FAQ control.
            if( instance != null ){ return instance as FaqMegakinControl; }

            GameObject _go = new GameObject("megakin");
            var _megakin = _go.AddComponent<FaqMegakinControl>();
            _megakin.SetupFaq(parent, group);
            MegakinControl.instance = _megakin;
            return _megakin;
        }

        public Peltevex.Game.Faq.FaqView GetFaqView()
        {
            // Returns null when view_ holds a view that is not an FaqView.
            return view_ as Peltevex.Game.Faq.FaqView;
        }

        /////////////////////////////////////////////////
        // プライベートメソッド
        //----------------------------------------------
        /// <summary>
        /// 【Setup】
        /// </summary>
        /// <param name="parent"></param>
        private void SetupFaq(Transform parent, string group)
        {
            // ＦＡＱビューを生成
            view_ = Peltevex.Game.Faq.FaqView.Create( group );
            // The touch request is forwarded to whatever onRequestTouch holds when it fires, so
            // the handler can be set after Create.
            view_.onRequestTouch = touched => {
                if(onRequestTouch != null){ onRequestTouch(touched); }
            };
            view_.SetupVoice();
        }
    }
}
