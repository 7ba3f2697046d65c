/*
 * Fills the facility scene's character slots and plays one speech balloon. Setup hides every
 * shadow, then starts a coroutine that loads each server character into the serialized slot whose
 * pos equals its pos_id, one character per frame. It also picks the character at position 1 as the
 * speaker. When that speaker has a non-empty message, the name and text fields are filled and a
 * second coroutine waits for the loaded view, starts the voice, and fires the balloon animator's
 * entry and out triggers around playback. OnDestroy detaches the pending load callback and stops
 * both coroutines.
 */
using System;
using System.Collections;
using Peltevex.Game;
using Peltevex.Game.PlayerInfo;
using Peltevex.Http.Facility;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TALVORA.Ab;
using TALVORA.uGUI;
using TALVORA.Common;

namespace Peltevex.Scenes.Facility
{
    public class CharasView : MonoBehaviour
    {
        [SerializeField] private Chara[] charaArray;
        [SerializeField] private GameObject goBalloon;
        [SerializeField] private Animator animBalloon;
        [SerializeField] private Text txtName;
        [SerializeField] private Text txtMsg;

        /// <summary>
        /// The speaker chosen in Setup; CueSheetName is built from its img (img "abc" gives
        /// "vo_chr_abc"), so it must be set before the balloon coroutine requests the voice.
        /// </summary>
        private SCChara talkChara;
        /// <summary>
        /// The load proxy from the latest SetupChara call; its onLoaded callback and OnDestroy both
        /// reset it to null.
        /// </summary>
        private LoadProxy proxy;
        /// <summary>
        /// Coroutine handles are kept so OnDestroy can stop them.
        /// </summary>
        private IEnumerator coroutinePlayBalloon;
        private IEnumerator coroutineSetupCharas;

        // ####################################################################################
        private string CueSheetName { get { return (talkChara == null) ? null : "vo_chr_" + talkChara.img; } }

        // ####################################################################################
        public void Setup(SCChara[] charas, SCWords words)
        {
            // A null array leaves the view untouched, shadows included.
            if(charas == null) return;

            // Shadows start hidden, and each slot's shadow is switched back on only when that
            // slot's model finishes loading.
            HideShadow();

            coroutineSetupCharas = SetupCharas(charas);
            StartCoroutine(coroutineSetupCharas);

            // Only position 1 speaks; both the serialized slot and the server character are looked
            // up by this id.
            int playPosId = 1;
            Chara playChara = Array.Find(charaArray, delegate (Chara T) { return T.pos == playPosId; });

            talkChara = Array.Find(charas, delegate (SCChara T) { return T.pos_id == playPosId; });

            // The balloon is skipped when no character sits at position 1 or the message is null
            // or empty.
            if (talkChara != null && words != null && !string.IsNullOrEmpty(words.msg)) {
                txtName.text = talkChara.name;
                txtMsg.text = words.msg;

                // Without a serialized slot at position 1, the text fields are still set but no
                // voice or balloon plays.
                if(playChara != null && talkChara != null) {
                	PlayBalloon(playPosId, words);
                }
            }
        }

        public void HideShadow()
        {
            foreach (Chara chr in charaArray)
            {
                chr.goShadow.SetActive(false);
            }
        }

        // ####################################################################################
        [Serializable]
        public class Chara
        {
            /// <summary>
            /// Matched against SCChara.pos_id. root parents the spawned view and carries the
            /// LoadProxy.
            /// </summary>
            public int pos;
            public Transform root;
            public GameObject goShadow;

            /// <summary>
            /// Stays null until loading finishes; the balloon coroutine polls it before starting
            /// the voice.
            /// </summary>
            [HideInInspector] public Peltevex.Game.Chara.View spine;
        }

        // ####################################################################################
        private IEnumerator SetupCharas(SCChara[] charas)
        {
            foreach(SCChara chara in charas) {
                // Yielding before each character spreads setup over frames, beginning the frame
                // after Setup.
                yield return null;
                SetupChara(chara);
            }
        }

        private void SetupChara(SCChara chara)
        {
            Chara chr = Array.Find(charaArray, delegate (Chara T) { return T.pos == chara.pos_id; });

            // Server characters with no matching slot are skipped.
            if(chr == null) return;

            // An existing LoadProxy on the slot root is reused, and one is added only when absent.
            proxy = chr.root.GetComponent<LoadProxy>();
            if(proxy == null) proxy = chr.root.gameObject.AddComponent<LoadProxy>();

            // When the asset arrives, the view is created under root with "facility" and "idle",
            // the shadow appears, and the shared proxy field is cleared.
            proxy.onLoaded = delegate (UnityEngine.Object obj, LoadProxy _proxy) {
                chr.spine = Peltevex.Game.Chara.View.Create(obj, chr.root, "facility", "idle", null, null, null);
                
                chr.goShadow.SetActive(true);

                proxy = null;
            };

            ProxyManager.Load(Peltevex.Game.Chara.View.GetPath(chara.img), proxy, true);
        }

        private void PlayBalloon(int pos_id, SCWords words)
        {
            Chara chr = Array.Find(charaArray, delegate (Chara T) { return T.pos == pos_id; });

            if(chr == null) return;

            coroutinePlayBalloon = PlayBalloon(chr, words);
            StartCoroutine(coroutinePlayBalloon);
        }

        private IEnumerator PlayBalloon(Chara chr, SCWords words)
        {
            yield return new WaitForSeconds(1f);

            int vo;
            // A voice string that fails to parse leaves vo at 0, giving "facility_000"; "7" gives
            // "facility_007".
            int.TryParse(words.voice, out vo);
            
            while (chr.spine == null) yield return null;

            // 吹き出し音声
            chr.spine.SetVoice("facility_" + string.Format("{0:D3}", vo), CueSheetName);

            while (!chr.spine.IsPlaying) yield return null;

            // 吹き出しON
            goBalloon.SetActive(true);
            // "entry" fires only after the voice reports it is playing, and "out" fires once
            // IsPlaying turns false.
            animBalloon.SetTrigger("entry");

            // 吹き出しOFF
            while (chr.spine.IsPlaying) yield return null;
            animBalloon.SetTrigger("out");
        }

        // ####################################################################################
        private void OnDestroy()
        {
            // Clearing onLoaded keeps a load that completes after destruction from touching
            // destroyed slots.
            if(proxy != null) {
                proxy.onLoaded = null;
                proxy = null;
            }

            if(coroutinePlayBalloon != null) {
                StopCoroutine(coroutinePlayBalloon);
                coroutinePlayBalloon = null;
            }

            if(coroutineSetupCharas != null) {
                StopCoroutine(coroutineSetupCharas);
                coroutineSetupCharas = null;
            }
        }
    }
}
