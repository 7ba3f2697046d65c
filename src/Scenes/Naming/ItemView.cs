/*
 * One gender card on the naming screen. Create instantiates the prefab under a given parent, and
 * Setup picks the key "male" or "female", labels the card with the text for "naming_" + key (for
 * example "naming_male") and plays its entry animation. SetChara loads the character for that key
 * through a LoadProxy on the hierarchy root and builds it under trs_chara when loaded. Select and
 * Back play animations, ActiveChara shows or hides the model, and End detaches a pending load.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using SUI = Peltevex.Sys.UI;
using Ab = TALVORA.Ab;
using Text = TALVORA.Text.Manager;
using Chara = Peltevex.Game.Chara.View;

namespace Peltevex.Scenes.Naming {
    /// <summary>
    /// アイテムビュー
    /// </summary>
    public class ItemView : MonoBehaviour
    {
        /// <summary>
        /// アニメーション
        /// </summary>
        [SerializeField]
        private Animator anim = null;

        /// <summary>
        /// キャラクタートランスフォーム
        /// </summary>
        [SerializeField]
        private Transform trs_chara = null;

        /// <summary>
        /// 性別テキスト
        /// </summary>
        [SerializeField]
        private UnityEngine.UI.Text txt_gender = null;


        /// <summary>
        /// Null until the load callback has run.
        /// </summary>
        private Chara chara = null;
        private Ab.LoadProxy proxy = null;
        /// <summary>
        /// This key picks both the label text and the character asset path.
        /// </summary>
        private string txt_key = string.Empty;
        


        /// <summary>
        /// インスタンスを生成する
        /// </summary>
        /// <param name="is_male">男性か</param>
        /// <param name="trs">トランスフォーム</param>
        public static ItemView Create(bool is_male,Transform trs)
        {
            ItemView view = SUI.Manager.Create<ItemView>("Prefabs/Naming/naming_chara_item",trs,group:"Naming");
            view.Setup(is_male);

            return view;
        }

        /// <summary>
        /// 選択
        /// </summary>
        public void Select()
        {
            anim.SetTrigger("select");
        }

        /// <summary>
        /// キャラを有効にする
        /// </summary>
        /// <param name="value">結果</param>
        public void ActiveChara(bool value)
        {
            // Calls made before the model has finished loading do nothing.
            if(chara != null)
            {
                chara.gameObject.SetActive(value);
            }
        }

        /// <summary>
        /// 戻る
        /// </summary>
        public void Back()
        {
            anim.SetTrigger("back");
        }

        /// <summary>
        /// 終了時の処理
        /// </summary>
        public void End()
        {
            if(proxy != null)
            {
                // Without this, a load finishing later would still build a character and call the
                // finish action.
                proxy.onLoaded = null;
            }
        }

        /// <summary>
        /// キャラをセットする
        /// </summary>
        /// <param name="finish">完了時コールバック</param>
        public void SetChara(Action finish = null)
        {
            // Reuses the root's proxy if one exists, so cards under the same root share one proxy
            // and each call replaces its onLoaded.
            proxy = trs_chara.root.GetComponent<Ab.LoadProxy>();
            if(proxy == null)
            {
                proxy = trs_chara.root.gameObject.AddComponent<Ab.LoadProxy>();
            }

            proxy.onLoaded = (obj,_proxy)=> {
                // The model is built under trs_chara and starts in the idle animation.
                chara = Chara.Create(obj, trs_chara,"Naming", anim: "idle");

                // The finish action runs only after the model exists; the view uses it to start
                // the next card's load.
                finish?.Invoke();
            };
            Ab.ProxyManager.Load(Chara.GetPath(txt_key), proxy, true);
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="is_male">男性か</param>
        private void Setup(bool is_male)
        {
            if(is_male)
            {
                txt_key = "male";
            }
            else
            {
                txt_key = "female";
            }
            anim.SetTrigger("entry");
            txt_gender.text = Text.GetText("naming_" + txt_key);
        }
    }
}
