/*
 * The devil review screen. It shows the devil's image, name and race, a comment table, a two-tab
 * sort switch and a comment input field. Every user action is passed out through the public Action
 * fields and nothing is decided here. Setup wires the input and the tabs once, and Refresh
 * rebuilds the table whenever a new comment list arrives.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


using TALVORA.uGUI;

using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Common.UI.Dialog;
using Peltevex.Game;
using Peltevex.Game.Devil;
using Peltevex.Http.Devil;
using Peltevex.Sys.UI;

namespace Peltevex.Scenes.DevilReview {
    public class View : Utility.MVC.View {
        public Action<string, bool>             onEndEdit               = null;

        public Action<SCComment>                onClickDevil            = null;
        public Action<SCComment>                onClickDelete           = null;
        public Action<SCComment>                onClickLike             = null;
        public Action<Model.SortType>           onChangeSort            = null;
        public Action<int>                      onClickPlayer           = null;

        [SerializeField] private Animator       anim                    = null;
        [SerializeField] private InputField     inp                     = null;
        [SerializeField] private Toggle         tglOpen                 = null;
        [SerializeField] private Transform      trsTabRoot              = null;
        [SerializeField] private TableView      tableView               = null;
        [SerializeField] private RawImage       rimgDevil               = null;
        [SerializeField] private Text           txtName                 = null;
        [SerializeField] private Text           txtRace                 = null;
        [SerializeField] private IllustView     ilstView                = null;
        
        private Tab                             tab                     = null;

        public static View Create(SCDevil devil, List<SCComment> comments, Model.SortType sort, bool isDevilSimple) {
            // When opened from the simple devil view, the screen goes on the Overlay layer so it
            // sits above that view. Otherwise it uses the UI layer.
            var view = Sys.UI.Manager.Create<View>("Prefabs/DevilReview/devil_review_ui", null, "devil_review", null, isDevilSimple ? Layer.Overlay : Layer.UI, false);
            view.Setup(devil, comments, sort);
            return view;
        }

        public void Refresh(List<SCComment> comments) {
            // onCreate is set before Clear and Setup so that every cell built for the new list
            // gets its callbacks. Cells that are not ItemView are skipped.
            tableView.onCreate = (_cell, _idx) => {
                var view = _cell as ItemView;
                if(view == null) return;
                view.onDelete = (comment) => {
                    if(this.onClickDelete != null) {
                        onClickDelete(comment);
                    }
                };
                view.onDevil = (comment) => {
                    if(this.onClickDevil != null) {
                        onClickDevil(comment);
                    }
                };
                view.onLike = (comment) => {
                    if(this.onClickLike != null) {
                        onClickLike(comment);
                    }
                };
                view.onPlayer = (user_id) => {
                    if(this.onClickPlayer != null) {
                        onClickPlayer(user_id);
                    }
                };

            };
            tableView.Clear();
            // The scroll content is reset to its origin so a new list starts at the top instead of
            // at the old scroll offset.
            tableView.CachedScrollRect.content.anchoredPosition = Vector2.zero;
            tableView.Setup(comments);
        }
        public void RefreshItem(SCComment comment) {
            var items = tableView.CachedScrollRect.content.GetComponentsInChildren<ItemView>();
            // Finds the visible row with the same msg_id. If that row is scrolled out of view,
            // item is null and no row is refreshed.
            var item = Array.Find<ItemView>(items, delegate(ItemView t) {
                return t.Comment.msg_id == comment.msg_id;
            });
            if(item != null) {
                item.Refresh(comment);
            }
        }

        public void ClearText() {
            inp.text = string.Empty;
        }
        
        #region Setup
        private void Setup(SCDevil devil, List<SCComment> comments, Model.SortType sort) {
            Refresh(comments);
            // Returning '\0' makes the InputField drop the typed character. Characters that fail
            // CheckSurrogate are rejected, as is any character typed once the text already holds
            // 128 characters.
            inp.onValidateInput = (text, charIndex, addedChar) =>
            {
                if (!Peltevex.Common.Static.CheckSurrogate(addedChar)) {
                    return '\0';
                }
                if (text.Length >= 128) {
                    return '\0';
                }
                return addedChar;
            };
            // The open toggle's state is read when editing ends, not when it changes.
            inp.onEndEdit.AddListener((txt) => {
                if(this.onEndEdit != null) {
                    onEndEdit(txt, tglOpen.isOn);
                }
            } );

            var def = Context.FindDevil(devil.id);
            // If the devil has no definition, the image, illustration, name and race keep whatever
            // the prefab holds.
            if(def != null) {
                var img = Static.GetImageFilePath(Static.Icon.DevilMedium, def.img);
                ImageLoader.Request(rimgDevil, img);
                ilstView.Setup(def);
                txtName.text = def.name;
                txtRace.text = Context.FindDevilRaceName(def.race);
            }
            tab = Tab.Create(Tab.Num.Two, trsTabRoot);
            tab.SetText(0, TALVORA.Text.Manager.GetText("devil_review_sort_time"));
            tab.SetText(1, TALVORA.Text.Manager.GetText("devil_review_sort_like"));
            tab.SetTag(0, "tutorial_tgt_node_0");
            tab.SetTag(1, "tutorial_tgt_node_1");
            // The tab index is cast straight to SortType, so tab 0 (time) and tab 1 (like) must
            // match the enum's values.
            tab.onChangeTab = (idx) => {
                if(onChangeSort != null) {
                    onChangeSort((Model.SortType)idx);
                }
            };
            // Selects the tab that matches the sort passed to Create. This happens after
            // onChangeTab is wired.
            tab.SetOn((int)sort);
            
            // The entry animation is triggered last, after all content has been filled in.
            anim.SetTrigger("entry");
        }
        #endregion
    }
}
