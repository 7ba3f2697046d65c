/*
 * One category tile on the top read-back screen. Create instantiates the tile under root and calls
 * Setup, which shows the category sprite and localized title, binds the button to report the
 * category through onClick, and plays the entry animation. Out and Restart switch between the out
 * and entry triggers, acting only while the animator's object is active.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Peltevex.Http.Drama;
using Text = UnityEngine.UI.Text;

namespace Peltevex.Scenes.ReadBack
{
    public class ItemView : MonoBehaviour
    {
        public System.Action<Model.Category>        onClick;     // ドラマをクリックしたとき

        [SerializeField]
        private Animator        anim        =   null;
        [SerializeField]
        private Image           img         =   null;
        [SerializeField]
        private Text            txtTitle    =   null;
        [SerializeField]
        private Button          btn         =   null;

        /// <summary>
        /// 生成
        /// </summary>
        public static ItemView Create( Model.Category category, Transform root )
        {
            var view = Sys.UI.Manager.Create<ItemView>( "Prefabs/DramaReadBack/read_back_item", root );

            view.Setup( category );

            return view;
        }

        /// <summary>
        /// 外す
        /// </summary>
        public void Out()
        {
            if ( anim.gameObject.activeInHierarchy )
            {
                // Resetting the opposite trigger keeps a queued entry from firing after out;
                // Restart does the reverse.
                this.anim.ResetTrigger( "entry" );
                this.anim.SetTrigger( "out" );
            }
        }

        /// <summary>
        /// 再びセットアップする
        /// </summary>
        public void Restart()
        {
            if ( anim.gameObject.activeInHierarchy )
            {
                this.anim.ResetTrigger( "out" );
                this.anim.SetTrigger( "entry" );
            }
        }


        /// <summary>
        /// セットアップ
        /// </summary>
        public void Setup( Model.Category category )
        {
            // A null category leaves the tile as the prefab made it, with no click binding.
            if ( category == null ) return;

            if ( this.img != null )
            {
                this.img.sprite          = category.img;
            }

            if ( this.txtTitle != null )
            {
                this.txtTitle.text       = TALVORA.Text.Manager.GetText( category.ab_text );
            }

            if ( this.btn != null )
            {
                // Clearing listeners keeps a repeated Setup from stacking handlers that would each
                // call onClick.
                this.btn.onClick.RemoveAllListeners();
                this.btn.onClick.AddListener
                (
                    () =>
                    {
                        if ( this.onClick != null )
                        {
                            this.onClick( category );
                        }
                    }
                );
            }

            if ( this.anim != null )
            {
                this.anim.SetTrigger( "entry" );
            }
        }
    }
}
