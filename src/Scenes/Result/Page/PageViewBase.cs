/*
 * Base class for the result pages: it holds the shared drop-item actions, the page root, the item
 * mode and the battle model, and gives pages empty Entry, Out and SetTag defaults to override.
 */
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Http;
using Peltevex.Http.Prize;
using Peltevex.Http.Result;
using Peltevex.Sys.UI;
using Peltevex.Sys.Scene;
using Peltevex.Scenes.Result;
using Peltevex.Scenes.Battle;
using Peltevex.Scenes.ItemSimple;
using Peltevex.Game;
using Peltevex.Game.Prize;

namespace Peltevex.Scenes.Result.Page
{
    public class PageViewBase : MonoBehaviour , IAnim
    {
        protected enum ITEM_MODE {
			NONE = 0 ,
			WAIT ,
			TERM ,
		}

        public System.Action<Http.Prize.SCPrize> onClickDropItem;
        public System.Action< Http.Prize.SCPrize > onLongPressDropItem ;

        [SerializeField]
        protected Transform     pageRoot ;
        protected ITEM_MODE     itemMode;
        
        protected Model         model_ ;

        public virtual void Entry()
        {}
        public virtual void Out()
        {}
        
        /// <summary>
        /// Shows or hides pageRoot and calls Entry only when showing. A page without pageRoot
        /// ignores the call entirely.
        /// </summary>
        public virtual void SetActive( bool active )
        {
            if ( pageRoot != null ) {
                pageRoot.gameObject.SetActive( active ) ;
                
                if ( active ) {
                    Entry() ;
                }
            }
        }
        
        /// <summary>
        /// Only switches the item mode to WAIT.
        /// </summary>
        public virtual void TransEntry()
        {
            this.itemMode = ITEM_MODE.WAIT ;
        }
        
        public virtual void SetTag( int index , string tag )
        {
        }
        
        public virtual bool IsItem()
        {
            return true ;
        }

        /// <summary>
        /// Subclasses store the battle model here before building rows, as PageNormalView does so
        /// that its item rows can use model_.
        /// </summary>
        protected void SetModel( Model model )
        {
            this.model_ = model ;
        }
        
        // Update is called once per frame
        void Update ()
        {
             
        }
    }
}
