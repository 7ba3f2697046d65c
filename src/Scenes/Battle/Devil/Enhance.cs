/*
 * Tracks four kinds of buff for one devil: bad-status resist values, result-type nullification
 * from passives (ポエム無効化), press-break bonuses per result type, and status-based effects tied to
 * the alive state. Setup must run first; it fills the last three from skill data and gives the
 * bad-status tracker the devil's name. The bad-status tracker starts empty, is filled during
 * battle through its Add overloads, and is emptied by WaveClear (which posts notices), DeadClear
 * or Clear. The other trackers are only read after Setup, except that InPntResist.SetUsed can mark
 * a result type as known.
 */
using System.Collections.Generic;

namespace Peltevex.Scenes.Battle.Devil
{
    /// <summary>
    /// バフ
    /// </summary>
    public class Enhance
    {
        /// <summary>
        /// ディ系状態異常耐性バフ
        /// </summary>
        InBadResist badResist_ = new InBadResist();
        /// <summary>
        /// Setup never fills this tracker; values enter only through InBadResist.Add during battle
        /// and leave on the clear calls below.
        /// </summary>
        public InBadResist BadResist { get { return this.badResist_; } }

        /// <summary>
        /// ポエム無効化バフ
        /// </summary>
        InPntResist pntResist_ = new InPntResist();
        public InPntResist PntResist { get { return this.pntResist_; } }

        /// <summary>
        /// 攻撃暴発強化バフ
        /// </summary>
        InPressBreak pressBreak_ = new InPressBreak();
        public InPressBreak PressBreak { get { return this.pressBreak_; } }

        /// <summary>
        /// 生存状態での効果取得バフ
        /// </summary>
        InAlivePnt alivePnt_ = new InAlivePnt();
        public InAlivePnt AlivePnt { get { return this.alivePnt_; } }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Setup(string name, Peltevex.Http.DevilSkill.SCObsBD[] skills, List<Peltevex.Http.Battle.SCBattleBD.SkillInfo> skillInfo)
        {
            // Only the bad-status tracker needs the name, because Clear(true) puts it into the
            // notices it posts.
            this.badResist_.DevilName = name;
            // Resist setup reads the SkillInfo list instead of the raw skill array, because it
            // needs each entry's IsLock and IsLearn flags.
            this.pntResist_.Setup(skillInfo);
            this.pressBreak_.Setup(skills);
            this.alivePnt_.Setup(skills);
        }

        /// <summary>
        /// ウェーブ終了時リセット
        /// </summary>
        public void WaveClear()
        {
            // At wave end the resist values are dropped, and a notice for each dropped status is
            // posted first.
            this.badResist_.Clear(true);
        }

        /// <summary>
        /// ディ死亡時リセット
        /// </summary>
        public void DeadClear()
        {
            // On death the values are dropped without any notice.
            this.badResist_.Clear(false);
        }

        public void Clear()
        {
            // Drops all bad-status resist values without posting notices, the same as DeadClear.
            this.badResist_.Clear(false);
        }

        /// <summary>
        /// 生存バフ
        /// </summary>
        public class InAlivePnt
        {
            /// <summary>
            /// One entry for each skill that carries an alive_pnt block, in skill order; IsPnt
            /// scans this list.
            /// </summary>
            List<Data> dataList_ = new List<Data>();

            public void Setup(Peltevex.Http.DevilSkill.SCObsBD[] skills)
            {
                foreach (var skill in skills)
                {
                    // Null skills and skills without the alive_pnt block are skipped, so a short
                    // or sparse array is fine.
                    if (skill == null || skill.passive == null || skill.passive.alive_pnt == null)
                    {
                        continue;
                    }

                    var elm = skill.passive.alive_pnt;
                    // The attribute is turned into a flag value inside Data, so IsPnt must be
                    // given an attr in the same flag form.
                    var data = new Data(elm.target, elm.attr);
                    if (elm.good != null)
                    {
                        foreach (var g in elm.good)
                        {
                            // Ids of zero or below mark empty slots and are skipped before
                            // conversion.
                            if (g <= 0)
                            {
                                continue;
                            }

                            // Good and bad statuses go into the same Status list after conversion,
                            // so IsPnt cannot tell which side a value came from.
                            data.Status.Add((short)(Const.Devil.GetGoodValue((sbyte)g)));
                        }
                    }

                    if (elm.bad != null)
                    {
                        foreach (var b in elm.bad)
                        {
                            if (b <= 0)
                            {
                                continue;
                            }

                            data.Status.Add((short)(Const.Devil.GetBadValue((sbyte)b)));
                        }
                    }

                    // The entry is added even when both lists gave nothing; an empty Status list
                    // just never matches in IsPnt.
                    this.dataList_.Add(data);
                }
            }

            /// <summary>
            /// Returns true at the first entry whose Attr equals attr and for which the caller's
            /// predicate, given (Target, status value), says yes; a null predicate or no match
            /// gives false.
            /// </summary>
            public bool IsPnt(int attr, System.Func<short, short, bool> func)
            {
                if (func == null)
                {
                    return false;
                }

                foreach (var data in this.dataList_)
                {
                    // This is plain equality, not a bit test, so an attr that holds several flags
                    // only matches an entry stored with the same combined value.
                    if (attr != data.Attr)
                    {
                        continue;
                    }

                    foreach (var d in data.Status)
                    {
                        if (func(data.Target, d) == false)
                        {
                            continue;
                        }

                        return true;
                    }
                }

                return false;
            }

            public class Data
            {
                public Data(short target, short attr)
                {
                    // The status list starts empty; Setup fills it with converted good and bad
                    // values.
                    this.Status = new System.Collections.Generic.List<short>();
                    this.Target = target;
                    this.Attr = Game.Attribute.toFlag(attr);
                }

                public short Target { get; private set; }
                public List<short> Status { get; private set; }
                public int Attr { get; private set; }
            }
        }

        /// <summary>
        /// ポエム無効化バフ
        /// </summary>
        public class InPntResist
        {
            /// <summary>
            /// つよ
            /// </summary>
            Data strong_ = new Data();

            /// <summary>
            /// よわ
            /// </summary>
            Data avoid_ = new Data();

            /// <summary>
            /// みづ
            /// </summary>
            Data repel_ = new Data();

            /// <summary>
            /// はど
            /// </summary>
            Data drain_ = new Data();

            /// <summary>
            /// Walks the unlocked skills that carry penet_resist and turns on one slot for each
            /// result type they cover. If several skills cover the same type, the later skill's
            /// name wins.
            /// </summary>
            public void Setup(System.Collections.Generic.List<Http.Battle.SCBattleBD.SkillInfo> skillInfo)
            {
                foreach (var k in skillInfo)
                {
                    if (k == null)
                    {
                        continue;
                    }

                    var skill = k.SCBD;
                    if (skill == null || skill.passive == null || skill.passive.penet_resist == null)
                    {
                        continue;
                    }

                    // A locked skill gives no resistance at all, even if it carries the block.
                    if(k.IsLock == true)
                    {
                        continue;
                    }

                    var pnt = skill.passive.penet_resist;
                    // If one skill sets several flags, every flagged slot is enabled, but data
                    // ends on the last one in the order strong, avoid, repel, drain. Only that
                    // slot gets IsKnow set below; for example, avoid plus drain leaves avoid_'s
                    // IsKnow untouched.
                    Data data = null;
                    if (pnt.strong == true)
                    {
                        this.strong_.IsEnable = true;
                        this.strong_.Name = skill.name;
                        data = this.strong_;
                    }

                    if (pnt.avoid == true)
                    {
                        this.avoid_.IsEnable = true;
                        this.avoid_.Name = skill.name;
                        data = this.avoid_;
                    }

                    if (pnt.repel == true)
                    {
                        this.repel_.IsEnable = true;
                        this.repel_.Name = skill.name;
                        data = this.repel_;
                    }

                    if (pnt.drain == true)
                    {
                        this.drain_.IsEnable = true;
                        this.drain_.Name = skill.name;
                        data = this.drain_;
                    }

                    if (data != null)
                    {
                        // In PVP the resistance starts hidden when the skill is learned, and known
                        // otherwise; outside PVP it is always known.
                        if(BattleCommon.Singleton<GameManager>.Instance.Model.IsPVP == true)
                        {
                            data.IsKnow = k.IsLearn == true ? false : true;
                        }
                        else
                        {
                            data.IsKnow = true;
                        }
                    }
                }
            }

            /// <summary>
            /// Maps Strong, Void, Repel and Drain onto the four slots (Void reads avoid_) and
            /// reports whether that slot is enabled, along with the name of the skill that enabled
            /// it.
            /// </summary>
            public bool IsResist(Game.Battle.ActionResultType type, out string psvName)
            {
                // Other result types keep this empty string. A slot that was never enabled still
                // returns its Name, which is null because Setup never assigned it.
                psvName = string.Empty;
                switch (type)
                {
                    case Game.Battle.ActionResultType.Strong:
                        {
                            psvName = this.strong_.Name;
                            return this.strong_.IsEnable;
                        }
                    case Game.Battle.ActionResultType.Void:
                        {
                            psvName = this.avoid_.Name;
                            return this.avoid_.IsEnable;
                        }
                    case Game.Battle.ActionResultType.Repel:
                        {
                            psvName = this.repel_.Name;
                            return this.repel_.IsEnable;
                        }
                    case Game.Battle.ActionResultType.Drain:
                        {
                            psvName = this.drain_.Name;
                            return this.drain_.IsEnable;
                        }
                    default:
                        break;
                }

                return false;
            }

            /// <summary>
            /// Any result type outside the four slots counts as not known.
            /// </summary>
            public bool IsKnow(Game.Battle.ActionResultType type)
            {
                switch (type)
                {
                    case Game.Battle.ActionResultType.Strong:
                        {
                            return this.strong_.IsKnow;
                        }
                    case Game.Battle.ActionResultType.Void:
                        {
                            return this.avoid_.IsKnow;
                        }
                    case Game.Battle.ActionResultType.Repel:
                        {
                            return this.repel_.IsKnow;
                        }
                    case Game.Battle.ActionResultType.Drain:
                        {
                            return this.drain_.IsKnow;
                        }
                    default:
                        break;
                }
                return false;
            }
            /// <summary>
            /// Marks a slot as known once its resistance has taken effect; result types outside the
            /// four slots are ignored.
            /// </summary>
            public void SetUsed(Game.Battle.ActionResultType type)
            {
    
                switch (type)
                {
                    case Game.Battle.ActionResultType.Strong:
                        {
                            this.strong_.IsKnow = true;
                            break;
                        }
                    case Game.Battle.ActionResultType.Void:
                        {
                            this.avoid_.IsKnow = true;
                            break;
                        }
                    case Game.Battle.ActionResultType.Repel:
                        {
                            this.repel_.IsKnow = true;
                            break;
                        }
                    case Game.Battle.ActionResultType.Drain:
                        {
                            this.drain_.IsKnow = true;
                            break;
                        }
                }
            }
            public class Data
            {
                public Data()
                {
                    this.IsEnable = false;
                    this.IsKnow = false;
                }

                public bool IsEnable { get; set; }

                public bool IsKnow { get; set; }
                /// <summary>
                /// スキル名
                /// </summary>
                public string Name { get; set; }
            }
        }

        /// <summary>
        /// 攻撃暴発強化バフ
        /// </summary>
        public class InPressBreak
        {
            /// <summary>
            /// よわ
            /// </summary>
            Data avoid_ = new Data();

            /// <summary>
            /// みづ
            /// </summary>
            Data repel_ = new Data();

            /// <summary>
            /// はど
            /// </summary>
            Data drain_ = new Data();

            public string DevilName { get; set; }

            /// <summary>
            /// For each result type it keeps the largest positive bonus found across all skills,
            /// together with the name of the skill that gave it.
            /// </summary>
            public void Setup(Peltevex.Http.DevilSkill.SCObsBD[] skills)
            {
                foreach (var skill in skills)
                {
                    if (skill == null || skill.passive == null || skill.passive.press_break_bonus == null)
                    {
                        continue;
                    }

                    var elm = skill.passive.press_break_bonus;
                    // A bonus must be strictly greater than the stored one to replace it. With
                    // avoid bonuses of 3, 5 and 5 in order, Num ends at 5 and Name comes from the
                    // second skill, because the tie does not replace it.
                    if (elm.avoid > 0 && elm.avoid > this.avoid_.Num)
                    {
                        this.avoid_.IsEnable = true;
                        this.avoid_.Name = skill.name;
                        this.avoid_.Num = elm.avoid;
                    }

                    if (elm.repel > 0 && elm.repel > this.repel_.Num)
                    {
                        this.repel_.IsEnable = true;
                        this.repel_.Name = skill.name;
                        this.repel_.Num = elm.repel;
                    }

                    if (elm.drain > 0 && elm.drain > this.drain_.Num)
                    {
                        this.drain_.IsEnable = true;
                        this.drain_.Name = skill.name;
                        this.drain_.Num = elm.drain;
                    }
                }
            }

            /// <summary>
            /// Returns the slot only if some skill enabled it, otherwise null. Strong has no slot
            /// here, so it and every other type also give null.
            /// </summary>
            public Data GetData(Game.Battle.ActionResultType type)
            {
                switch (type)
                {
                    case Game.Battle.ActionResultType.Void:
                        return this.avoid_.IsEnable == true ? this.avoid_ : null;
                    case Game.Battle.ActionResultType.Repel:
                        return this.repel_.IsEnable == true ? this.repel_ : null;
                    case Game.Battle.ActionResultType.Drain:
                        return this.drain_.IsEnable == true ? this.drain_ : null;
                }

                return null;
            }

            public class Data
            {
                public Data()
                {
                    this.IsEnable = false;
                    this.Num = 0;
                }

                public bool IsEnable { get; set; }

                /// <summary>
                /// スキル名
                /// </summary>
                public string Name { get; set; }

                /// <summary>
                /// Zero until Setup finds a positive bonus; Setup only replaces it with a strictly
                /// larger value.
                /// </summary>
                public sbyte Num { get; set; }
            }
        }

        /// <summary>
        /// ディ系状態異常耐性バフ
        /// </summary>
        public class InBadResist
        {
            /// <summary>
            /// Maps a bad-status id to the highest resist value recorded for it. The value is held
            /// in the anti-cheat library's obscured short type and cast back to short when read.
            /// </summary>
            private Dictionary<int, CodeStage.AntiCheat.ObscuredTypes.ObscuredShort> dict_ = new Dictionary<int, CodeStage.AntiCheat.ObscuredTypes.ObscuredShort>();

            public string DevilName { get; set; }

            /// <summary>
            /// Returns the recorded resist for the status, or 0 if none was recorded, because
            /// TryGetValue leaves the default in place. A positive value is also written to the
            /// trigger-rate log.
            /// </summary>
            public int GetValue(int badStatus)
            {
                CodeStage.AntiCheat.ObscuredTypes.ObscuredShort value = 0;
                this.dict_.TryGetValue(badStatus, out value);
                if ((short)value > 0)
                {
                    Config.Manager.EventTriggerRateLog($"【ディ系状態異常耐性Up : {value}】", false);
                }
                return (short)value;
            }

            /// <summary>
            /// Raises the stored value only. It stores value and returns true when value is
            /// strictly above the current one, and otherwise changes nothing.
            /// </summary>
            public bool Add(int badStatus, short value)
            {
                CodeStage.AntiCheat.ObscuredTypes.ObscuredShort currentValue = 0;
                this.dict_.TryGetValue(badStatus, out currentValue);
                // For example, with 20 stored, Add(…, 15) returns false and Add(…, 30) stores 30.
                // A missing key counts as 0, so a zero or negative value never creates an entry.
                if ((short)currentValue >= value)
                {
                    return false;
                }

                this.dict_[badStatus] = value;
                return true;
            }

            /// <summary>
            /// Applies each pair as status id (V1) and resist value (V2, cast to short). Null list
            /// entries are skipped. The result is true if at least one pair raised a stored value,
            /// and false for a null or empty list.
            /// </summary>
            public bool Add(List<BattleCommon.Tuple<int, int>> resists)
            {
                if (resists == null)
                {
                    return false;
                }

                var result = false;
                foreach (var elm in resists)
                {
                    if (elm == null)
                    {
                        continue;
                    }

                    if (this.Add(elm.V1, (short)elm.V2) == true)
                    {
                        result = true;
                    }
                }

                return result;
            }

            /// <summary>
            /// Runs the same comparison as Add without storing anything, so callers can tell
            /// beforehand whether a value would take effect.
            /// </summary>
            public bool IsCheck(int badStatus, short value)
            {
                CodeStage.AntiCheat.ObscuredTypes.ObscuredShort currentValue = 0;
                this.dict_.TryGetValue(badStatus, out currentValue);
                if ((short)currentValue >= value)
                {
                    return false;
                }
                return true;
            }

            /// <summary>
            /// When isInfo is true, it builds one notice for each recorded status and posts them
            /// together as one batch before emptying the table. With false, it only empties it.
            /// </summary>
            public void Clear(bool isInfo)
            {
                if (isInfo == true)
                {
                    var gameManager = BattleCommon.Singleton<GameManager>.Instance;

                    var msgList = new List<string>();
                    foreach (var elm in this.dict_)
                    {
                        var msg = Const.Text.BadResist(false, this.DevilName, elm.Key);
                        // Statuses for which the text builder returns an empty string get no
                        // notice.
                        if (msg.Length > 0)
                        {
                            msgList.Add(msg);
                        }
                    }

                    // Nothing is posted if no status produced any text.
                    if (msgList.Count > 0)
                    {
                        gameManager.Ev.Info(msgList);
                    }
                }

                // The table is emptied in both modes, after the notices have been built from it.
                this.dict_.Clear();
            }
        }
    }
}
