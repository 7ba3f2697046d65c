/*
 * Builds the devil advice popup from one advice record. Create maps adv.type to a prefab and a
 * character animation and creates the view in the "devil_advice" UI group. Setup then wires the
 * buttons, the transition items and the animation event. Close only plays the "out" animation; the
 * animator event later destroys the object and fires onClosed. Help and transition clicks go to
 * onHelp and onTrans, which are read at click time, so owners can assign them after Create
 * returns.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

using TALVORA.uGUI;
using TALVORA.Ab;

using Peltevex.Common;
using Peltevex.Common.Animation;
using Peltevex.Game.Chara;
using Peltevex.Http.Devil;
using Peltevex.Utility.MVC;
using Peltevex.Sys.UI;

namespace Peltevex.Scenes.Devil.Advice {
    public class View : Peltevex.Utility.MVC.View {
        public Action onClosed;
        public Action<SCDevilTransition> onTrans;
        public Action<string> onHelp;

        [SerializeField] Transform trsCharaRoot = null;
        [SerializeField] Animator anim = null;
        [SerializeField] EventReceiver evtAnim = null;
        
        [SerializeField] Button btnClose = null;
        [SerializeField] Button btnHelp = null;

        [SerializeField] Transform trsContentRoot = null;

        /// <summary>
        /// Types 0 to 10 each pick one prefab, and any other type returns null, so callers must
        /// check the result. For example, type 3 gives "Prefabs/Devil/Advice/devil_advice_lvup"
        /// with the "idle" animation.
        /// </summary>
        public static View Create(SCDevilAdvice adv) {
            var path = "Prefabs/Devil/Advice/";
            // Only type 0 overrides this, with "face_01"; every other case keeps "idle".
            var dsCharacterAnim = "idle";
            switch (adv.type) {
                case 0: //観察完了
                    path += "devil_advice_complete";
                    dsCharacterAnim = "face_01";
                    break;
                case 1: //覚醒（不可）
                    path += "devil_advice_awake_inpossible";
                    break;
                case 2: //覚醒（可）
                    path += "devil_advice_awake_possible";
                    break;
                case 3: //レベルアップ可
                    path += "devil_advice_lvup";
                    break;
                case 4: //進化可
                    path += "devil_advice_evolve";
                    break;
                case 5: //魔玉装備可
                    path += "devil_advice_magatama_equip";
                    break;
                case 6: //魔玉セット効果変更可
                    path += "devil_advice_magatama_set_effect";
                    break;
                case 7: //魔玉強化可
                    path += "devil_advice_magatama_enhance";
                    break;
                case 8: //スキルポイント取得可
                    path += "devil_advice_skill_point";
                    break;
                case 9: //スキル習得可
                    path += "devil_advice_skill_learn";
                    break;
                case 10: //レアリティ向上
                    path += "devil_advice_magatama_rarity";
                    break;
                default: return null;
            }
            // The "devil_advice" group lets the advice scene clear every such view in one call
            // when it is destroyed.
            var view = Sys.UI.Manager.Create<View>(path, null, "devil_advice");

            view.Setup(adv, dsCharacterAnim);

            return view;
        }

        /// <summary>
        /// Does not destroy the view; destruction happens in the evtAnim handler set up in Setup.
        /// </summary>
        public void Close() {
            anim.SetTrigger("out");
        }

        private void Setup(SCDevilAdvice adv, string charaAnim) {
            if (btnClose != null) {
                btnClose.onClick.AddListener(Close);
            }

            if (btnHelp != null) {
                btnHelp.onClick.AddListener(() => {
                    // onHelp is read when the button is clicked, so a handler assigned after
                    // Create still receives adv.url.
                    if (onHelp != null) {
                        onHelp(adv.url);
                    }
                });
            }

            // Any event from evtAnim, whatever its value, destroys the view and then calls
            // onClosed.
            evtAnim.onEvent = (_value) => {
                Destroy(gameObject);

                if (onClosed != null) {
                    onClosed();
                }
            };

            // When there are no transitions or no content root, no items are created.
            if (adv.trns != null && null != trsContentRoot) {
                for(int i = 0; i < adv.trns.Length; i++) {
                    var item = ItemView.Create(adv.trns[i], trsContentRoot);
                    // Each item passes its own transition to onTrans when clicked.
                    item.onClick = (trns) => {
                        if(null != onTrans) {
                            onTrans(trns);
                        }
                    };
                }
            }

            var proxy = gameObject.AddComponent<LoadProxy>();
            proxy.onLoaded = (_obj, _proxy) => {
                // If there is no character root, the loaded object is not placed anywhere.
                if (trsCharaRoot == null) return;
                Game.Chara.View.Create(_obj, trsCharaRoot, "devil_advice", charaAnim);
            };
            ProxyManager.Load("spn_chr_himika.prefab", proxy);

            // The entry animation is triggered last, after every listener and handler is in place.
            anim.SetTrigger("entry");
        }
    }
}
