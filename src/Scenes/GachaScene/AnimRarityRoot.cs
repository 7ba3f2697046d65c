/*
 * Plays rarity-specific entry, out and skip triggers on one Animator. The rarity must be set
 * through SetRarity before the object is enabled. OnEnable runs PlayAnim, which fires the entry
 * trigger for the rarity unless an out or skip request was deferred while the animator was
 * inactive; in that case it replays that request instead. A rarity outside 1 to 6 turns every
 * trigger into a no-op, although requests are still recorded while the animator is inactive.
 */
using UnityEngine;

namespace Peltevex.Scenes.GachaScene
{
    public class AnimRarityRoot : MonoBehaviour
    {
        // コマンドリスト
        enum PlayType
        {
            NONE = 0,
            ENTRY,
            SKIP,
            OUT,
        }

        [SerializeField]
        Animator anim;

        int rarity;
        /// <summary>
        /// Indexed directly by rarity; slot 0 is a placeholder that IsValid keeps from being used.
        /// For example, rarity 4 selects "entry_04", "out_04" and "skip_04".
        /// </summary>
        string[] rarityAnimTable = { string.Empty,
            "entry_01","entry_02","entry_03","entry_04","entry_05","entry_06",        
        };
        string[] rarityAnimOutTable = { string.Empty,
            "out_01","out_02","out_03","out_04","out_05","out_06"
        };
        string[] rarityAnimSkipTable = { string.Empty,
            "skip_01","skip_02","skip_03","skip_04","skip_05","skip_06"
        };
        
        
        private PlayType playType = PlayType.ENTRY;

        public void SetRarity(int rarity)
        {
            this.rarity = rarity;
        }

        /// <summary>
        /// 終了表示を設定する
        /// </summary>
        public void PlayAnimOut()
        {
            // anim が初期化されてなかったら保留
            if (anim != null && anim.isActiveAndEnabled)
            {
                if ( IsValid() )
                {
                    anim.SetTrigger(rarityAnimOutTable[rarity]);
                }
            }
            else
            {
                playType = PlayType.OUT;
            }
        }

        /// <summary>
        /// スキップする
        /// </summary>
        public void PlayAnimSkip()
        {
            // anim が初期化されてなかったら保留
            if (anim != null && anim.isActiveAndEnabled)
            {
                if ( IsValid() ) 
                { 
                    anim.SetTrigger(rarityAnimSkipTable[rarity]);
                }
            }
            else
            {
                playType = PlayType.SKIP;
            }
        }

        /// <summary>
        /// 次の表示に行くとき、リセットする
        /// </summary>
        public void ResetAnim()
        {
            // anim が初期化されてなかったら保留
            if (anim != null && anim.isActiveAndEnabled)
            {
                if ( IsValid() ) 
                { 
                    anim.SetTrigger("next_entry");
                }
            }
        }

        /// <summary>
        /// Animationを開始するところ
        /// </summary>
        private void PlayAnim()
        {
            switch (playType)
            {
                case PlayType.NONE:
                case PlayType.ENTRY:
                    // Every enable with nothing pending replays the entry trigger for the current
                    // rarity.
                    if(anim != null && IsValid())
                    {
                        anim.SetTrigger(rarityAnimTable[rarity]);
                    }
                    break;

                case PlayType.SKIP:
                    PlayAnimSkip();
                    playType = PlayType.NONE;
                    break;

                case PlayType.OUT:
                    PlayAnimOut();
                    playType = PlayType.NONE;
                    break;
            }
        }

        /// <summary>
        /// Accepts rarity 1 to 6, the filled slots of the three tables. 0, negative values and 7 or
        /// more are rejected.
        /// </summary>
        private bool IsValid()
        {
            if( rarity > 0 && rarity <= 6)
            {
                return true;
            }
            return false;
        }

        private void Awake()
        {
        }

        private void Start()
        {
        }

        private void Update()
        {
        }

        private void OnDestroy()
        {
        }

        // 画面がアクティブになった瞬間に呼ばれる
        private void OnEnable()
        {
            PlayAnim();
        }
    }
}
