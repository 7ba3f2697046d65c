/*
 * Extends the shared devil list model with the awaken screen's server data and state. Initialize
 * stores the response and tutorial info, then sets up the list with Order sort, descending,
 * filtered by race. The membership checks look up uniq values in the response's party, helper,
 * dungeon and defence data, and the tutorial flags depend only on igt and its id. FindDevil and
 * AwakenEnable replace the base versions. ResetAwaken passes spent materials to SubAwakeItem,
 * copies the saved devil back over its list entry, and clears the selected and result devils.
 */
using System.Collections.Generic;
using UnityEngine;
using Peltevex.Http.Awaken;
using Peltevex.Http.Devil;
using Peltevex.Http.DevilSkill;
using Peltevex.Http.Prize;
using Peltevex.Http.Tutorial;
using Peltevex.Game.DevilList;
using Peltevex.Game.PlayerInfo;
using Http = Peltevex.Http;
using Peltevex.Common;
using System;
using Peltevex.Http.Item;

namespace Peltevex.Scenes.Awaken
{
    public class Model : Game.DevilList.Model
    {
        //サーバーから受け取ったデータ
        private AwakenResponse res;

        //「覚醒」を行うデビルとその覚醒結果
        public SCDevil base_devil;
        public SCDevil result_devil;

        public SCDevil updateDevil;     // デビル詳細から帰ってきた時に、母数になったデビルが変更されていた場合に更新する必要がある

        public static readonly int INGAME_AWAKEN = 304;
        public static readonly int INGAME_AWAKEN_NO_ITEM = 313;

        public static readonly float DEVIL_PARAMETER_MAX = 256;
        public static Color COLOR_NOT_ENOUGH = Color.red;

        // チュートリアルを誘導するデビル
        public long initialBaseDevilUniq;
        /// <summary>
        /// Returns null when no guide uniq is set (0), when it is missing from the current devils
        /// list, when it is in a dungeon party, or when it is already awakened; otherwise it
        /// returns that devil.
        /// </summary>
        public SCDevil InitialBaseDevil
        {
            get
            {
                if (initialBaseDevilUniq == 0)
                {
                    return null;
                }

                var devil = devils.Find(t => t.uniq == initialBaseDevilUniq);

                if (devil == null)
                {
                    return null;
                }

                // 迷宮デビルは対象外
                if (isGateDungeon(initialBaseDevilUniq))
                {
                    return null;
                }

                if (devil.is_awk == true)
                {
                    // 対象デビルが覚醒済みであるか
                    return null;
                }

                return devil;
            }
        }


        //チュートリアル中か
        public bool isTutorial
        {
            get
            {
                return igt != null;
            }
        }

        //チュートリアル中(素材あり)か
        public bool isAwakenTutorial
        {
            get
            {
                return igt != null && igt.id == INGAME_AWAKEN;
            }
        }

        //チュートリアル中(素材なし)か
        public bool isNoItemTutorial
        {
            get
            {
                return igt != null && igt.id == INGAME_AWAKEN_NO_ITEM;
            }
        }

        // 覚醒スクロールの所持数
        public int scrollNum
        {
            get
            {
                return Game.PlayerInfo.Model.GetAwakeItem(4200); 
            }
        }

        /// <summary>
        /// Reads res, so it is valid only after Initialize.
        /// </summary>
        public float AwakenBonus { get { return res.awaken_bonus; } }

        // ==================================
        // 処理
        // ==================================
        public void Initialize(AwakenResponse _res)
        {
            res = _res;

            // igt drives isTutorial, isAwakenTutorial and isNoItemTutorial, so those flags are
            // only meaningful after this line.
            igt = _res.igt;

            Initialize("awaken", Sort.Order, Order.Descend, Filter.Race);
        }

        // デビルのバックアップを元に戻す
        public void ResetAwaken(SCDevil devil, bool useScroll)
        {
            //使った素材を戻す
            if (devil != null)
            {
                // With a scroll, one item 4200 is passed to SubAwakeItem; otherwise each material
                // listed in the devil's BD is passed with its count.
                if (useScroll)
                {
                    Game.PlayerInfo.Model.SubAwakeItem(new SCItem() { id = 4200, num = 1 });
                }
                else
                {
                    var bd = devil.BD;
                    foreach (var item in bd.awake_items)
                    {
                        Game.PlayerInfo.Model.SubAwakeItem(new SCItem() { id = item.id, num = item.num });
                    }
                }

                //覚醒実行前のデビルをモデル内のデビル一覧から比較して確認
                //同一のデビルを変更する
                devil.copyTo(FindDevil(devil.uniq));
            }

            // Both selections are cleared even when devil is null.
            base_devil = null;
            result_devil = null;
        }

        // ゲームに戻ったりした時にサーバーに結果報告
        public void Finish()
        {
        }

        // パーティに入っているデビルかどうか
        public bool isInParty(long uniq)
        {
            foreach (var partyUniq in res.parties)
            {
                if (partyUniq == uniq)
                {
                    return true;
                }
            }

            return false;
        }

        public bool isHelper(long uniq)
        {
            return res.helper == uniq;
        }

        public bool isAwaken(long uniq)
        {
            var isTrue = true;

            // FindDevil returns null for an unknown uniq, so the uniq must exist in OrgDevils or
            // this line throws.
            return FindDevil(uniq).is_awk == isTrue;
        }

        // 迷宮デビルかどうか
        public bool isGateDungeon(long uniq)
        {
            foreach (var dungeonUniq in res.dungeon_parties)
            {
                if (dungeonUniq == uniq)
                {
                    return true;
                }
            }

            return false;
        }

        // 防衛デビルかどうか
        public bool isDefence(long uniq)
        {
            // Unlike the party and dungeon lists, a null defence list is treated as containing
            // nothing.
            if (res.defence_parties == null)
            {
                return false;
            }

            foreach (var defence_parties in res.defence_parties)
            {
                if (defence_parties == uniq)
                {
                    return true;
                }
            }

            return false;
        }

        new public SCDevil FindDevil(long uniq)
        {
            // Searches the static OrgDevils array rather than the sorted and filtered list, so
            // devils hidden by the current filter are still found; returns null when none matches.
            return Array.Find(Game.DevilList.Model.OrgDevils, T => T.uniq == uniq);
        }

        public static SCSkill[] GetAwakeSkills(SCDevil devil)
        {
            List<SCSkill> list = new List<SCSkill> { };
            // BD.skl and devil.skl are read as parallel arrays. Example: if BD.skl entries 2 and 3
            // have is_awake set, the result is devil.skl[2] and devil.skl[3], in that order.
            for (var i = 0; i < devil.BD.skl.Length; i++)
            {
                var bdSkl = devil.BD.skl[i];

                if (bdSkl.is_awake)
                {
                    list.Add(devil.skl[i]);
                }
            }
            return list.ToArray();
        }

        new public bool AwakenEnable(SCDevil devil)
        {
            var bd = Common.Context.FindDevil(devil.id);
            // Returns false on the first material the player holds fewer of than required, so a
            // devil with no awake_items is always enabled. Scroll items are not counted here.
            foreach (var item in bd.awake_items)
            {
                if (Game.PlayerInfo.Model.GetAwakeItem(item.id) < item.num)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
