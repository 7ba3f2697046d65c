/*
 * Routes the Escape (back) key, or a simulated press from Entry, to the most recently mounted
 * IBackKey handler. The handler list is static and works as a stack. One BackKey component polls
 * input in Update and calls only the top handler per press.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TALVORA.Scene {
    public class BackKey : MonoBehaviour {
        private static List<IBackKey> backKeyList = new List<IBackKey>();
        private static BackKey instance;
        private static bool isInput = false;

        /// <summary>
        /// backKeyを登録する
        /// </summary>
        /// <param name="backKey"></param>
        public static void Mount(IBackKey backKey) {
            // Removing first keeps one entry per handler and moves a re-mounted handler to the
            // top.
            if (backKeyList.Contains(backKey)) backKeyList.Remove(backKey);
            backKeyList.Add(backKey);
        }

        /// <summary>
        /// backKeyを解除する
        /// </summary>
        /// <param name="backKey"></param>
        public static void Unmount(IBackKey backKey) {
            if (backKeyList.Contains(backKey)) backKeyList.Remove(backKey);
        }

        /// <summary>
        /// 入力を取得したことにして一番上のBackKeyを呼んで貰う
        /// </summary>
        public static void Entry() {
            isInput = true;
        }

        private void Awake() {
            if (instance != null) {
                // Only the first instance runs Update; later ones remove this component, not their
                // GameObject.
                Destroy(this);
            } else {
                instance = this;
            }
        }

        private void Update() {
            // A frame with any touch drops a pending Entry request and ignores the key.
            if (Input.touchCount > 0) {
                isInput = false;
            } else if (Input.GetKeyUp(KeyCode.Escape) || isInput) {
                if (backKeyList.Count > 0) {
                    var backKey = backKeyList[backKeyList.Count - 1];
                    if (backKey != null) {
                        backKey.OnBackKey();
                    } else {
                        // A null top entry is popped instead of called, and the handler below
                        // waits for the next press.
                        backKeyList.RemoveAt(backKeyList.Count - 1);
                    }
                }
                isInput = false;
            }
        }
    }
}
