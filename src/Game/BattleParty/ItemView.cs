/*
 * Builds one battle-party panel from a prefab and binds it to a party: summoner portrait, name and
 * level, the devil slots, an optional friend helper devil, party-switch toggles, and limit and
 * lock markers. Create picks the one-party or two-party prefab and calls Setup. Setup wires the
 * buttons and long-press events to the public callback fields, then calls RefreshDevils to build
 * or reuse the DevilView in each slot. RefreshDevils can be called again later with a new party to
 * update the slots in place. Every handler reads its callback field only when tapped, so callbacks
 * assigned after Create still take effect.
 */
using TALVORA.uGUI;

using System;

using UnityEngine;
using UnityEngine.UI;

using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Game.Battle;
using Peltevex.Game.Devil;
using Peltevex.Game.Party;
using Peltevex.Http.Devil;
using Peltevex.Http.Party;
using Peltevex.Http.Summoner;
using Peltevex.Sys.UI;
using Manager = Peltevex.Sys.UI.Manager;


namespace Peltevex.Game.BattleParty
{
    /// <summary>
    /// バトルパーティビュー情報.
    /// </summary>
    public class ItemView : MonoBehaviour
    {
        public Action<Party.Model.Party> onChange;    // 編成変更コールバック
        public Action<Party.Model.Party> onInfo;    // パーティ情報コールバック
        public Action<SCSummoner> onClickSummoner;          // サモナータップ処理
        public Action<SCSummoner> onLongPressSummoner;      // サモナー長押し処理
        public Action<int, int, SCDevil> onClickDevil;      // 悪魔タップ処理 onClickDevil(pos, summuner_id, devil)
        public Action<SCDevil, Party.Model.Party> onLongPressDevil;     // 悪魔長押し処理
        public Action<SCHelper> onClickHelper;              // フレンド悪魔タップ処理
        public Action<SCHelper> onLongPressHelper;          // フレンド悪魔長押し処理
        public Action<int> onClickPartyIndex;               // 編成タップ処理 idx: d_master_party_ser.idxその他パーティ数より小さい数.

        /// <summary>
        /// プロパティ.
        /// </summary>
        private DevilView[] devilViewArray = new DevilView[4]{ null, null, null, null };            // 悪魔ビューリスト
        /// <summary>
        /// Shown only when Setup receives idx 0; goChangeR is the same for idx 1.
        /// </summary>
        [SerializeField] private GameObject goChangeL = null;
        [SerializeField] private Button btnChangeL = null;          // 編成変更ボタン
        [SerializeField] private GameObject goChangeR = null;
        [SerializeField] private Button btnChangeR = null;          // 編成変更ボタン
        /// <summary>
        /// Toggled by SetActiveInfoButton; btnInfo forwards the bound party to onInfo.
        /// </summary>
        [SerializeField] private GameObject goInfo = null;
        [SerializeField] private Button btnInfo = null;             // 編成確認ボタン
        [SerializeField] private LongPressEvent evtSummoner = null; // サモナータップイベント
        [SerializeField] private RawImage rimgSummoner = null;      // サモナー画像
        [SerializeField] private Text txtSummonerLv = null;         // サモナーレベル
        [SerializeField] private Text txtSummonerName = null;       // サモナー名
        [SerializeField] private GameObject go_smn_awk = null;      // 探索スキル習得中
        /// <summary>
        /// Parent transform for each slot's DevilView, indexed by slot position, so the prefab
        /// needs one root per party devil slot.
        /// </summary>
        [SerializeField] private Transform[] trsDevilArray = null;  // 悪魔ビュールート
        /// <summary>
        /// Receives the entry trigger at the start of every Setup, even when the party is null.
        /// </summary>
        [SerializeField] private Animator anim = null;              // アニメーター
        /// <summary>
        /// Hidden when Setup gets disableHelper; the friend devil info below is still filled when a
        /// helper is given.
        /// </summary>
        [SerializeField] private GameObject goHelper = null;      // ヘルパー
        [SerializeField] private GameObject goFriendDevilInfo = null;      // フレンド悪魔情報
        [SerializeField] private RawImage rimgFriendDevil = null;   // フレンド悪魔画像
        [SerializeField] private Text txtFriendDevilLv = null;  // フレンド悪魔レベル
        [SerializeField] private Text txtFriendDevilLvLabel = null;  // フレンド悪魔レベルラベル
        [SerializeField] private LongPressEvent evtFriend = null;   // フレンド悪魔長押し
        [SerializeField] private BattleSpeedView bsView = null;     // バトルスピード
        /// <summary>
        /// Activated by Setup when Context.IsLock(3) is true and the view is not in tutorial edit
        /// mode.
        /// </summary>
        [SerializeField] private GameObject goLock = null;            // わかってる人限定ロック
        [SerializeField] private Transform trsTutHelperRoot = null; // チュートリアルハート
        [SerializeField] private Transform trsTutDevilRoot = null; // チュートリアルハート
        [SerializeField] private Transform trsTutPartyRoot = null;  // チュートリアル指差し[パーティ編成]
        [SerializeField] private IllustView ilstView = null;        // 悪魔画像
        /// <summary>
        /// Shown or hidden through SetgoLimit; tapping evt_limit shows the party_limit_tap text as
        /// fly text.
        /// </summary>
        [SerializeField] private GameObject go_limit = null;        // 戦力制限ステージ用タブ
        [SerializeField] private LongPressEvent evt_limit = null;   // 戦力制限ステージ用タブ
        /// <summary>
        /// One party-switch slot: the toggle selects the party and the text shows that party's idx.
        /// </summary>
        [Serializable]
        public class PartyIndex
        {
            public Toggle tgl;
            public Text txt;
        }
        /// <summary>
        /// Filled up to the smaller of its length and party.data.Length; slots beyond that keep
        /// their prefab state.
        /// </summary>
        [SerializeField] private PartyIndex[] partyIndex = null;
        [SerializeField] private GameObject goPartyIndex = null;

        /// <summary>
        /// プロパティ.
        /// </summary>
        public Transform TrsTutHelperRoot { get { return trsTutHelperRoot; } }
        public Transform TrsTutDevilRoot { get { return trsTutDevilRoot; } }
        public Transform TrsTutPartyRoot { get { return trsTutPartyRoot; } }
        /// <summary>
        /// Needs at least one PartyIndex entry; the first toggle's transform is the tutorial
        /// pointer target.
        /// </summary>
        public Transform TrsTutMultiEditRoot { get { return partyIndex[0].tgl.transform; } }

        /// <summary>
        /// インスタンスの生成.
        /// </summary>
        /// <param name="party">Party.</param>
        /// <param name="root">Parent.</param>
        public static ItemView Create(
            Party.Model.Party party,
            Party.Model.Party otherParty,
            SCHelper helper,
            bool disableHelper,
            int partyNum,
            int idx,
            bool isIgtEdit,
            Transform root,
            int limit_grade = 0,
            int[] limit_races = null
        )
        {
            // Only partyNum 1 or 2 selects a prefab path, one layout per party count.
            string prefab = null;
            if (partyNum == 1)
            {
                prefab = "Prefabs/BattleParty/battle_party_view_one";
            }
            else if (partyNum == 2)
            {
                prefab = "Prefabs/BattleParty/battle_party_view_two";
            }
            // 生成
            var view = Manager.Create<ItemView>(
                prefab,
                root,
                "battle_party"
            );

            // Setup runs before the caller can assign callbacks, which works because every handler
            // reads its callback field at tap time.
            view.Setup(party, otherParty, helper, disableHelper, idx, isIgtEdit, limit_grade, limit_races);

            return view;
        }

        public void SetActiveInfoButton(bool active)
        {
            if (goInfo != null)
            {
                goInfo.gameObject.SetActive(active);
            }
        }

        public void SetgoLimit(bool is_active)
        {
            if (go_limit != null)
            {
                go_limit.SetActive(is_active);
            }
        }

        /// <summary>
        /// 悪魔の再設定.
        /// </summary>
        /// <param name="isIgtEdit">true: チュートリアルバトルかつ編成モード</param>
        public void RefreshDevils(Party.Model.Party party, Party.Model.Party otherParty, bool isIgtEdit = false, int limitGrade = 0, int[] limitRaces = null)
        {
            // orders holds devil uniq values in sorted order, and findOrder turns a devil's
            // position into a 1-based number: with orders [12, 5, 9] a devil with uniq 5 gets 2.
            // An empty slot gets 0, and so does a uniq missing from the list, because FindIndex
            // returns -1.
            var orders = Battle.Common.SortOrder(party.Devils);
            Func<SCDevil, int> findOrder = (_devil) =>
            {
                if (_devil == null) { return 0; }
                return orders.FindIndex(_elm => _elm == _devil.uniq) + 1;
            };
            // findMulti reports whether a devil with the same uniq also sits in otherParty. It is
            // false when there is no other party or the slot is empty.
            Func<SCDevil, bool> findMulti = (_devil) =>
            {
                if (otherParty == null) { return false; }
                if (_devil == null) { return false; }
                var bl = false;
                for (int i = 0; i < otherParty.Devils.Length; i++)
                {
                    if (otherParty.Devils[i] == null) { continue; }
                    if (otherParty.Devils[i].uniq != _devil.uniq) { continue; }
                    bl = true;
                }
                return bl;
            };

            // Walks every slot of party.Devils, null ones included, so an empty slot still gets
            // its view set up. The same index is used for devilViewArray, which has four entries,
            // and for trsDevilArray.
            for (int i = 0; i < party.Devils.Length; i++)
            {
                //悪魔情報
                var _d = party.Devils[i];
                var order = findOrder(_d);
                var multi = findMulti(_d);

                var isLimit = false;
                if (_d != null)
                {
                    // The master devil record supplies grade and race for the limit checks;
                    // without a record, isLimit stays false.
                    Http.Devil.SCBD devil_data = Context.FindDevil(_d.id);
                    if (devil_data != null)
                    {
                        // A limitGrade of 0 or less means no grade cap. Example: with limitGrade
                        // 3, a grade 4 devil is limited and a grade 3 devil is not.
                        if (limitGrade > 0)
                        {
                            isLimit = (devil_data.grade > limitGrade);
                        }
                        // The race check runs after the grade check and adds to isLimit. When
                        // both limits are given, a devil must meet both.
                        if (limitRaces != null)
                        {
                            isLimit = isLimit || !Array.Exists(limitRaces, t => t == devil_data.race); 
                        }
                    }
                }

                //悪魔ビュー生成
                if (devilViewArray[i] == null)
                {
                    // The view is created under its slot root on the first call and reused through
                    // Setup afterwards, so repeated refreshes add no objects.
                    devilViewArray[i] = DevilView.Create(_d, i, order, multi, isIgtEdit, trsDevilArray[i], isLimit);
                }
                else
                {
                    devilViewArray[i].Setup(_d, i, order, multi, isIgtEdit, isLimit);
                }

                // Handlers are reassigned on every refresh so they capture the latest party.
                // onClickDevil gets the slot position, this party's summoner id and the devil.
                devilViewArray[i].onClick = (_pos, _devil) =>
                {
                    if (onClickDevil != null)
                    {
                        onClickDevil(_pos, party.summoner.id, _devil);
                    }
                };

                devilViewArray[i].onLongPress = (_devil) =>
                {
                    if (onLongPressDevil != null)
                    {
                        onLongPressDevil(_devil, party);
                    }
                };
            }

            // The battle speed display is set up from the same party.
            this.bsView.Setup(party);
        }

        public void SetActivePartyIndex(bool value)
        {
            // goPartyIndex must be assigned in the prefab, as it is used without a null check.
            goPartyIndex.SetActive(value);
        }

        /// <summary>
        /// セットアップ.
        /// </summary>
        /// <param name="party">Party.</param>
        private void Setup(Party.Model.Party party, Party.Model.Party otherParty, SCHelper helper, bool disableHelper, int idx, bool isIgtEdit, int limit_grade, int[] limit_races)
        {
            // The entry animation starts before the null check, so a null party still animates in
            // but gets no bindings or data.
            anim.SetTrigger("entry");

            if (party == null)
            {
                return;
            }

            //編成変更用
            if (idx == 0)
            {
                // idx 0 uses the left change button and idx 1 the right; any other value activates
                // neither.
                goChangeL.SetActive(true);
                // Listeners are cleared before adding, so running Setup again does not stack
                // handlers on the button.
                btnChangeL.onClick.RemoveAllListeners();
                btnChangeL.onClick.AddListener(() =>
                {
                    if (onChange != null)
                    {
                        onChange(party);
                    }
                });
            }
            else if (idx == 1)
            {
                goChangeR.SetActive(true);
                btnChangeR.onClick.RemoveAllListeners();
                btnChangeR.onClick.AddListener(() =>
                {
                    if (onChange != null)
                    {
                        onChange(party);
                    }
                });
            }

            //編成確認用
            btnInfo.onClick.RemoveAllListeners();
            btnInfo.onClick.AddListener(() =>
            {
                if (onInfo != null)
                {
                    onInfo(party);
                }
            });

            //サモナー情報
            evtSummoner.onClick.RemoveAllListeners();
            evtSummoner.onClick.AddListener(() =>
            {
                if (onClickSummoner != null)
                {
                    onClickSummoner(party.summoner);
                }
            });

            evtSummoner.onLongPress.RemoveAllListeners();
            evtSummoner.onLongPress.AddListener(() =>
            {
                if (onLongPressSummoner != null)
                {
                    onLongPressSummoner(party.summoner);
                }
            });

            // Portrait and name come from the master summoner record and are left as they are when
            // it is not found. The awaken mark and level below come from party.summoner directly.
            var _s = Context.FindSummoner(party.summoner.id);
            if (_s != null)
            {
                ImageLoader.Request(
                    rimgSummoner,
                    Static.GetImageFilePath(Static.Icon.SummonerTall, _s.img)
                );

                txtSummonerName.text = _s.HN;
            }

            //探索スキル習得中
            go_smn_awk.SetActive(party.summoner.is_awaken);

            //サモナーレベル
            txtSummonerLv.text = party.summoner.level.ToString();

            //悪魔情報
            RefreshDevils(party, otherParty, isIgtEdit, limit_grade, limit_races);

            //ヘルパー情報
            if (disableHelper)
            {
                // disableHelper only hides the helper object; the friend data below is still
                // applied when a helper exists.
                goHelper.SetActive(false);
            }
            // A helper counts only when it has friend data, whose helper field is the devil to
            // show; otherwise the friend info panel is hidden.
            if (helper != null && helper.friend != null)
            {
                var _h = helper.friend.helper;

                goFriendDevilInfo.SetActive(true);

                // Image and illustration need the master devil record; level and level color come
                // straight from the helper.
                var _d = Context.FindDevil(_h.id);
                if (_d != null)
                {
                    string filePath = Static.GetImageFilePath(Static.Icon.DevilMedium, _d.img);
                    ImageLoader.Request(
                        rimgFriendDevil,
                        filePath
                    );

                    ilstView.Setup(_d);
                }

                txtFriendDevilLv.text = _h.lv.ToString();
                // The level color depends on both level and rarity, and the "Lv" label reuses it.
                txtFriendDevilLv.color = Game.Devil.Model.GetLevelColor(_h.lv, _h.rarity);
                txtFriendDevilLvLabel.color = txtFriendDevilLv.color;

                // Taps pass the whole helper, not only its devil.
                evtFriend.onClick.AddListener(() =>
                {
                    if (onClickHelper != null)
                    {
                        onClickHelper(helper);
                    }
                });

                evtFriend.onLongPress.AddListener(() =>
                {
                    if (onLongPressHelper != null)
                    {
                        onLongPressHelper(helper);
                    }
                });
            }
            else
            {
                goFriendDevilInfo.SetActive(false);
            }

            //わかってる人ロックです
            if (Context.IsLock(3) == true && isIgtEdit == false)
            {
                // goLock is optional in the prefab, hence the null check.
                if (goLock != null)
                {
                    goLock.SetActive(true);
                }
            }

            //戦力制限ステージのタブ
            if (evt_limit != null)
            {
                evt_limit.onClick.RemoveAllListeners();
                evt_limit.onClick.AddListener(() =>
                {
                    // Tapping the limit tab only shows a notice; it changes no state.
                    Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("party_limit_tap"));
                });
            }

            //その他パーティ
            for (int i = 0; i < partyIndex.Length && i < party.data.Length; i++)
            {
                // Copied into a local per iteration, so each toggle's listener forwards its own
                // party idx rather than a shared loop value.
                int __idx = party.data[i].idx;
                // party.Current is compared with a data entry's idx, not with the slot index. The
                // matching toggle is switched on before its new listener is added, so marking the
                // current party does not call onClickPartyIndex.
                if (__idx == party.Current)
                {
                    partyIndex[i].tgl.isOn = true;
                }

                partyIndex[i].tgl.onValueChanged.RemoveAllListeners();
                partyIndex[i].tgl.onValueChanged.AddListener((_value) =>
                {
                    // Only a toggle turning on forwards its idx; a toggle turning off sends
                    // nothing.
                    if (_value)
                    {
                        if (onClickPartyIndex != null)
                        {
                            onClickPartyIndex(__idx);
                        }
                    }
                });

                // The label shows the same idx that onClickPartyIndex receives.
                partyIndex[i].txt.text = party.data[i].idx.ToString();
            }
        }
    }
}
