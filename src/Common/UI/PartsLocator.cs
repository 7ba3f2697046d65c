/*
 * Spawns copies of a template object on a grid over time. Update waits out startDelay and then
 * accumulates time. It starts a PlayParts coroutine once when emitterRoop is 0, or once per
 * elapsed emitterRoop period otherwise, passing how late that pass is so it can catch up. Each
 * pass places rowMax*colMax positions, one per delayTime, reusing a ring of setCount slots. Each
 * instance gets its animation phase and sorting order set and is tinted by grid position.
 * Afterwards, if remove is set, the pass destroys the remaining instances, and it finally sets
 * IsDone.
 */
using UnityEngine;

namespace Peltevex.Common.UI
{
    /// <summary>
    /// パーツを指定位置に配置します
    /// ※ （指定がなければ）グリッドにそって0.x秒間隔で生成して行きます
    /// 
    /// [使い方]
    /// ・このスクリプトを、ステージ上の親ObejectにアタッチしてYUIPrefabを組み込んで、
    ///   
    /// </summary>
    public class PartsLocator
        : MonoBehaviour
    {
        [SerializeField]
        Vector3 initialPos = Vector2.zero;        // 配置初期位置

        [SerializeField]
        Vector3 move = Vector2.zero;              // 配置間隔

        [SerializeField]
        float animTime = 1f;                      // アニメーションの時間

        [SerializeField]
        GameObject parts;                         // 配置パーツ

        [SerializeField]
        Transform partsRoot;                      // 配置パーツ親Object

        [SerializeField]
        string animName;

        [SerializeField]
        int rowMax;                               // 並列数

        [SerializeField]
        int colMax;                               // 行列数

        [SerializeField]
        float skipTime;                           // 生成期間をスキップする経過時間

        [SerializeField]
        bool skipTimeOnly;                        // skipTime経過後パーツ生成しないようにします

        [SerializeField]
        float delayTime = 1f;                     // パーツを作成する間隔

        [SerializeField]
        float emitterRoop = 10f;

        [SerializeField]
        float startDelay;
        
        /// <summary>
        /// Start sets this to emitterRoop plus skipTime, so the first pass begins on the first
        /// Update after startDelay, already skipTime seconds into its timeline.
        /// </summary>
        float startTime = 10f;

        [SerializeField]
        bool remove = true;

        [SerializeField]
        float rowHeight;

        [SerializeField]
        ColorSet[] colorSet;

        int stateHash;

        bool oneTime = false;

        bool isDone = false;

        public bool IsDone { get { return isDone; } }

        public int PartsOrderInLayer { get; set; }

        void Awake()
        {
        }

        void Start()
        {
            startTime = emitterRoop;
            startTime += skipTime;
            stateHash = Animator.StringToHash(animName);

            // The template stays hidden; each instance is activated after Instantiate.
            parts.SetActive(false);
            oneTime = false;
            isDone = false;
        }

        System.Collections.IEnumerator PlayParts(float time)
        {
            int idx = 0;
            int rowCount = 0;
            int count = 0;
            Vector3 pos = initialPos;

            // Number of ring slots: instances that overlap when one spawns per delayTime and each
            // animates for animTime; animTime 1 and delayTime 0.3 give ceil(3.33) = 4.
            int setCount = Mathf.CeilToInt( animTime / delayTime );

            GameObject[] gobs = new GameObject[setCount];

            while (count < rowMax * colMax)
            {
                bool create = true;

                // With skipTimeOnly, an instance is created only once the catch-up time left is
                // below delayTime, so positions passed over while catching up stay empty.
                if (skipTimeOnly)
                {
                    if (time < delayTime)
                    {
                        create = true;
                    }
                    else
                    {
                        create = false;
                    }
                }

                if (create)
                {
                    var instance = Instantiate(parts);

                    // A reused slot's previous instance is destroyed when remove is set; otherwise
                    // only the reference is dropped.
                    if (gobs[idx] != null)
                    {
                        if (remove) { 
                            Destroy(gobs[idx]);
                        }
                        gobs[idx] = null;
                    }

                    gobs[idx] = instance;

                    instance.SetActive(true);
                    instance.transform.SetParent(partsRoot);
                    instance.transform.localScale = Vector3.one;

                    instance.transform.localPosition = pos;

                    //PPPの場合、ソートオーダーを修正
                    var spRenderes = instance.GetComponentsInChildren<SpriteRenderer>();
                    foreach( var spr in spRenderes)
                    {
                        // Every child sprite renderer takes the sorting order set through
                        // PartsOrderInLayer.
                        spr.sortingOrder = PartsOrderInLayer;
                    }

                    //SGIの場合、アニメーションを調整
                    var animator = instance.transform.GetComponentInChildren<Animator>(true);
                    if (animator)
                    {
                        // Speed 1/animTime stretches a one-second state to animTime seconds, and
                        // the normalized start lets late instances join mid-animation: animTime 2
                        // and time 0.5 start at 0.25.
                        animator.speed = 1f / animTime;
                        animator.Play(stateHash, 0, (time % animTime) / animTime);
                    }

                    if (colorSet.Length > 0)
                    {
                        var color = GetColor(pos);

                        foreach( var rs in instance.transform.GetComponentsInChildren<SkinnedMeshRenderer>())
                        {
                            rs.material.SetColor("_BaseColor", color );
                        }                        
                    }

                }

                // After rowMax placements the position returns to the row's starting x and shifts
                // in y by rowHeight minus move.y; rowMax 3 and move (10,0,0) from x 0 give 0, 10,
                // 20, then 0 on the next row.
                rowCount++;
                if (rowCount < rowMax)
                {
                    pos += (move);
                }
                else
                {
                    pos -= move * rowMax;
                    pos.x += move.x;
                    pos.y += rowHeight;
                    rowCount = 0;
                }

                count++;

                // Advances the ring slot, wrapping at setCount.
                idx++;
                idx %= setCount;

                // While the pass is still behind by more than delayTime it spends that time
                // instead of waiting, placing several instances in one frame; once caught up it
                // waits delayTime per placement.
                if( delayTime < time)
                {
                    time -= delayTime;
                } else
                {
                    time = 0;
                    yield return new WaitForSeconds(delayTime);
                    time += Time.deltaTime;
                }
            }

            if (remove)
            {
              
                // Destroys one ring slot per delayTime, starting at the next slot; destroyed
                // objects compare equal to null under Unity's equality, which is what ends this
                // loop.
                while (System.Array.Exists(gobs, ob => ob != null))
                {
                    Destroy(gobs[idx]);
                    idx++;
                    idx %= setCount;
                    yield return new WaitForSeconds(delayTime);
                }
            }   
            yield return new WaitForSeconds(0.2f);

            // Set by the first pass to finish; it is reset only in Start.
            isDone = true;
        }

        void Update()
        {
            float dt = Time.deltaTime;

            if (0 < startDelay)
            {
                startDelay -= dt;
                return;
            }

            startTime += dt;

            // With no period, exactly one pass is started.
            if (emitterRoop == 0)
            {
                if (!oneTime)
                {
                    StartCoroutine(PlayParts(startTime));
                    oneTime = true;
                }
            }
            else
            {
                // Starts one pass per whole period elapsed, each with its lateness; emitterRoop 10
                // and startTime 10.3 start one pass 0.3 seconds late and leave 0.3.
                while (emitterRoop < startTime)
                {
                    StartCoroutine(PlayParts(startTime - emitterRoop));
                    startTime -= (emitterRoop);
                }
            }
        }

        void OnDestroy()
        {
        }

        Color GetColor(Vector3 pos3)
        {
            //color
            Vector2 pos = new Vector2(pos3.x, pos3.y);

            Color[] cols = new Color[2];

            for (int i = 0; i < 2; i++)
            {
                // Reads the first two color sets; Color.Lerp clamps, so with x_min 0 and x_max
                // 100, x 25 blends a quarter of the way and x 150 gives color[1].
                float ratio = (pos.x - colorSet[i].x_min) / (colorSet[i].x_max - colorSet[i].x_min);

                cols[i]= Color.Lerp(colorSet[i].color[0], colorSet[i].color[1], ratio);
            }

            // The ratio is 1 at colorSet[0].y and 0 at colorSet[1].y; the final blend uses 1 minus
            // it, giving cols[0] at the first height and cols[1] at the second.
            float verticalRatio = (pos.y - colorSet[1].y) / (colorSet[0].y - colorSet[1].y);
            return Color.Lerp(cols[0],cols[1], 1f-verticalRatio);
        }


        /// <summary>
        /// One horizontal gradient from color[0] at x_min to color[1] at x_max, tied to height y
        /// for the vertical blend.
        /// </summary>
        [System.Serializable]
        class ColorSet
        {
            public float x_min = 0f;
            public float x_max = 0f;
            public float y = 0f;
            public Color[] color = new Color[2];
        }
    }
}
