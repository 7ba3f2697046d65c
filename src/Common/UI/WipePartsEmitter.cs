/*
 * Plays a screen transition built from many animated parts laid out in a grid. Entry starts a
 * coroutine that instantiates cellCount.x by cellCount.y parts and waits startDelay. It then fires
 * the entry trigger on the parts in batches separated by emissionInterval. Each part's
 * EventReceiver adds to a shared counter, and onEnd is raised once the counter reaches the grid
 * size. Out resets the counter, gives each part a new random speed and fires the out trigger, so
 * onEnd fires again once enough events arrive. Trigger names are hashed in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Peltevex.Common.Animation;
using System.Collections.Generic;

namespace Peltevex.Common.UI
{
    // 画面遷移演出用スクリプト
    // パーツがたくさん出て移動する　コマ送りアニメのような演出
    public class WipePartsEmitter : MonoBehaviour
    {
        [SerializeField]
        private GameObject cell;                // パーツ prefab
        [SerializeField]
        private string animatorEntryTrigger = "entry";
        [SerializeField]
        private string animatorOutTrigger;
        [SerializeField]
        private float randomAnimSpeedMin;

        [SerializeField]
        private float randomAnimSpeedMax;

        [SerializeField]
        private float emissionInterval;         // パーツが出てくる間隔（分割で出す場合利用）
        [SerializeField]
        private int emissionCount;              // パーツが一度にいくつでてくるか

        [SerializeField]
        private Transform cellsParent;          // パーツのドコにおくか
        [SerializeField]
        private Vector3 cellSize;               // パーツのサイズ

        [SerializeField]
        private Vector3 startPosition;          // パーツがどこから出始めるか
        [SerializeField]
        private Vector3 moveOffset;             // パーツがどちらにズレながら出てくるか
        [SerializeField]
        private float nextRowOffset;            // パーツが列をどれだけ下段にいくか
        [SerializeField]
        private Vector2 cellCount;              // パーツをいくつずつだすか  x * y

        [SerializeField]
        private float startDelay;               // 演出が始まるまでにどれぐらいの静止時間をいれるか
        [SerializeField]
        private bool useFripfrop;               // パーツの出方がフリップフロップ
        [SerializeField]
        private bool startFripfrop;             // フリップフロップの場合最初が上か下か　上：trueであれば上から

        /// <summary>
        /// Number of part events received since the last Entry or Out.
        /// </summary>
        private int endCount;
        private int entryTrigger;
        private int outTrigger;

        // 演出終了通知コールバック
        public System.Action onEnd;	

        // 登録パーツのAnimator
        private List<Animator> list = new List<Animator>();


        private IEnumerator EmitAll()
        {
            float xOffset = 0.0f;
            if (useFripfrop) {
                // Flip-flop shifts alternate rows left by half a cell width, so neighbouring rows
                // interleave.
                xOffset = -cellSize.x * 0.5f;
            }

            Vector3 pos = Vector3.zero;

            int count = 0;
            for (int y = 0; y < cellCount.y; y++) {
                Vector3 rowsStartPosition;
                rowsStartPosition.x = startPosition.x;
                rowsStartPosition.y = startPosition.y + y * nextRowOffset;
                rowsStartPosition.z = startPosition.z;
                pos.z = rowsStartPosition.z;

                if (useFripfrop) {
                    if (startFripfrop) {
                        // With startFripfrop set, even rows (0, 2, ...) get the shift. Otherwise
                        // odd rows do.
                        if ((y % 2) == 0) {
                            rowsStartPosition.x += xOffset;
                        }
                    } else {
                        if ((y % 2) != 0) {
                            rowsStartPosition.x += xOffset;
                        }
                    }
                }

                for (int x = 0; x < cellCount.x; x++) {
                    // Each part in a row steps by moveOffset, so rows run diagonally when its y is
                    // nonzero. For example, moveOffset (40, -5) puts the third part at row start +
                    // (80, -10).
                    pos.x = rowsStartPosition.x + (x * moveOffset.x);
                    pos.y = rowsStartPosition.y + (x * moveOffset.y);
                    InstantiateCell(pos);
                }
            }

            // Scales the batch size by frame rate. At 60 fps the factor is 0.5, so an
            // emissionCount of 4 triggers 2 parts before each wait.
            float fpsScale = (30.0f / Application.targetFrameRate);

            yield return new WaitForSeconds(startDelay);

            for (int i = 0; i < list.Count; i++) {
                list[i].SetTrigger(entryTrigger);
                count++;

                if (count >= (emissionCount * fpsScale)) {
                    count = 0;
                    yield return new WaitForSeconds(emissionInterval);
                }
            }
        }

        private void InstantiateCell(Vector3 pos)
        {
            // パーツを作成
            var obj = GameObject.Instantiate(cell, cellsParent);
            obj.transform.localPosition = pos;
            var cellAnim = obj.GetComponent<Animator>();

            // 出てくるスピードにランダム性をもたせる
            cellAnim.speed = UnityEngine.Random.Range(randomAnimSpeedMin, randomAnimSpeedMax);

            var receiver = obj.GetComponent<EventReceiver>();
            // endCount is shared by all parts, so onEnd fires on the event that brings the total
            // to x*y, and again on any later event.
            receiver.onEvent = (value) => {
                endCount++;

                // 出現していたパーツがすべて終了したら
                if (endCount >= (cellCount.x * cellCount.y)) {
                    if (onEnd != null) {
                        onEnd();
                    }
                }
            };
            list.Add(cellAnim);
        }

        // 演出 開始
        public void Entry()
        {
            endCount = 0;
            // The list is not cleared here, so parts from an earlier Entry stay in it and are
            // triggered again along with the new ones.
            if (list == null) {
                list = new List<Animator>();
            }
            StartCoroutine(EmitAll());
        }

        // 演出 終了
        public void Out()
        {
            endCount = 0;
            for (int i = 0; i < list.Count; i++) {
                // Speeds are randomized again, so parts leave at different rates than they
                // arrived.
                list[i].speed = UnityEngine.Random.Range(randomAnimSpeedMin, randomAnimSpeedMax);
                list[i].SetTrigger(outTrigger);
            }
        }

        void Start()
        {
            entryTrigger = Animator.StringToHash(animatorEntryTrigger);
            outTrigger   = Animator.StringToHash(animatorOutTrigger);
        }
    }
}
