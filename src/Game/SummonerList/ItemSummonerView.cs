/*
 * Shows one summoner card in the summoner list. Create instantiates the prefab, and Setup fills
 * the portrait and name from the SCBD found by id, then the level, exp to next level, gauge fill,
 * awakening icon and skill points. Taps and long presses are routed to onClick and onLongPress.
 * The level and gauge values come from the nested GaugeProc struct, which models an experience bar
 * between two thresholds and can step it towards a target by one twentieth of a level per call.
 * Here it is only set up once, with the current exp as both start and target.
 */
namespace Peltevex.Game.SummonerList {
	using UnityEngine;
    using UnityEngine.UI;
	using Peltevex.Common;
	using Peltevex.Common.UI;
	using Peltevex.Http.Summoner;
	using Peltevex.Sys.UI;
	using Manager = Peltevex.Sys.UI.Manager;
	using TALVORA.uGUI;

	/// <summary>
	/// サモナー表示用コンポーネント
	/// </summary>
	public class ItemSummonerView : MonoBehaviour {
		public System.Action<SCSummoner> onClick;
		public System.Action<SCSummoner> onLongPress;

		[SerializeField]
		private RawImage summonerImg = null;
		[SerializeField]
		private Animator anim = null;
		[SerializeField]
		private Text summonerName = null;
		[SerializeField]
		private Transform iconAwakenRoot = null;
        [SerializeField]
        private Text levelNum = null;
        [SerializeField]
        private Text expNextNum = null;
        [SerializeField]
        private Image expGauge = null;
        [SerializeField]
        private Text skillPoint = null;
        [SerializeField]
        private GameObject goSelectedRoot = null;
        [SerializeField]
        private GameObject goSummonerBadge = null;
        [SerializeField]
        private LongPressEvent evt = null;


        /// <summary>
        /// インスタンス生成
        /// </summary>
        public static ItemSummonerView Create(SCSummoner summoner, Transform root) {
			var view = Manager.Create<ItemSummonerView>("Prefabs/SummonerList/summoner_item", root, "summoner_list");
			view.Setup(summoner);
			return view;
		}

		public void SetVisibleSelected(bool visible){
            goSelectedRoot.SetActive(visible);
        }

        /// <summary>
        /// The badge object is optional on the prefab, so a missing reference is skipped.
        /// </summary>
        public void SetSummonerBadge(bool isBadge){
            if(goSummonerBadge != null) goSummonerBadge.SetActive(isBadge);
        }


        /// <summary>
        /// セットアップ
        /// </summary>
        private void Setup(SCSummoner summoner) {
            this.gameObject.SetActive(true);
            SCBD bd = Context.FindSummoner(summoner.id);
            // Without a matching SCBD, the portrait and name stay as on the prefab while the
            // numeric fields are still filled.
            if (bd != null) {
                //サモナー画像
                string imgFile = Static.GetImageFilePath(Static.Icon.SummonerBustup, bd.img);
                ImageLoader.Request(this.summonerImg, imgFile);

                //名前
                this.summonerName.text = bd.HN;
            }

            int beforeExp = summoner.exp;
            int currExp = beforeExp;
            int next_level = Context.GetSummonerMaxLevel(summoner.id, summoner.is_awaken);
            // The two entries are the exp thresholds at the start and end of the current level:
            // with now_lv_exp 100, next_lv_exp 50 and exp 120, the bar runs from 100 to 150, Next
            // shows 30 and the fill is 0.4.
            int[] lvupex = new int[] { summoner.now_lv_exp, summoner.now_lv_exp + summoner.next_lv_exp };
            // smnGaugeProc is a struct field, so Setup and the reads below act on the stored value
            // itself, not on a copy.
            this.smnGaugeProc.Setup(summoner.level, currExp, currExp, lvupex, next_level);

            //Lv表示
            this.levelNum.text = this.smnGaugeProc.Level.ToString();
            if (this.expNextNum != null)
            {
                this.expNextNum.text = this.smnGaugeProc.Next.ToString();
            }

            this.expGauge.fillAmount = this.smnGaugeProc.CurrAmount();

            //覚醒表示
            if (this.iconAwakenRoot != null)
            {
                this.iconAwakenRoot.gameObject.SetActive(summoner.is_awaken);
            }

            //スキルポイント
            this.skillPoint.text = summoner.skl_p.ToString();


            //クリック時のイベント
            this.evt.onClick.RemoveAllListeners();
            this.evt.onClick.AddListener(() =>
            {
                if (this.onClick != null)
                {
                    this.onClick(summoner);
                }
            });
            this.evt.onLongPress.RemoveAllListeners();
            this.evt.onLongPress.AddListener(() =>
            {
                if (this.onLongPress != null)
                {
                    this.onLongPress(summoner);
                }
            });


            // A new card always starts unselected and without the badge; LineView sets the badge
            // afterwards.
            this.SetVisibleSelected(false);
            this.SetSummonerBadge(false);

            //アニメーションセット
            anim.SetTrigger("entry");
		}

        /// <summary>
        /// Experience bar state for one summoner. min and max bound the current level, Curr is the
        /// shown exp and To the target. Each Proc call moves Curr one step towards To and rolls
        /// over to the next pair of thresholds in next when a level fills.
        /// </summary>
        public struct GaugeProc
        {

            public int Level;
            public float Curr;
            public float To;
            private int[] next;
            private float min;
            private float max;
            private int idx;
            private float diff;
            private int initVal;
            private int maxLevel;

            public bool IsLevelUp;
            public bool IsEnd;

            public int DiffValue;

            public void Setup(int _level, int _curr, int _to, int[] _next, int _maxLevel)
            {
                // A null threshold array marks the gauge as finished and leaves every other field
                // at its previous value.
                if (_next == null)
                {
                    IsEnd = true;
                    return;
                }

                this.Level = _level;
                this.Curr = _curr;
                this.To = _to;
                this.next = _next;
                this.DiffValue = _to - _curr;
                this.initVal = _curr;
                this.maxLevel = _maxLevel;
                this.idx = 0;
                this.min = next[idx];
                this.max = next[idx + 1];
                // One twentieth of the level span, so filling a whole level takes 20 Proc calls.
                this.diff = (max - min) / 20;
                this.IsLevelUp = false;
                this.IsEnd = false;

                // At or past the maximum level the gauge starts finished, though Level, min and
                // max are still set for display.
                if (maxLevel <= Level)
                {
                    this.IsEnd = true;
                    return;
                }
            }

            public void Proc()
            {
                if (IsEnd)
                {
                    return;
                }

                this.Curr += diff;
                if (To <= Curr)
                {
                    //レベルアップしていない
                    //次のレベルでもない
                    //Nextのレベルアップなので
                    Curr = To;
                    IsEnd = true;
                    // Reaching the target exactly on a threshold still counts as a level-up, with
                    // the bar shown empty at the new level.
                    if (max <= Curr)
                    {
                        //1レベル分あがる
                        //バーはリセットするのでここでレベルアップ
                        idx++;
                        min = next[idx];
                        max = next[idx + 1];
                        Curr = min;
                        IsLevelUp = true;
                        Level++;
                    }
                }
                else if (max <= Curr)
                {
                    //1レベル分あがる
                    //バーはリセットするのでここでレベルアップ
                    idx++;
                    min = next[idx];
                    max = next[idx + 1];
                    Curr = min;
                    IsLevelUp = true;
                    Level++;

                    //レベルがMAXにいったら終了させる
                    if (maxLevel <= Level)
                    {
                        IsEnd = true;
                    }
                }
            }

            public int Plus
            {
                // Exp gained since Setup, truncated to an int.
                get { return (int)(Curr - initVal); }
            }

            public int Next {
                get { return (int)(max - Curr); }
            }

            public float CurrAmount() {
                // When Curr sits on max, the gauge reports full instead of computing the ratio.
                if (Next == 0) {
                    return 1;
                }
                return Mathf.Clamp01((Curr - min) / (max - min));
            }
            public float UpAmount()
            {
                if (Next == 0)
                {
                    return 1;
                }
                // Same ratio as CurrAmount, but for the target value To.
                return Mathf.Clamp01((To - min) / (max - min));
            }
        }

        private GaugeProc smnGaugeProc;

    #region MONO_BEHAVIOUR
        /// <summary>
        /// スクリプトが登録された Game オブジェクトがアクティブになった時に呼び出されます
        /// </summary>
        void Awake() {
		}


		/// <summary>
		/// 最初のフレームの更新が始まる直前
		/// </summary>
		void Start() {
		}


		/// <summary>
		/// 毎フレーム呼び出されます
		/// </summary>
		void Update() {
		}


		/// <summary>
		/// このオブジェクトにアタッチされている Collider が破壊の為に無効とされた時に送られます
		/// </summary>
		void OnDestroy() {
		}
		#endregion
	}
}
