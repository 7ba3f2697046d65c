/*
 * Holds the battle data bundle: DevilSkill, SummonerSkill and Magatama series records plus an
 * SCObsConst, and answers skill lookups for battle code. The reader constructor fills the arrays
 * in server order. Init then sorts the two skill arrays with Peltevex.Common.Context.compare, and
 * the lookups by id binary-search them with that same comparer, so Init has to run before any
 * lookup. AddSkillBD copies extra devil skills from master data in Context and appends them.
 * GetSkills and GetSkillInfo map a devil's skill slots to these records, falling back to master
 * copies for locked slots.
 */
using System.Linq;

namespace Peltevex.Http.Battle
{
    // バトル用の情報
    public class SCBattleBD
    {
        /// <summary>
        /// Binary searches in this class assume this array has been sorted by Init.
        /// </summary>
        public Peltevex.Http.DevilSkill.SCObsBD[] dvl_skl;

        public Peltevex.Http.SummonerSkill.SCObsBD[] smn_skl;

        public Peltevex.Http.Magatama.SCObsBDMagatamaSeries[] mgtm_srs;

        public Peltevex.Http.Const.SCObsConst consts;

        // コンストラクタ
        public SCBattleBD()
        {
        }

        // コンストラクタ
        public SCBattleBD(TALVORA.Common.Json.Reader __reader)
        {
            // A null reader leaves all four fields null.
            if (__reader == null) return;

            while (true)
            {
                TALVORA.Common.Json.Token __t = __reader.GetToken();
                if (__t.type == TALVORA.Common.Json.Token.Type.ObjectBegin) continue;
                if (__t.type == TALVORA.Common.Json.Token.Type.ObjectEnd) break;

                this.__parseResponse(__t.GetString(), __reader);
            }

        }

        // パース
        protected virtual void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
        {
            switch (__key)
            {
                case "dvl_skl":
                    {
                        var __token = __reader.GetToken();
                        if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) break;
                        if (__token.type == TALVORA.Common.Json.Token.Type.Undefined) break;
                        if (__token.type == TALVORA.Common.Json.Token.Type.ArrayBegin)
                        {
                            System.Collections.Generic.List<Peltevex.Http.DevilSkill.SCObsBD> __list = new System.Collections.Generic.List<Peltevex.Http.DevilSkill.SCObsBD>();
                            while (true)
                            {
                                __token = __reader.GetToken();
                                if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) break;
                                if (__token.type == TALVORA.Common.Json.Token.Type.Undefined) break;

                                if (__token.type == TALVORA.Common.Json.Token.Type.Null)
                                {
                                    __list.Add(null);
                                }
                                else
                                {
                                    __list.Add(new Peltevex.Http.DevilSkill.SCObsBD(__reader));
                                }
                            }
                            this.dvl_skl = __list.ToArray();
                        }
                    }
                    break;
                case "smn_skl":
                    {
                        var __token = __reader.GetToken();
                        if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) break;
                        if (__token.type == TALVORA.Common.Json.Token.Type.Undefined) break;
                        if (__token.type == TALVORA.Common.Json.Token.Type.ArrayBegin)
                        {
                            System.Collections.Generic.List<Peltevex.Http.SummonerSkill.SCObsBD> __list = new System.Collections.Generic.List<Peltevex.Http.SummonerSkill.SCObsBD>();
                            while (true)
                            {
                                __token = __reader.GetToken();
                                if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) break;
                                if (__token.type == TALVORA.Common.Json.Token.Type.Undefined) break;

                                if (__token.type == TALVORA.Common.Json.Token.Type.Null)
                                {
                                    __list.Add(null);
                                }
                                else
                                {
                                    __list.Add(new Peltevex.Http.SummonerSkill.SCObsBD(__reader));
                                }
                            }
                            this.smn_skl = __list.ToArray();
                        }
                    }
                    break;
                case "mgtm_srs":
                    {
                        var __token = __reader.GetToken();
                        if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) break;
                        if (__token.type == TALVORA.Common.Json.Token.Type.Undefined) break;
                        if (__token.type == TALVORA.Common.Json.Token.Type.ArrayBegin)
                        {
                            System.Collections.Generic.List<Peltevex.Http.Magatama.SCObsBDMagatamaSeries> __list = new System.Collections.Generic.List<Peltevex.Http.Magatama.SCObsBDMagatamaSeries>();
                            while (true)
                            {
                                __token = __reader.GetToken();
                                if (__token.type == TALVORA.Common.Json.Token.Type.ArrayEnd) break;
                                if (__token.type == TALVORA.Common.Json.Token.Type.Undefined) break;

                                if (__token.type == TALVORA.Common.Json.Token.Type.Null)
                                {
                                    __list.Add(null);
                                }
                                else
                                {
                                    __list.Add(new Peltevex.Http.Magatama.SCObsBDMagatamaSeries(__reader));
                                }
                            }
                            this.mgtm_srs = __list.ToArray();
                        }
                    }
                    break;
                case "consts":
                    this.consts = new Peltevex.Http.Const.SCObsConst(__reader);
                    break;
                default:
                    __reader.SkipValue();
                    break;
            }
        }

        // 初期化
        public void Init()
        {
            // Null arrays are left alone. mgtm_srs is not sorted because FindMagatamaSeries
            // searches it linearly.
            if (this.dvl_skl != null)
            {
                System.Array.Sort(this.dvl_skl, Peltevex.Common.Context.compare);
            }

            if (this.smn_skl != null)
            {
                System.Array.Sort(this.smn_skl, Peltevex.Common.Context.compare);
            }
        }

        // スキルBD取得
        public Peltevex.Http.DevilSkill.SCObsBD FindDevilSkill(int id)
        {
            // Binary search by id with the same comparer Init sorted with. Callers in this class
            // treat a null result as not found.
            return Peltevex.Utility.Search.binarySearch(this.dvl_skl, id, Peltevex.Common.Context.compare);
        }

        /// <summary>
        /// Copies devil skills from master data into dvl_skl for each id in idList. With
        /// isContainsCheck true, an id already in dvl_skl is skipped; an id with no master record
        /// is skipped either way. When a skill's passive condition has timing_effect 1, the skill
        /// whose id is timing_value is copied too, without the presence check. Example: for idList
        /// [10, 20], where 10 is already loaded and 20's passive has timing_effect 1 and
        /// timing_value 30, the method adds copies of 20 and 30.
        /// </summary>
        public void AddSkillBD(System.Collections.Generic.List<int> idList, bool isContainsCheck = true)
        {
            var tempBD = new System.Collections.Generic.List<Peltevex.Http.DevilSkill.SCObsBD>();
            foreach (var id in idList)
            {
                if (isContainsCheck)
                {
                    // The presence check looks only at dvl_skl, not at copies gathered earlier in
                    // this call, so an id repeated in idList is copied once per occurrence.
                    var bd = Peltevex.Utility.Search.binarySearch(this.dvl_skl, id, Peltevex.Common.Context.compare);
                    if (bd != null)
                    {
                        continue;
                    }
                }
                var mBD = Peltevex.Common.Context.FindDevilSkill(id);
                if (mBD == null)
                {
                    continue;
                }

                var obsBD = new Peltevex.Http.DevilSkill.SCObsBD();
                obsBD.CopyFrom(mBD);
                tempBD.Add(obsBD);

                if (mBD.passive != null && mBD.passive.cond != null)
                {
                    var cond = mBD.passive.cond;
                    if (cond.timing_effect == 1)
                    {
                        var subMBD = Peltevex.Common.Context.FindDevilSkill(cond.timing_value);
                        if (subMBD == null)
                        {
                            // This skips only the extra skill; the main copy was already added
                            // above.
                            continue;
                        }

                        obsBD = new Peltevex.Http.DevilSkill.SCObsBD();
                        obsBD.CopyFrom(subMBD);
                        tempBD.Add(obsBD);
                    }
                }
            }

            if (tempBD.Count > 0)
            {
                // New copies are appended after the existing entries and are not re-sorted here; a
                // null dvl_skl is treated as empty. Binary-search lookups rely on Init sorting the
                // array again afterwards.
                this.dvl_skl = (this.dvl_skl ?? new Peltevex.Http.DevilSkill.SCObsBD[0]).Concat(tempBD).ToArray();
            }
        }

        // スキルBD取得
        public Peltevex.Http.SummonerSkill.SCObsBD FindSummonerSkill(int id)
        {
            // Same binary search as FindDevilSkill, over smn_skl, which Init also sorts.
            return Peltevex.Utility.Search.binarySearch(this.smn_skl, id, Peltevex.Common.Context.compare);
        }

        // 転生スキルBD取得
        public Peltevex.Http.Magatama.SCObsBDMagatamaSeries FindMagatamaSeries(int id)
        {
            // Linear search, so mgtm_srs needs no sorting. It returns the first entry with a
            // matching id, or null when none matches or the array is null.
            if (this.mgtm_srs == null) return null;
            return System.Array.Find(this.mgtm_srs, T => T.id == id);
        }

        // スキルリスト作成
        public Peltevex.Http.DevilSkill.SCObsBD[] GetSkills(Peltevex.Http.Devil.SCObsDevil devil, bool lockSkill = true)
        {
            // Builds one entry per slot in devil.skl. Slot i's lock state comes from slot i of the
            // devil's master record from Context.FindDevil, so that record must have at least as
            // many slots. A slot is locked when the master slot's is_awake is true and
            // devil.is_awk is false.
            var dList = new System.Collections.Generic.List<Peltevex.Http.DevilSkill.SCObsBD>();
            if (devil.skl == null)
            {
                // A devil with no skill array gives an empty array, not null.
                return dList.ToArray();
            }

            var cdb = Peltevex.Common.Context.FindDevil((int)devil.id);
            for (var i = 0; i < devil.skl.Length; i++)
            {
                var isLocked = (cdb.skl[i].is_awake && !(bool)devil.is_awk);
                // With lockSkill false, locked slots are left out, so the result can be shorter
                // than devil.skl. Example: three slots with slot 2 locked give three entries when
                // lockSkill is true and two when it is false.
                if (!lockSkill && isLocked)
                {
                    continue;
                }

                var skill = this.FindDevilSkill(devil.skl[i].id);
                // A locked slot missing from dvl_skl falls back to a fresh copy of its master
                // record. An unlocked slot that is missing adds a null entry.
                if (skill == null && isLocked)
                {
                    var bsMBD = Peltevex.Common.Context.FindDevilSkill(devil.skl[i].id);
                    if (bsMBD != null)
                    {
                        skill = new Peltevex.Http.DevilSkill.SCObsBD();
                        skill.CopyFrom(bsMBD);
                    }
                }
                dList.Add(skill);
            }
            return dList.ToArray();
        }

        //! スキル表示情報
        public class SkillInfo
        {
            public SkillInfo() { }

            public Peltevex.Http.DevilSkill.SCObsBD SCBD { get; set; }

            //! ロックされているか
            public bool IsLock { get; set; }

            //! 覚醒属性を持っているか
            public bool IsAwake { get; set; }

            //! 習得しているか
            public bool IsLearn { get; set; }
        };

        // スキルリスト作成
        public System.Collections.Generic.List<SkillInfo> GetSkillInfo(Peltevex.Http.Devil.SCObsDevil devil)
        {
            var dList = new System.Collections.Generic.List<SkillInfo>();
            if (devil.skl == null)
            {
                // A devil with no skill array gives an empty list, not null.
                return dList;
            }

            var cdb = Peltevex.Common.Context.FindDevil((int)devil.id);
            for (var i = 0; i < devil.skl.Length; i++)
            {
                var info = new SkillInfo();
                // Same lock rule as GetSkills, but every slot is kept here, locked or not.
                info.IsLock = (cdb.skl[i].is_awake && !(bool)devil.is_awk);
                info.IsAwake = cdb.skl[i].is_awake;
                info.IsLearn = cdb.skl[i].is_learn;
                info.SCBD = this.FindDevilSkill(devil.skl[i].id);
                // SCBD stays null for an unlocked slot absent from dvl_skl, and for a locked slot
                // with no master record.
                if (info.SCBD == null && info.IsLock)
                {
                    var bsMBD = Peltevex.Common.Context.FindDevilSkill(devil.skl[i].id);
                    if (bsMBD != null)
                    {
                        info.SCBD = new Peltevex.Http.DevilSkill.SCObsBD();
                        info.SCBD.CopyFrom(bsMBD);
                    }
                }
                dList.Add(info);
            }
            return dList;
        }
    }
}
