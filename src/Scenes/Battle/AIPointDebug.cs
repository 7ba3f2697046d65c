/*
 * Collects, for one enemy turn, the points the battle AI gives each candidate skill and writes
 * them to a CSV table. Callers go through static Safe* wrappers, which do nothing while no
 * instance is held. The call order is SafeInitialize (sets the run folder), then SafeCreate (wave,
 * turn, name; clears old data). Each candidate then needs SafeNew or SafeNewSkill, followed by
 * SafeAddAction, SafeAddTarget, SafeAddPoint, SafeSetOtherInfo and SafeSetTotalPoint, and the run
 * ends with SafeWrite. Each candidate is an Info holding a tree of actions: an ActionSingle has
 * one target column, an ActionMulti has one column per target, and child columns follow their
 * parent's. The per-action writers pad with empty cells so that the rows below the header line up
 * column for column.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using Peltevex.Http.DevilSkill;

namespace Peltevex.Scenes.Battle
{
    /// <summary>
    /// AI関係のログ出しクラス
    /// </summary>
    public class AIPointDebug
    {
        /// <summary>
        /// Cell terminator. WriteSep appends it after every value, so each CSV row ends with a
        /// trailing comma.
        /// </summary>
        private const string Sep = ",";
        /// <summary>
        /// Sentinel meaning "no index". It is the default target index in AddTarget, and when
        /// either side holds it, ActionSingle.WriteResultPoint skips the target match.
        /// </summary>
        private const int INVALID = -1;
        /// <summary>
        /// Used by WriteNewLine to end each CSV row.
        /// </summary>
        private static string NewLine = Environment.NewLine;       // 改行コード
        /// <summary>
        /// Row definitions for the points section. Write prints one row per entry, in list order,
        /// labelled with Name and filled with the points recorded under the same Condition and
        /// RefValue pair.
        /// </summary>
        private List<AITable> aiTableList_;
        /// <summary>
        /// Candidates of the current turn in registration order. Each one becomes a block of
        /// columns in the CSV; Create empties the list.
        /// </summary>
        private List<Info> infoList_;
        /// <summary>
        /// Receives every instance-level AddAction, SetAction, AddTarget, SetPoint, SetTotalPoint
        /// and SetOtherInfo call. It is null after Create until New runs.
        /// </summary>
        private Info currentInfo_;

        // 情報
        private string devilName_;
        /// <summary>
        /// Wave number; Write uses it for the Wave_ folder under the run folder.
        /// </summary>
        private int wave_;
        /// <summary>
        /// Turn number; Write uses it as the suffix of the CSV file name.
        /// </summary>
        private int turn_;
        /// <summary>
        /// Set by Initialize and used by Write as a folder name, so each initialization gets its
        /// own output directory shared by all later writes.
        /// </summary>
        private long tick_;

        /// <summary>
        /// AIルールテーブル
        /// </summary>
        private class AITable
        {
            public AITable()
            {
            }

            /// <summary>
            /// Condition and RefValue together form the key that Write passes to PointWrite for
            /// this row; Name fills the row's first cell.
            /// </summary>
            public int Condition { get; set; }
            public int RefValue { get; set; }
            public string Name { get; set; }
        }

        /// <summary>
        /// One candidate: its name, its top-level actions, the final score and the chosen target
        /// index. Setters route to the current action, while writers walk the top-level actions,
        /// each of which recurses into its children.
        /// </summary>
        public class Info
        {
            public string Name { get; set; }         // スキル名
            /// <summary>
            /// Set together with TargetIndex by SetTotalPoint and read by Write for the 合計(結果) row.
            /// </summary>
            public int TotalPoint { get; set; }
            public int TargetIndex { get; set; }

            /// <summary>
            /// The action that receives AddTarget, SetPoint and SetOtherInfo. AddAction sets it to
            /// the newest action and SetAction to any earlier one; it is null until either runs.
            /// </summary>
            private Action current_;
            /// <summary>
            /// Top-level actions only; an action added with a parent lives in that parent's
            /// ChildList instead.
            /// </summary>
            private List<Action> actionList_ = new List<Action>();

            public Info()
            {

            }

            /// <summary>
            /// Writes one name cell per target for every action, each top-level action followed by
            /// its children.
            /// </summary>
            public void TargetNameWrite(StreamWriter sw)
            {
                foreach(Action action in actionList_)
                {
                    action.WriteTargetName(sw);
                }
            }

            /// <summary>
            /// For an ActionMulti the name is followed by blank cells so it heads all of that
            /// action's target columns.
            /// </summary>
            public void SkillNameWrite(StreamWriter sw)
            {
                foreach (Action action in actionList_)
                {
                    action.WriteSkillName(sw);
                }
            }

            /// <summary>
            /// Writes one cell per target column with the points stored under the given pair, or
            /// "0" where none were stored.
            /// </summary>
            public void PointWrite(StreamWriter sw, int condition, int refValue)
            {
                foreach (Action action in actionList_)
                {
                    action.WritePoint(sw, condition, refValue);
                }
            }

            /// <summary>
            /// Writes a single cell for the candidate, however many columns its actions occupy.
            /// </summary>
            public void WriteRootSkillName(StreamWriter sw)
            {
                WriteSep(sw, Name);
            }

            /// <summary>
            /// Each target column gets that target's own sum over all rule pairs.
            /// </summary>
            public void WriteTotalPoint(StreamWriter sw)
            {
                foreach (Action action in actionList_)
                {
                    action.WriteTotalPoint(sw);
                }
            }

            /// <summary>
            /// For each top-level action, writes blanks and then one cell holding the sum of the
            /// action's own targets and its direct children's targets.
            /// </summary>
            public void WriteAllTotalPoint(StreamWriter sw)
            {
                foreach(Action action in actionList_)
                {
                    action.WriteAllTotalPoint(sw);
                }
            }

            /// <summary>
            /// Every top-level action receives the candidate's TotalPoint and TargetIndex; the
            /// cells of child columns are left blank.
            /// </summary>
            public void WriteResultPoint(StreamWriter sw, int totalPoint)
            {
                foreach (Action action in actionList_)
                {
                    action.WriteResultPoint(sw, totalPoint, TargetIndex);
                }
            }

            /// <summary>
            /// Writes the other-info row numbered index. It returns true if any action had an entry
            /// at that position, which tells Write to emit another row.
            /// </summary>
            public bool WriteOtherInfo(StreamWriter sw, int index)
            {
                bool rv = false;
                foreach(Action action in actionList_)
                {
                    if (action.WriteOtherInfo(sw, index))
                        rv = true;
                }
                return rv;
            }

            /// <summary>
            /// Creates an ActionSingle or an ActionMulti and makes it current, so the following
            /// AddTarget and SetPoint calls go to it. It returns the action so the caller can later
            /// pass it as a parent or to SetAction.
            /// </summary>
            public Action AddAction(string skillName, bool isSingle, Action parent)
            {
                Action action;
                if(isSingle)
                {
                    action = new ActionSingle()
                    {
                        SkillName = skillName,
                    };
                }
                else
                {
                    action = new ActionMulti()
                    {
                        SkillName = skillName,
                    };
                }

                // With a parent, the action goes into the parent's ChildList and its columns
                // follow the parent's; otherwise it is appended as a new top-level action.
                if (parent != null)
                {
                    parent.AddChild(action);
                }
                else
                {
                    actionList_.Add(action);
                }
                // The new action becomes current even when nested, so returning to the parent
                // takes a SetAction(parent) call.
                current_ = action;
                return current_;
            }

            /// <summary>
            /// Switches back to an action returned earlier by AddAction, for example a parent after
            /// its child has been filled in.
            /// </summary>
            public void SetAction(Action action)
            {
                current_ = action;
            }

            /// <summary>
            /// Needs a current action; with current_ still null this throws NullReferenceException.
            /// </summary>
            public void AddTarget(string targetName, int index)
            {
                current_.AddTarget(targetName, index);
            }

            /// <summary>
            /// Points accumulate per Condition/RefValue pair on the current action's current
            /// target.
            /// </summary>
            public void SetPoint(int condition, int refValue, int point)
            {
                current_.SetPoint(condition, refValue, point);
            }

            /// <summary>
            /// Stores the values for the result row; a later call overwrites both.
            /// </summary>
            public void SetTotalPoint(int totalPoint, int targetIndex)
            {
                TotalPoint = totalPoint;
                TargetIndex = targetIndex;
            }

            /// <summary>
            /// Each call adds one more text entry for the current target, and every entry takes its
            /// own row in the other-info section.
            /// </summary>
            public void SetOtherInfo(string txt)
            {
                current_.SetOtherInfo(txt);
            }

            /// <summary>
            /// ターゲット
            /// </summary>
            public class Target
            {
                public List<PointValue> PointList { get { return pointList_; } }
                public List<OtherInfo> OtherList { get { return otherList_; } }

                /// <summary>
                /// Written in the target-name row.
                /// </summary>
                public string TargetName { get; set; }
                /// <summary>
                /// Compared with Info.TargetIndex in ActionSingle.WriteResultPoint; it is INVALID
                /// when the target was added without an index.
                /// </summary>
                public int Index { get; set; }

                private List<PointValue> pointList_ = new List<PointValue>();
                private List<OtherInfo> otherList_ = new List<OtherInfo>();

                public Target()
                {
                }

                /// <summary>
                /// Because SetPoint merges entries with equal pairs, a match normally yields one
                /// cell. With no match the method writes "0", so every rule row fills this column.
                /// </summary>
                public void WritePoint(StreamWriter sw, int condition, int refValue)
                {
                    List<PointValue> list = PointList.FindAll((x) =>
                    {
                        return x.Condition == condition && x.RefValue == refValue;
                    });

                    if(0 != list.Count)
                    {
                        foreach(PointValue point in list)
                        {
                            int tmp = point.Point;
                            WriteSep(sw, tmp.ToString());
                        }
                    }
                    else
                    {
                        WriteSep(sw, "0");
                    }
                }

                public void WriteTargetName(StreamWriter sw)
                {
                    WriteSep(sw, TargetName);
                }

                /// <summary>
                /// One cell with the sum of this target's points across every rule pair, including
                /// pairs that have no row in the rule table.
                /// </summary>
                public void WriteTotalPoint(StreamWriter sw)
                {
                    WriteSep(sw, GetTotalPoint().ToString());
                }

                /// <summary>
                /// トータルポイントを取得する
                /// </summary>
                /// <returns></returns>
                public int GetTotalPoint()
                {
                    // Example: 10 under (1,3) plus -4 under (0,24) gives 6.
                    int totalPoint = 0;
                    foreach (PointValue point in PointList)
                    {
                        totalPoint += point.Point;
                    }
                    return totalPoint;
                }

                /// <summary>
                /// Adds to an existing entry with the same pair, otherwise creates one. Example:
                /// SetPoint(1,3,10) then SetPoint(1,3,5) leaves one entry with Point 15, while
                /// SetPoint(2,4,5) adds a second entry.
                /// </summary>
                public void SetPoint(int condition, int refValue, int point)
                {
                    var tmp = pointList_.Find((elm) =>
                    {
                        return elm.Condition == condition && elm.RefValue == refValue;
                    });
                    if (tmp != null)
                    {
                        tmp.Point += point;
                    }
                    else
                    {
                        pointList_.Add(new PointValue() { Condition = condition, RefValue = refValue, Point = point });
                    }
                }

                /// <summary>
                /// その他情報
                /// </summary>
                /// <param name="txt"></param>
                public void SetOtherInfo(string txt)
                {
                    // Entries are kept in call order, and Write prints entry i in other-info row
                    // i.
                    otherList_.Add(new OtherInfo() { Text = txt });
                }

                /// <summary>
                /// ポイント
                /// </summary>
                public class PointValue
                {
                    public PointValue()
                    {

                    }

                    /// <summary>
                    /// AIルール条件
                    /// </summary>
                    public int Condition { get; set; }

                    /// <summary>
                    /// AIルールの対象値
                    /// </summary>
                    public int RefValue { get; set; }

                    /// <summary>
                    /// ポイント
                    /// </summary>
                    public int Point { get; set; }
                }

                /// <summary>
                /// その他情報
                /// </summary>
                public class OtherInfo
                {
                    public OtherInfo()
                    {

                    }

                    public string Text { get; set; }
                }
            }

            /// <summary>
            /// アクション
            /// </summary>
            public class Action
            {
                /// <summary>
                /// Holds actions added through Info.AddAction with this action as parent. Every
                /// writer visits them after this action's own cells.
                /// </summary>
                public List<Action> ChildList { get { return childList_; } }

                public string SkillName { get; set; }

                private List<Action> childList_ = new List<Action>();

                public Action()
                {
                }

                /// <summary>
                /// The base implementations do nothing. AddAction only ever creates ActionSingle or
                /// ActionMulti, which override them.
                /// </summary>
                public virtual void AddTarget(string targetName, int index)
                {

                }

                public void AddChild(Action action)
                {
                    childList_.Add(action);
                }

                public virtual void SetPoint(int condition, int refValue, int point)
                {

                }

                public virtual void SetOtherInfo(string txt)
                {

                }

                public virtual void WriteSkillName(StreamWriter sw)
                {
                }
                public virtual void WriteTargetName(StreamWriter sw)
                {

                }
                public virtual void WritePoint(StreamWriter sw, int condition, int refValue)
                {

                }
                public virtual void WriteTotalPoint(StreamWriter sw)
                {

                }

                public virtual void WriteAllTotalPoint(StreamWriter sw)
                {

                }

                public virtual void WriteResultPoint(StreamWriter sw, int totalPoint, int targetIndex)
                {

                }

                /// <summary>
                /// Returning false means an action without other info never extends the other-info
                /// loop in Write.
                /// </summary>
                public virtual bool WriteOtherInfo(StreamWriter sw, int index)
                {
                    return false;
                }
                /// <summary>
                /// Overrides write one empty cell for each column the action and its subtree
                /// occupy; parents call it to skip over child columns.
                /// </summary>
                public virtual void WriteSpace(StreamWriter sw)
                {

                }

                /// <summary>
                /// Sum of this action's own targets only. The AllTotal writers add each child's
                /// value separately.
                /// </summary>
                public virtual int GetAllTotalPoint()
                {
                    return 0;
                }
            }

            /// <summary>
            /// アクション(単体)
            /// </summary>
            public class ActionSingle : Action        // Singleはターゲット１つ
            {
                /// <summary>
                /// The single target, null until AddTarget runs. SetPoint, SetOtherInfo and the
                /// writers that read it all need AddTarget first.
                /// </summary>
                private Target target_;

                public ActionSingle()
                {
                }

                /// <summary>
                /// Replaces any earlier target, so a second call drops the points and text recorded
                /// for the first.
                /// </summary>
                public override void AddTarget(string targetName, int index)
                {
                    target_ = new Target()
                    {
                        TargetName = targetName,
                        Index = index,
                    };
                }

                public override void SetPoint(int condition, int refValue, int point)
                {
                    target_.SetPoint(condition, refValue, point);
                }

                public override void SetOtherInfo(string txt)
                {
                    target_.SetOtherInfo(txt);
                }

                /// <summary>
                /// One cell for this action's column, then its children's names.
                /// </summary>
                public override void WriteSkillName(StreamWriter sw)
                {
                    WriteSep(sw, SkillName);

                    foreach (Action action in ChildList)
                    {
                        action.WriteSkillName(sw);
                    }
                }

                public override void WriteTargetName(StreamWriter sw)
                {
                    target_.WriteTargetName(sw);
                    foreach (Action action in ChildList)
                    {
                        action.WriteTargetName(sw);
                    }
                }

                public override void WritePoint(StreamWriter sw, int condition, int refValue)
                {
                    target_.WritePoint(sw, condition, refValue);
                    foreach (Action action in ChildList)
                    {
                        action.WritePoint(sw, condition, refValue);
                    }
                }

                public override void WriteTotalPoint(StreamWriter sw)
                {
                    target_.WriteTotalPoint(sw);
                    foreach (Action action in ChildList)
                    {
                        action.WriteTotalPoint(sw);
                    }
                }

                /// <summary>
                /// Blank cells over the children's columns come first, so the total lands in the
                /// last column of this action's block. Example: own target totalling 8 and one
                /// ActionMulti child with targets totalling 2 and 4 writes ",,14,".
                /// </summary>
                public override void WriteAllTotalPoint(StreamWriter sw)
                {
                    for (int i = 0; i < ChildList.Count; i++)
                    {
                        ChildList[i].WriteSpace(sw);
                    }
                    // Starts from this action's own target and then adds each direct child's own
                    // targets.
                    int tmp = GetAllTotalPoint();
                    foreach (Action action in ChildList)
                    {
                        tmp += action.GetAllTotalPoint();
                    }
                    WriteSep(sw, tmp.ToString());
                }

                /// <summary>
                /// Blank cells cover the children's columns before the result cell.
                /// </summary>
                public override void WriteResultPoint(StreamWriter sw, int totalPoint, int targetIndex)
                {
                    for (int i = 0; i < ChildList.Count; i++)
                    {
                        ChildList[i].WriteSpace(sw);
                    }
                    // "-" is written only when both the candidate's TargetIndex and this target's
                    // Index are set and differ. Example: Index 2 against TargetIndex 1 gives "-",
                    // while INVALID on either side prints totalPoint.
                    if (targetIndex != INVALID && target_.Index != INVALID)
                    {
                        if (target_.Index != targetIndex)
                        {
                            WriteSep(sw, "-");
                            return;
                        }
                    }
               
                    WriteSep(sw, totalPoint.ToString());
                }
                /// <summary>
                /// Blank cells cover the children's columns, then this target's entry at position
                /// index. It returns true only when that entry exists.
                /// </summary>
                public override bool WriteOtherInfo(StreamWriter sw, int index)
                {
                    for (int i = 0; i < ChildList.Count; i++)
                    {
                        ChildList[i].WriteSpace(sw);
                    }

                    List<Target.OtherInfo> otherList = target_.OtherList;
                    if (index < otherList.Count)
                    {
                        WriteSep(sw, otherList[index].Text);
                        return true;
                    }
                    else
                    {
                        // An empty cell keeps the columns aligned once this target has run out of
                        // entries.
                        WriteSep(sw);
                        return false;
                    }
                }
                /// <summary>
                /// One empty cell for its own column, then its children's.
                /// </summary>
                public override void WriteSpace(StreamWriter sw)
                {
                    WriteSep(sw);

                    foreach (Action action in ChildList)
                    {
                        action.WriteSpace(sw);
                    }
                }

                public override int GetAllTotalPoint()
                {
                    return target_.GetTotalPoint();
                }
            }

            /// <summary>
            /// アクション(複数ターゲット)
            /// </summary>
            public class ActionMulti : Action
            {
                /// <summary>
                /// The most recently added target, which receives SetPoint and SetOtherInfo; it is
                /// null before the first AddTarget.
                /// </summary>
                public Target current_;
                /// <summary>
                /// All targets in the order added, one CSV column each.
                /// </summary>
                private List<Target> targetList_ = new List<Target>();

                public ActionMulti()
                {
                    
                }

                /// <summary>
                /// Appends the new target and makes it current, so earlier targets keep their
                /// points and later points go only to this one.
                /// </summary>
                public override void AddTarget(string targetName, int index)
                {
                    current_ = new Target()
                    {
                        TargetName = targetName,
                        Index = index, 
                    };
                    targetList_.Add(current_);
                }

                public override void SetPoint(int condition, int refValue, int point)
                {
                    current_.SetPoint(condition, refValue, point);
                }

                public override void SetOtherInfo(string txt)
                {
                    current_.SetOtherInfo(txt);
                }

                /// <summary>
                /// The name plus n-1 blank cells spans the n target columns. Example: three targets
                /// write "name,,,".
                /// </summary>
                public override void WriteSkillName(StreamWriter sw)
                {
                    WriteSep(sw, SkillName);
                    for(int i = 0; i < (targetList_.Count - 1); i++)
                    {
                        WriteSep(sw);
                    }

                    foreach (Action action in ChildList)
                    {
                        action.WriteSkillName(sw);
                    }
                }

                public override void WriteTargetName(StreamWriter sw)
                {
                    foreach (Target target in targetList_)
                    {
                        target.WriteTargetName(sw);
                    }
                    foreach (Action action in ChildList)
                    {
                        action.WriteTargetName(sw);
                    }
                }

                public override void WritePoint(StreamWriter sw, int condition, int refValue)
                {
                    foreach (Target target in targetList_)
                    {
                        target.WritePoint(sw, condition, refValue);
                    }

                    foreach (Action action in ChildList)
                    {
                        action.WritePoint(sw, condition, refValue);
                    }
                }

                public override void WriteTotalPoint(StreamWriter sw)
                {
                    foreach (Target target in targetList_)
                    {
                        target.WriteTotalPoint(sw);
                    }

                    foreach (Action action in ChildList)
                    {
                        action.WriteTotalPoint(sw);
                    }
                }

                /// <summary>
                /// Children's blanks, then n-1 blanks, then the total, which keeps the block width
                /// at n plus the children's columns. Example: two targets totalling 2 and 4 with no
                /// children write ",6,".
                /// </summary>
                public override void WriteAllTotalPoint(StreamWriter sw)
                {
                    for(int i= 0; i < ChildList.Count; i++)
                    {
                        ChildList[i].WriteSpace(sw);
                    }
                    for (int i = 0; i < (targetList_.Count - 1); i++)
                    {
                        WriteSep(sw);
                    }

                    int tmp = GetAllTotalPoint();
                    foreach(Action action in ChildList)
                    {
                        tmp += action.GetAllTotalPoint();
                    }

                    WriteSep(sw, tmp.ToString());
                }

                /// <summary>
                /// No target-index check here: the candidate's total is written in the last target
                /// column whatever TargetIndex holds.
                /// </summary>
                public override void WriteResultPoint(StreamWriter sw, int totalPoint, int targetIndex)
                {
                    for (int i = 0; i < ChildList.Count; i++)
                    {
                        ChildList[i].WriteSpace(sw);
                    }
                    for (int i = 0; i < (targetList_.Count - 1); i++)
                    {
                        WriteSep(sw);
                    }

                    WriteSep(sw, totalPoint.ToString());
                }

                /// <summary>
                /// Writes one cell per target. The result is true if any target has an entry at
                /// position index.
                /// </summary>
                public override bool WriteOtherInfo(StreamWriter sw, int index)
                {
                    for (int i = 0; i < ChildList.Count; i++)
                    {
                        ChildList[i].WriteSpace(sw);
                    }
                    bool rv = false;
                    for (int i = 0; i < targetList_.Count; i++)
                    {
                        var target = targetList_[i];
                        List<Target.OtherInfo> otherList = target.OtherList;
                        if (index < otherList.Count)
                        {
                            WriteSep(sw, otherList[index].Text);
                            rv = true;
                        }
                        else
                        {
                            WriteSep(sw);
                        }
                    }
                    return rv;
                }
                /// <summary>
                /// One empty cell per target, with the loop variable unused, then the children's
                /// cells.
                /// </summary>
                public override void WriteSpace(StreamWriter sw)
                {
                    foreach (Target target in targetList_)
                    {
                        WriteSep(sw);
                    }

                    foreach (Action action in ChildList)
                    {
                        action.WriteSpace(sw);
                    }
                }

                /// <summary>
                /// Sums every target of this action; children are not included.
                /// </summary>
                public override int GetAllTotalPoint()
                {
                    int totalPoint = 0;
                    foreach (Target target in targetList_)
                    {
                        totalPoint += target.GetTotalPoint();
                    }
                    return totalPoint;
                }
            }
        }

        /// <summary>
        /// パラメータを作る時に作成
        /// </summary>
        public AIPointDebug()
        {
            // Row order here is the row order of the CSV points section. Points recorded under a
            // pair missing from this list are never printed in a rule row but still count in the
            // total rows.
            List<AITable> list = new List<AITable>();
            list.Add(new AITable() { Condition = 0, RefValue = 0, Name = "プレス半分消費" });
            list.Add(new AITable() { Condition = 0, RefValue = 1, Name = "プレス倍消費" });
            list.Add(new AITable() { Condition = 0, RefValue = 24, Name = "吸収された" });
            list.Add(new AITable() { Condition = 0, RefValue = 25, Name = "反射された" });
            list.Add(new AITable() { Condition = 0, RefValue = 44, Name = "無効化された" });
            list.Add(new AITable() { Condition = 0, RefValue = 26, Name = "敵吸収回復で減点" });

            list.Add(new AITable() { Condition = 1, RefValue = 3, Name = "単体：与ダメージ" });
            list.Add(new AITable() { Condition = 2, RefValue = 4, Name = "全体：与ダメージ" });
            list.Add(new AITable() { Condition = 8, RefValue = 4, Name = "ランダム:与ダメージ" });
            list.Add(new AITable() { Condition = 0, RefValue = 2, Name = "敵死亡数" });

            list.Add(new AITable() { Condition = 1, RefValue = 11, Name = "単体：回復" });
            list.Add(new AITable() { Condition = 2, RefValue = 12, Name = "全体：回復" });

            list.Add(new AITable() { Condition = 7, RefValue = 11, Name = "70%以下：回復" });
            list.Add(new AITable() { Condition = 6, RefValue = 11, Name = "50%以下：回復" });
            list.Add(new AITable() { Condition = 5, RefValue = 11, Name = "30%以下：回復" });

            list.Add(new AITable() { Condition = 7, RefValue = 12, Name = "(全体)70%以下：回復" });
            list.Add(new AITable() { Condition = 6, RefValue = 12, Name = "(全体)50%以下：回復" });
            list.Add(new AITable() { Condition = 5, RefValue = 12, Name = "(全体)30%以下：回復" });

            list.Add(new AITable() { Condition = 0, RefValue = 13, Name = "死亡から復活した味方の人数" });

            list.Add(new AITable() { Condition = 0, RefValue = 5, Name = "毒回復人数" });
            list.Add(new AITable() { Condition = 0, RefValue = 6, Name = "緊縛回復人数" });
            list.Add(new AITable() { Condition = 0, RefValue = 7, Name = "魅了回復人数" });
            list.Add(new AITable() { Condition = 0, RefValue = 8, Name = "魔封回復人数" });
            list.Add(new AITable() { Condition = 0, RefValue = 9, Name = "呪い回復人数" });
            list.Add(new AITable() { Condition = 0, RefValue = 10, Name = "虚弱回復人数" });

            list.Add(new AITable() { Condition = 1, RefValue = 14, Name = "単体：毒確率" });
            list.Add(new AITable() { Condition = 2, RefValue = 14, Name = "全体：毒確率" });
            list.Add(new AITable() { Condition = 1, RefValue = 15, Name = "単体：緊縛確率" });
            list.Add(new AITable() { Condition = 2, RefValue = 15, Name = "全体：緊縛確率" });
            list.Add(new AITable() { Condition = 1, RefValue = 16, Name = "単体：魅了確率" });
            list.Add(new AITable() { Condition = 2, RefValue = 16, Name = "全体：魅了確率" });
            list.Add(new AITable() { Condition = 1, RefValue = 17, Name = "単体：魔封確率" });
            list.Add(new AITable() { Condition = 2, RefValue = 17, Name = "全体：魔封確率" });
            list.Add(new AITable() { Condition = 1, RefValue = 18, Name = "単体：呪い確率" });
            list.Add(new AITable() { Condition = 2, RefValue = 18, Name = "全体：呪い確率" });
            list.Add(new AITable() { Condition = 1, RefValue = 19, Name = "単体：虚弱確率" });
            list.Add(new AITable() { Condition = 2, RefValue = 19, Name = "全体：虚弱確率" });
            list.Add(new AITable() { Condition = 0, RefValue = 20, Name = "上昇バフ段階" });
            list.Add(new AITable() { Condition = 0, RefValue = 21, Name = "下降バフ段階" });
            list.Add(new AITable() { Condition = 3, RefValue = 20, Name = "1ターン目：上昇バフ段階" });
            list.Add(new AITable() { Condition = 3, RefValue = 21, Name = "1ターン目：下降バフ段階" });
            list.Add(new AITable() { Condition = 0, RefValue = 22, Name = "物チャージ成功" });
            list.Add(new AITable() { Condition = 0, RefValue = 23, Name = "魔チャージ成功" });
            list.Add(new AITable() { Condition = 0, RefValue = 27, Name = "バリア成功" });
            list.Add(new AITable() { Condition = 0, RefValue = 28, Name = "リディア成功" });
            list.Add(new AITable() { Condition = 0, RefValue = 38, Name = "リベリオン成功" });
            list.Add(new AITable() { Condition = 0, RefValue = 39, Name = "テトラカーン成功" });
            list.Add(new AITable() { Condition = 0, RefValue = 40, Name = "マカラカーン成功" });
            list.Add(new AITable() { Condition = 3, RefValue = 22, Name = "1ターン目：物チャージ成功" });
            list.Add(new AITable() { Condition = 3, RefValue = 23, Name = "1ターン目：魔チャージ成功" });
            list.Add(new AITable() { Condition = 3, RefValue = 27, Name = "1ターン目：バリア成功" });
            list.Add(new AITable() { Condition = 3, RefValue = 28, Name = "1ターン目：リディア成功" });
            list.Add(new AITable() { Condition = 3, RefValue = 38, Name = "1ターン目：リベリオン成功" });
            list.Add(new AITable() { Condition = 3, RefValue = 39, Name = "1ターン目：テトラカーン成功" });
            list.Add(new AITable() { Condition = 3, RefValue = 40, Name = "1ターン目：マカラカーン成功" });
            list.Add(new AITable() { Condition = 0, RefValue = 29, Name = "物チャージ解除" });
            list.Add(new AITable() { Condition = 0, RefValue = 30, Name = "魔チャージ解除" });
            list.Add(new AITable() { Condition = 0, RefValue = 31, Name = "バリア解除" });
            list.Add(new AITable() { Condition = 0, RefValue = 32, Name = "リディア解除" });
            list.Add(new AITable() { Condition = 0, RefValue = 41, Name = "リベリオン解除" });
            list.Add(new AITable() { Condition = 0, RefValue = 42, Name = "テトラカーン解除" });
            list.Add(new AITable() { Condition = 0, RefValue = 43, Name = "マカラカーン解除" });
            list.Add(new AITable() { Condition = 0, RefValue = 33, Name = "味方ダメージ" });
            list.Add(new AITable() { Condition = 0, RefValue = 34, Name = "味方死亡数" });
            list.Add(new AITable() { Condition = 0, RefValue = 35, Name = "味方バフ下降段階" });
            list.Add(new AITable() { Condition = 0, RefValue = 36, Name = "アナライズ開示数" });
            list.Add(new AITable() { Condition = 0, RefValue = 37, Name = "消費MP量" });
            list.Add(new AITable() { Condition = 0, RefValue = 47, Name = "敵のバフを打ち消した数" });
            list.Add(new AITable() { Condition = 0, RefValue = 48, Name = "味方のデバフを打ち消した数" });

            // The candidate list starts empty; Create also clears it for each turn.
            aiTableList_ = list;
            infoList_ = new List<Info>();
        }

        /// <summary>
        /// オブジェクト生成
        /// </summary>
        private static AIPointDebug aiPointDebug_ = null;
        /// <summary>
        /// May return null; the Safe* wrappers check IsNull before calling through it.
        /// </summary>
        public static AIPointDebug GetInstance()
        {
            return aiPointDebug_;
        }

        /// <summary>
        /// オブジェクトがNUllかどうか
        /// </summary>
        /// <returns></returns>
        public static bool IsNull()
        {
            // While this is true, every Safe* call returns without effect, and SafeAddAction
            // returns null.
            return aiPointDebug_ == null;
        }

        /// <summary>
        /// オブジェクト削除
        /// </summary>
        public static void Destroy()
        {
            // Clearing the static reference turns the logging off; later Safe* calls become
            // no-ops.
            if (aiPointDebug_ != null)
            {
                aiPointDebug_ = null;
            }
        }

        /// <summary>
        /// クリア
        /// </summary>
        public void Clear()
        {
        }

        private void Initialize()
        {
            // Local-time ticks (100-nanosecond units) make the folder name for all writes that
            // follow.
            tick_ = System.DateTime.Now.Ticks;
        }

        public static void SafeInitialize()
        {
            // Does nothing while no instance is held.
            if (IsNull())
                return;
            GetInstance().Initialize();
        }

        /// <summary>
        /// 作成
        /// </summary>
        private void Create(int wave, int turn, string devilName)
        {
            // Starts a new turn and discards all recorded candidates, so SafeWrite must run before
            // the next SafeCreate to keep this turn's table.
            wave_ = wave;
            turn_ = turn;
            devilName_ = devilName;
            // With currentInfo_ null, action calls made before New throw NullReferenceException
            // instead of adding to a candidate from the previous turn.
            currentInfo_ = null;
            infoList_.Clear();
        }

        public static void SafeCreate(int wave, int turn, string devilName)
        {
            if (!IsNull())
                GetInstance().Create(wave, turn, devilName);
        }

        /// <summary>
        /// 新規スキル登録
        /// </summary>
        private void NewSkill(SCObsBD skill)
        {
            // The skill's name becomes the candidate heading; skill must not be null.
            New(skill.name);
        }

        public static void SafeNewSkill(SCObsBD skill)
        {
            if (!IsNull())
                GetInstance().NewSkill(skill);
        }

        /// <summary>
        /// 新規登録
        /// </summary>
        /// <param name="name"></param>
        private void New(string name)
        {
            // The new candidate becomes current and goes to the end of the list, so its columns
            // follow those registered before it.
            currentInfo_ = new Info();
            currentInfo_.Name = name;
            infoList_.Add(currentInfo_);
        }

        public static void SafeNew(string name)
        {
            if (!IsNull())
                GetInstance().New(name);
        }

        /// <summary>
        /// A null parent makes a top-level action of the current candidate.
        /// </summary>
        private Info.Action AddAction(string skillName, bool isSingle, Info.Action parent = null)
        {
            return currentInfo_.AddAction(skillName, isSingle, parent);
        }

        /// <summary>
        /// Returns null when logging is off; passing that null back as a parent later is harmless
        /// because those calls are skipped too.
        /// </summary>
        public static Info.Action SafeAddAction(string skillName, bool isSingle, Info.Action parent = null)
        {
            if (!IsNull())
            {
                return GetInstance().AddAction(skillName, isSingle, parent);
            }
            return null;
        }

        private void SetAction(Info.Action action)
        {
            currentInfo_.SetAction(action);
        }

        public static void SafeSetAction(Info.Action action)
        {
            if (!IsNull())
                GetInstance().SetAction(action);
        }

        /// <summary>
        /// The INVALID default means a target added this way never produces "-" in the result row.
        /// </summary>
        private void AddTarget(string targetName, int index = INVALID)
        {
            currentInfo_.AddTarget(targetName, index);
        }

        /// <summary>
        /// Adds a target without an index (INVALID).
        /// </summary>
        public static void SafeAddTarget(string targetName)
        {
            if (!IsNull())
                GetInstance().AddTarget(targetName);
        }

        /// <summary>
        /// Adds a target with the index that SafeSetTotalPoint's targetIndex is compared against.
        /// </summary>
        public static void SafeAddTarget(string targetName, int index)
        {
            if (!IsNull())
                GetInstance().AddTarget(targetName, index);
        }

        private void SetPoint(int condition, int refValue, int point)
        {
            currentInfo_.SetPoint(condition, refValue, point);
        }

        /// <summary>
        /// Despite the Set call, points add to any value already stored for the same pair on the
        /// current target.
        /// </summary>
        public static void SafeAddPoint(int condition, int refValue, int point)
        {
            if (!IsNull())
                GetInstance().SetPoint(condition, refValue, point);
        }

        private void SetTotalPoint(int totalPoint, int targetIndex)
        {
            currentInfo_.SetTotalPoint(totalPoint, targetIndex);
        }

        /// <summary>
        /// Call after the candidate's targets are recorded; these values feed only the 合計(結果) row.
        /// </summary>
        public static void SafeSetTotalPoint(int totalPoint, int targetIndex)
        {
            if (!IsNull())
                GetInstance().SetTotalPoint(totalPoint, targetIndex);
        }

        private void SetOtherInfo(string txt)
        {
            currentInfo_.SetOtherInfo(txt);
        }

        public static void SafeSetOtherInfo(string txt)
        {
            if (!IsNull())
                GetInstance().SetOtherInfo(txt);
        }

        /// <summary>
        /// Writes the value followed by a comma; values are written without quoting or escaping.
        /// </summary>
        private static void WriteSep(StreamWriter sw, string str)
        {
            sw.Write(str);
            sw.Write(Sep);
        }
        private static void WriteSep(StreamWriter sw)
        {
            sw.Write(Sep);
        }
        private static void WriteNewLine(StreamWriter sw, string str)
        {
            sw.Write(str + NewLine);

        }
        /// <summary>
        /// Ends the current CSV row.
        /// </summary>
        private static void WriteNewLine(StreamWriter sw)
        {
            sw.Write(NewLine);
        }

        /// <summary>
        /// Builds the table from top to bottom. First comes the candidate-name header, then a blank
        /// row, skill names, target names and one row per rule. Three total rows follow, then
        /// other-info rows. Each candidate gets one extra empty column after its block.
        /// </summary>
        public void Write()
        {
            // Example: a data path of "/p/Assets" gives
            // "/p/Temp/Battle/AIAuto/<tick>/Wave_<wave>/".
            string path = Application.dataPath.Replace("/Assets", "/Temp/Battle/AIAuto/");
            path += tick_.ToString() + "/";
            path += "Wave_" + wave_.ToString() + "/";

            // CreateDirectory also creates any missing parent folders on the way.
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            // The false argument overwrites any existing file for the same name and turn, and text
            // is encoded with code page 932.
            using (StreamWriter sw = new StreamWriter(path + devilName_ + "_" + turn_ + ".csv", false, Encoding.GetEncoding(932)))
            {
                // Leading empty cell above the column that holds the rule names.
                WriteSep(sw);
                foreach (var info in infoList_)
                {
                    info.WriteRootSkillName(sw);
                }
                WriteNewLine(sw);
                // Leaves a blank row between the candidate names and the skill-name row.
                WriteNewLine(sw);
                WriteSep(sw);
                foreach (var info in infoList_)
                {
                    info.SkillNameWrite(sw);
                    // This extra empty cell after each candidate's block repeats in every row
                    // below, keeping the candidates' blocks aligned.
                    WriteSep(sw);
                }
                WriteNewLine(sw);
                WriteSep(sw);
                foreach (var info in infoList_)
                {
                    info.TargetNameWrite(sw);
                    WriteSep(sw);
                }
                WriteNewLine(sw);
                // One row per rule, in table order: label first, then each candidate's points for
                // that pair.
                foreach (var rule in aiTableList_)
                {
                    WriteSep(sw, rule.Name);

                    foreach (var info in infoList_)
                    {
                        info.PointWrite(sw, rule.Condition, rule.RefValue);
                        WriteSep(sw);
                    }
                    WriteNewLine(sw);
                }
                WriteNewLine(sw);
                // Row of per-target sums.
                WriteSep(sw, "合計(個別)");
                foreach (var info in infoList_)
                {
                    info.WriteTotalPoint(sw);
                    WriteSep(sw);
                }
                WriteNewLine(sw);
                // Row of per-action sums, each in the last column of its action's block.
                WriteSep(sw, "合計(全て)");
                foreach (var info in infoList_)
                {
                    info.WriteAllTotalPoint(sw);
                    WriteSep(sw);
                }
                WriteNewLine(sw);
                // Row of the final scores set through SafeSetTotalPoint.
                WriteSep(sw, "合計(結果)");
                foreach (var resutlPoint in infoList_)
                {
                    resutlPoint.WriteResultPoint(sw, resutlPoint.TotalPoint);
                    WriteSep(sw);
                }
                WriteNewLine(sw);

                // その他の情報
                bool other = false;
                // The do-while writes at least one other-info row and stops after the first row in
                // which no target has an entry, which is left blank. Example: at most two entries
                // per target gives rows 0 and 1 with text plus a blank row 2.
                int count = 0;
                do
                {
                    WriteNewLine(sw);
                    WriteSep(sw);
                    // Reset for each row so the loop only continues while some candidate still has
                    // text at position count.
                    other = false;
                    foreach (var info in infoList_)
                    {
                        if (info.WriteOtherInfo(sw, count))
                            other = true;
                        WriteSep(sw);
                    }
                    count++;
                }
                while(other);
            }
        }

        /// <summary>
        /// Writes the CSV only while an instance is held; otherwise nothing is created on disk.
        /// </summary>
        public static void SafeWrite()
        {
            if (!IsNull())
                GetInstance().Write();
        }
    }
}
