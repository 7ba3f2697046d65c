/*
 * Builds and runs the confirmation screen for setting a magatama on a devil. Create instantiates
 * the prefab in the "magatama_set" UI group and calls Setup. Setup wires the yes and back buttons
 * to onOk and onClosed, places the magatama icon, and chooses equip or overwrite dialogue
 * depending on whether the devil already holds a magatama in that part. End and Restart only hide
 * and show the character view. The tutorial methods move a tutorial tag onto the yes button and
 * can fire a tagged button's click from code.
 */
namespace Peltevex.Scenes.Magatama.Set
{
    using System;
    using Game.Facility;
    using Common.Scene;
    using UI;
    using Common.UI;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;            

    /// <summary>
    /// MagatamaシーンSet中のView.
    /// </summary>
    public class View : Peltevex.Utility.MVC.View
    {
        // コールバックの型.
        public Action onClosed;
        public Action onOk;
        public Action<Http.Magatama.SCMagatama> onLongPressMaga;

        // private members.
        [SerializeField] private Animator anim = null;

        [SerializeField] private Button btnYes = null;
        [SerializeField] private Transform icon_root = null;
        [SerializeField] private Transform charaRoot = null;
        private CharaView charaView = null;
        [SerializeField] private Text charaTxt = null;
        [SerializeField] private GameObject goWarning = null;

        /// <summary>
        /// Viewを生成.
        /// </summary>
        /// <param name="base_devil">ベース悪魔.</param>
        /// <param name="magatama">対象マガタマ.</param>
        /// <param name="result_devil">結果悪魔.</param>
        public static View Create(Http.Devil.SCDevil base_devil, Http.Magatama.SCMagatama magatama, Http.Devil.SCDevil result_devil)
        {
			// The parent is null, and the group name matches the one the scene clears when it is
			// destroyed.
			View view = Sys.UI.Manager.Create<View>("Prefabs/Magatama/Set/magatama_set", null, "magatama_set", null, TALVORA.uGUI.Layer.UI, true);
            view.Setup(base_devil, magatama, result_devil);

            return view;
        }


        /// <summary>
        /// 非表示.
        /// </summary>
        override public void Hide()
        {
            // Only the character view is hidden. charaView stays null when charaRoot was not
            // assigned, and the check covers that case.
            if (charaView != null) {
                charaView.Hide();
            }
        }
        
        /// <summary>
        /// 表示.
        /// </summary>
        override public void Show()
        {
            if (charaView != null) {
                // Show brings the character view back, so Restart undoes what End hid.
                charaView.Show();
            }
        }

        /// <summary>
        /// 終了時の表示.
        /// </summary>
        public void End()
        {
            Hide();
        }

        /// <summary>
        /// 再出現.
        /// </summary>
        public void Restart()
        {
            Show();
        }

        /// <summary>
        /// Viewのセットアップ.
        /// </summary>
        /// <param name="base_devil">ベース悪魔.</param>
        /// <param name="magatama">対象マガタマ.</param>
        /// <param name="result_devil">結果悪魔.</param>
        private void Setup(Http.Devil.SCDevil base_devil, Http.Magatama.SCMagatama magatama, Http.Devil.SCDevil result_devil)
        {
            // ボタンを押した.
            btnYes.onClick.AddListener(() => {
                // onOk is optional, so pressing yes with nothing assigned does nothing.
                if (onOk != null) {
                    onOk();
                }
            });

            var magaView = MagaItemView.Create (magatama, icon_root, false);
            magaView.onLongPress = (Http.Magatama.SCMagatama mg) => {
                onLongPressMaga(mg);
            };

            // Example: if the devil's slot for magatama.part already holds a magatama, the screen
            // gets the overwrite line and goWarning is switched on. An empty slot keeps the equip
            // line and leaves goWarning as the prefab has it.
            Peltevex.Game.Facility.Serif.BuildupConfirm type = Serif.BuildupConfirm.MagatamaEquip;
            if (base_devil.equippedMaga (magatama.part) != null) {
                type = Peltevex.Game.Facility.Serif.BuildupConfirm.MagatamaOverride;
                goWarning.SetActive (true);
            }

            anim.SetTrigger("entry");

            // 「戻るボタン」インスタンスを生成.
            ButtonBack.Create(transform, null).onClick = () => {
                if (onClosed != null) {
                    onClosed();
                }

            };
            // メッセージ表示.
            InfoView.Create(TALVORA.Text.Manager.GetText("magatama_set_msg"), "magatama_set");

            // キャラ吹き出し.
            var serif = Serif.GetBuildupConfirm(type);
            // The same serif text goes into charaTxt and into the character view's bubble, where
            // it plays with its voice.
            charaTxt.text = serif.text;

            if (charaRoot != null) {
                charaView = CharaView.Create(
                    charaRoot,
                    TALVORA.Text.Manager.GetText("buildup_chara_name"),
                    Scenes.Buildup.Model.CharacterName,
                    "idle",
                    serif.voice,
                    serif.text,
                    CharaView.Type.Left,
                    false,
                    "drama"
                );
            }
        }

        /// <summary>
        /// チュートリアルドラマスタート.
        /// </summary>
        /// <param name="idx">開始されたドラマ文章のインデックス.</param>
        public void OnTutorialDramaStart(int idx)
        {
            // Untags every object currently tagged "tutorial_tgt_node_0", so that afterwards
            // btnYes is the only one carrying the tag. idx is not used.
            GameObject[] lst = GameObject.FindGameObjectsWithTag("tutorial_tgt_node_0");
            foreach (GameObject go in lst)
            {
                go.tag = "Untagged";
            }
            btnYes.tag = "tutorial_tgt_node_0";
        }

        /// <summary>
        /// チュートリアルのドラマ中にタッチ処理の疑似呼出し.
        /// </summary>
        /// <param name="idx">インデックス.</param>
        /// <param name="str">タグ名.</param>
        public void InvokeDramaTap(int idx, string tag)
        {
            // Finds one object with the given tag and invokes its Button click as if it were
            // tapped. Nothing happens if no object or no Button is found, and idx is not used.
            var go = GameObject.FindGameObjectWithTag(tag);
            if (go != null) {
                var btn = go.GetComponent<Button>();
                if (btn != null) {
                    btn.onClick.Invoke();
                }
            }
        }

        /// <summary>
        /// チュートリアルドラマ終了.
        /// </summary>
        /// <param name="idx">終了IDX.</param>
        public void OnTutorialDramaEnd(int idx)
        {
            // Clears the tag so btnYes no longer counts as the tutorial target.
            btnYes.tag = "Untagged";
        }
    }
}
