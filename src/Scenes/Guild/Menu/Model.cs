/*
 * Holds the guild menu's data for one visit. Scene fills it through Initialize from its argument,
 * then replaces members, applicants, the symbol list, the symbol or the avatar as result scenes
 * return. IsLeader, IsAlone, NewApplicantNum and Own are getters recomputed from the current
 * arrays and Common.Static.UserID on every read, so they follow each update without caching. igt
 * and prg are public fields that Scene rewrites to carry tutorial progress between scenes.
 */
using System;
using UnityEngine;

namespace Peltevex.Scenes.Guild.Menu
{
    /// <summary></summary>
    public class Model 
    {
        /// <summary></summary>
        public Http.Tutorial.SCInGameTutorial igt;

        /// <summary></summary>
        public string prg;

        /// <summary>アバター</summary>
        private int avator = 0;

        /// <summary>アバター番号リスト</summary>
        private int[] avatorList = null;

        /// <summary>倶楽部エンブレム</summary>
        private int symbol = 0;

        /// <summary>倶楽部エンブレムリスト</summary>
        private int[] symbolList = null;

        /// <summary>倶楽部メンバー</summary>
        private Http.Guild.SCMemberData[] members = null;

        /// <summary>倶楽部申請者</summary>
        private Http.Guild.SCMemberData[] applicants = null;

        /// <summary>倶楽部情報</summary>
        private Http.Guild.SCInfo info = null;

        /// <summary></summary>
        public Http.Guild.SCInfo Info { get { return info; } }

        /// <summary>倶楽部エンブレム</summary>
        public int Symbol { get { return symbol; } set { symbol = value; } }

        /// <summary>倶楽部エンブレムリスト</summary>
        public int[] SymbolList { get { return symbolList; } }

        /// <summary>アバター</summary>
        public int Avator
        {
            get
            {
                return avator;
            }
            set
            {
                avator = value;
                // 所属メンバーデータ更新
                var userId = Common.Static.UserID;
                // Setting the avatar also patches the current user's entry inside members, so Own
                // and the member list show the new avatar. If the user is not in the list, only
                // the avatar field changes.
                var data = Array.Find(members, t => t.user_id == userId);
                if (data != null)
                {
                    data.avator_id = value;
                }
            }
        }

        /// <summary>アバター番号リスト</summary>
        public int[] AvatorList { get { return avatorList; } }

        /// <summary></summary>
        public bool IsLeader
        {
            get
            {
                // No member data means not a leader.
                if (members == null)
                {
                    return false;
                }

                var selfId = Common.Static.UserID;
                // True only if the current user's entry has position 2. A user absent from the
                // list, or with any other position, gives false.
                return Array.Exists(members, t => (t.user_id == selfId && t.position == 2));
            }
        }

        /// <summary></summary>
        public bool IsSettingNew
        {
            get
            {
                // Without guild info the settings badge stays hidden.
                if (info == null)
                {
                    return false;
                }

                return info.is_new;
            }
        }

        /// <summary></summary>
        public Http.Guild.SCMemberData[] Members { get { return members; } }

        /// <summary></summary>
        public int MemberNum { get { return (Members == null) ? 0 : Members.Length; } }

        /// <summary>
        /// 自分だけか
        /// </summary>
        public bool IsAlone
        {
            get
            {
                // One member or none counts as alone, so a null array (MemberNum 0) also reads as
                // alone and greys the leader's member button.
                if(MemberNum > 1)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary></summary>
        public Http.Guild.SCMemberData[] Applicants { get { return applicants; } }

        /// <summary></summary>
        public int NewApplicantNum
        {
            get
            {
                if (Applicants == null)
                {
                    return 0;
                }

                int num = 0;
                // Counts applicants flagged is_new; for example, flags true, false, true give 2.
                // That number is what the leader's join badge shows.
                for(int i=0, cnt=Applicants.Length; i<cnt; i++)
                {
                    if (!Applicants[i].is_new)
                    {
                        continue;
                    }

                    num++;
                }

                return num;
            }
        }

        /// <summary>
        /// 自分のメンバーデータ
        /// </summary>
        public Http.Guild.SCMemberData Own
        {
            get
            {
                if (members == null)
                {
                    return null;
                }

                // Returns null when members is null or the user is not in it. View.Setup then
                // falls back to avatar 0 and rank 0.
                return System.Array.Find(members, t => (t.user_id == Common.Static.UserID));
            }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="avator">アバター</param>
        /// <param name="avatorList">アバター番号リスト</param>
        /// <param name="symbol">倶楽部エンブレム</param>
        /// <param name="symbolList">倶楽部エンブレムリスト</param>
        /// <param name="members">倶楽部メンバー</param>
        /// <param name="info">倶楽部情報</param>
        public void Initialize(int avator = 0, int[] avatorList = null,
            int symbol = 0, int[] symbolList = null,
            Http.Guild.SCMemberData[] members = null, Http.Guild.SCMemberData[] applicants = null,
            Http.Guild.SCInfo info = null)
        {
            // Every field is overwritten, so an omitted argument resets its field to 0 or null
            // instead of keeping the earlier value.
            this.avator = avator;
            this.avatorList = avatorList;
            this.symbol = symbol;
            this.symbolList = symbolList;
            this.members = members;
            this.applicants = applicants;
            this.info = info;
        }

        /// <summary>
        /// 倶楽部メンバー更新
        /// </summary>
        /// <param name="members">倶楽部メンバー</param>
        public void UpdateMember(Http.Guild.SCMemberData[] members)
        {
            // These update methods replace the whole array. Scene calls them only when a result
            // actually carried data.
            this.members = members;
        }

        /// <summary>
        /// 倶楽部申請者更新
        /// </summary>
        /// <param name="applicants">倶楽部申請者</param>
        public void UpdateApplicant(Http.Guild.SCMemberData[] applicants)
        {
            this.applicants = applicants;
        }

        /// <summary>
        /// 倶楽部エンブレムリスト更新
        /// </summary>
        /// <param name="symbolList">倶楽部エンブレムリスト</param>
        public void UpdateSymbolList(int[] symbolList)
        {
            this.symbolList = symbolList;
        }
    }
}
