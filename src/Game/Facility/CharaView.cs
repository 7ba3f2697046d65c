/*
 * Shows a facility character beside an optional dialogue box. Create instantiates the prefab, and
 * Setup picks the left or right slot, hands the character asset to a LoadProxy and starts
 * PlayDramaTextBox. The proxy's onLoaded callback fills chr, so chr is null until the asset
 * arrives, and each use of it checks for null. PlayDramaTextBox shows txt first. When a talk text
 * was given, it waits for the box and the voice to finish, then swaps the talk text in.
 * dramaTextStart, dramaTalkText and dramaName hold that pending swap, so Show can finish it if the
 * coroutine never got there. OnDestroy detaches the load callback and stops the coroutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common;
using Peltevex.Sys.UI;
using Peltevex.Game.Drama;
using Peltevex.Utility.MVC;
using View = Peltevex.Utility.MVC.View;
using TALVORA.Ab;

namespace Peltevex.Game.Facility
{
    /// <summary>
    /// 施設ビュー
    /// </summary>
    public class CharaView : View
    {
        //-------------------------------------------------------
        // 列挙型
        //-------------------------------------------------------

        //-------------------------------------------------------
        // 宣言
        //-------------------------------------------------------

        /// <summary>
        /// どっちのタイプか
        /// </summary>
        public enum Type
        {
            Left,                   // 左
            Right,                  // 右
        }

        //--------------------
        // インスペクタ

        [SerializeField]
        GameObject goOwnerLeft;
        /// <summary>
        /// Setup activates goOwnerRight or goOwnerLeft depending on Type and does not deactivate
        /// the other, so the unchosen one keeps whatever state the prefab gives it.
        /// </summary>
        [SerializeField]
        GameObject goOwnerRight;
        /// <summary>
        /// The loaded character is created under trsCharaRootRight or trsCharaRootLeft, chosen in
        /// Setup together with the owner object.
        /// </summary>
        [SerializeField]
        Transform trsCharaRootRight;
        [SerializeField]
        Transform trsCharaRootLeft;
        [SerializeField]
        Animator animOwner;
        /// <summary>
        /// The text box is created with this transform as its root, and Show reads its child count
        /// to tell whether a text box exists to show.
        /// </summary>
        [SerializeField]
        Transform trsTextRoot;
        /// <summary>
        /// Assigned only by PlayDramaTextBox, so it stays null when the view was created with
        /// textBox set to false.
        /// </summary>
        DramaTextBox dramaTextBox;
        /// <summary>
        /// Set by the load callback once the character asset has arrived; null before that, or when
        /// the character root transform was gone at load time.
        /// </summary>
        Chara.View chr;

        /// <summary>
        /// Holds the LoadProxy only while its load is still pending.
        /// </summary>
        LoadProxy proxy = null;

        /// <summary>
        /// True while a talk text is queued but not yet on screen; whichever of PlayDramaTextBox or
        /// Show displays it clears this flag.
        /// </summary>
        bool dramaTextStart = false;

        string dramaName = string.Empty;
        string dramaTalkText = string.Empty;

        /// <summary>
        /// Kept so OnDestroy can stop the same coroutine instance that Setup started.
        /// </summary>
        IEnumerator coroutinePlayTextBox = null;

        //-------------------------------------------------------
        // メソッド
        //-------------------------------------------------------

        /// <summary>
        /// 生成する
        /// </summary>
        /// <param name="root">親とする Transform</param>
        /// <param name="name">キャラ名</param>
        /// <param name="chara">キャラPrefabのアセット名</param>
        /// <param name="voice">ボイスファイル</param>
        /// <param name="txt">メッセージ</param>
        /// <param name="type">位置</param>
        /// <param name="textGroup">文字グループ</param>
        /// <returns>キャラ配置</returns>
        public static CharaView Create(Transform root, string name, string chara, string face, string voice, string txt, Type type, bool textBox, string textGroup = "drama", string talkText = "", string talkVoice = "")
        {
            // The prefab is created on the UI layer under root, and Setup does all loading and
            // text work before the view is returned.
            CharaView v = Peltevex.Sys.UI.Manager.Create<CharaView>("Prefabs/Facility/facility_chara", root, null, null, TALVORA.uGUI.Layer.UI);
            v.Setup(name, chara, face, voice, txt, type, textBox, textGroup, talkText, talkVoice);
            return v;
        }

        /// <summary>
        /// メッセージ変更
        /// </summary>
        /// <param name="txt"></param>
        public void SetMessage(string txt)
        {
            // Needs a text box, which exists only when the view was created with textBox true.
            dramaTextBox.Clear();
            dramaTextBox.ChangeText(txt, false);
        }

        /// <summary>
        /// 入場
        /// </summary>
        public void Entry()
        {
            animOwner.SetTrigger("entry");
        }

        /// <summary>
        /// 非表示にする
        /// </summary>
        public override void Hide()
        {
            // chr is null until the character asset has loaded, so there may be no voice to stop
            // yet.
            if (chr != null)
            {
                if (chr.IsPlaying)
                {
                    chr.StopVoice();
                }
            }

            base.Hide();
            // Deactivating the object also stops any coroutine running on it, including
            // PlayDramaTextBox, which is why Show checks dramaTextStart.
            gameObject.SetActive(false);
        }

        /// <summary>
        /// 表示する
        /// </summary>
        public override void Show()
        {
            base.Show();
            gameObject.SetActive(true);

            // 入場する
            Entry();

            // A child under trsTextRoot means a text box was created; without one, Show leaves the
            // text area untouched.
            if (TransformActive(trsTextRoot))
            {
                // Still true when the talk text has not been shown yet, for instance after Hide
                // stopped PlayDramaTextBox; Show then puts it up at once and clears the queued
                // state.
                if (dramaTextStart)
                {
                    dramaTextBox.Clear();
                    dramaTextBox.Show(false);
                    dramaTextBox.ChangeText(dramaTalkText, false, 2, dramaName, 1f);
                    dramaTextBox.Show(true);
                    dramaTalkText = string.Empty;
                    dramaName = string.Empty;
                    dramaTextStart = false;
                }
                else
                {
                    dramaTextBox.Show(true);
                }
            }
        }

        /// <summary>
        /// 設定する
        /// </summary>
        /// <param name="name">キャラ名</param>
        /// <param name="chara">キャラPrefabのアセット名</param>
        /// <param name="voice">ボイスファイル</param>
        /// <param name="txt">メッセージ</param>
        /// <param name="type">位置</param>
        /// <param name="textGroup">文字グループ</param>
        void Setup(string name, string chara, string face, string voice, string txt, Type type, bool textBox, string textGroup, string talkText, string talkVoice)
        {
            // Left is the default, so any Type other than Right uses the left owner and root.
            GameObject goOwner = goOwnerLeft;

            // どっちにすべきか
            Transform charRoot = trsCharaRootLeft;
            if (type == Type.Right)
            {
                goOwner = goOwnerRight;
                charRoot = trsCharaRootRight;
            }

            goOwner.SetActive(true);

            // Each view keeps its own LoadProxy on its own object, and a new one is added
            // only when none is there.
            proxy = gameObject.GetComponent<LoadProxy>();
            if (proxy == null)
            {
                proxy = gameObject.AddComponent<LoadProxy>();
            }

            // The callback captures charRoot, face and voice from this call and receives the
            // loaded object when the asset named chara is ready.
            proxy.onLoaded = (obj, _proxy) =>
            {
                // 配置
                if (charRoot != null)
                {
                    // キャラ作成
                    chr = Peltevex.Game.Chara.View.Create(obj, charRoot, "facility" ,face);
                    chr.SetVoice(voice, Serif.CueSheetName, 0);
                }
                else
                {
                    // オブジェクトの参照が切れてる場合はロードしない
                }

                // Clearing the field marks the load as finished, so OnDestroy no longer touches
                // this proxy.
                proxy = null;
            };

            // chr is not available right after this call; it is filled in only when the callback
            // above runs.
            TALVORA.Ab.ProxyManager.Load(chara, proxy);

            if (textBox)
            {
                // The talk text is stored before the coroutine starts, because PlayDramaTextBox
                // checks dramaTalkText on its first run.
                if (!string.IsNullOrEmpty(talkText))
                {
                    dramaTextStart = true;
                    dramaTalkText = talkText;
                    dramaName = name;

                }
                coroutinePlayTextBox = PlayDramaTextBox(name, chara, face, voice, txt, type, textBox, textGroup, talkText, talkVoice);
                // StartCoroutine runs PlayDramaTextBox immediately up to its first yield, so
                // dramaTextBox already exists when Setup returns.
                StartCoroutine(coroutinePlayTextBox);
            }

            // Setup fires the entry trigger itself, and Show fires it again through Entry.
            animOwner.SetTrigger("entry");
        }

        /// <summary>
        /// Shows txt straight away. When a talk text is queued, it later replaces the text with
        /// talkText and sets talkVoice on chr.
        /// </summary>
        private IEnumerator PlayDramaTextBox(string name, string chara, string face, string voice, string txt, Type type, bool textBox, string textGroup, string talkText, string talkVoice)
        {
            // メッセージ
            dramaTextBox = DramaTextBox.CreateWithoutNextArrow(txt, false, trsTextRoot, 2, name, textGroup);
            dramaTextBox.Show(true);

            
            //ドラマを読み終わるのを待つ
            if (!string.IsNullOrEmpty(dramaTalkText))
            {
                // Waits frame by frame, first for the text box and then for the voice. A chr that
                // has not loaded yet ends the voice wait at once.
                while (dramaTextBox.IsInUpdate() || dramaTextBox.IsInAnim)
                {
                    yield return null;
                }
                //ボイス再生が終わるまで待つ
                while (chr != null && chr.IsPlaying)
                {
                    yield return null;
                }
                dramaTextBox.Clear();
                dramaTextBox.Show(false);
                dramaTextBox.ChangeText(talkText, false, 2, name, 1f);
                // The talk voice is set only when one is given and the character has loaded;
                // otherwise the voice set in the load callback stays.
                if (!string.IsNullOrEmpty(talkVoice) && chr != null)
                {
                    chr.SetVoice(talkVoice, Serif.CueSheetName, 0);
                }
                dramaTextBox.Show(true);
                dramaTalkText = string.Empty;
                dramaName = string.Empty;
                dramaTextStart = false;
            }
            else
            {
                dramaTextStart = false;
            }
        }

        /// <summary>
        /// Transform のデータがあるなら Active を true にする
        /// </summary>
        /// <param name="trn"></param>
        /// <returns>変更: true / 無変更: false</returns>
        bool TransformActive(Transform trn)
        {
            // Returns true and activates trn when it has at least one child; with no children, trn
            // is left as it is and false is returned.
            bool ret = false;

            // データがあるなら route をアクティブにする
            if (trn.childCount != 0)
            {
                ret = true;
                trn.gameObject.SetActive(true);
            }

            return ret;
        }

        /// <summary>
        /// ビューを破棄する
        /// </summary>
        void OnDestroy()
        {
            // Once onLoaded is detached, a load finishing after destruction has no callback from
            // this view left to run.
            if (proxy != null)
            {
                proxy.onLoaded = null;
                proxy = null;
            }

            if (coroutinePlayTextBox != null)
            {
                StopCoroutine(coroutinePlayTextBox);
                coroutinePlayTextBox = null;
            }
        }
    }
}
