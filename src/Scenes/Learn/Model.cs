/*
 * Holds the state and queries behind the skill inheritance screen, on top of the shared devil list
 * model. Initialize stores the server response, keeps the usable items and loads the owned devils.
 * The view then sets base_devil and related fields and asks for learnable skill IDs, the skills
 * filtered and sorted by the saved preferences, and the donors of a chosen skill. Reset applies
 * result_devil back into the stock after an inheritance and clears the selection. Sort key, order
 * and filter mask are read from PlayerPrefs on each access, under names built from the list
 * identifier.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Peltevex.Game.DevilList;
using Peltevex.Http.DevilSkill;
using Peltevex.Http.Devil;
using Peltevex.Http.Item;
using Peltevex.Http;
using Peltevex.Http.Learn;
using SCBD = Peltevex.Http.DevilSkill.SCBD;

namespace Peltevex.Scenes.Learn
{
    /// <summary>
    /// Extends the shared devil list model, so Devils, OrgDevils, igt and identifier come from the
    /// base class; Initialize must run before any member that reads res.
    /// </summary>
    public class Model : Peltevex.Game.DevilList.Model
    {
        public readonly static int DEVIL_RARITY_WARN = 4;          // 強い悪魔の継承時に注意を促すメッセージを表示するレア度
        public readonly static int LEARN_TUTORIAL_START_IDX = 8;   // チュートリアル時の悪魔一覧で始める悪魔の番号
        public readonly static int LEARN_TUTORIAL_END_IDX = 13;    // チュートリアル時の悪魔一覧で終わる悪魔の番号
		public readonly static int MULTI_TUTORIAL_START_IDX = 1;   // マルチランチュートリアル時の悪魔一覧で始める悪魔の番号
		public readonly static int MULTI_TUTORIAL_END_IDX = 1;     // マルチランチュートリアル時の悪魔一覧で終わる悪魔の番号
        public readonly static int ITEM_LEARN_SKILL_POINT = 99999; // 合成アイテムのスキルを習得できるスキルポイント
        /// <summary>
        /// Order matters: in the tutorial, the first of these IDs found past position 0 of the
        /// candidate list is swapped to the front.
        /// </summary>
        public readonly static int[] LEARN_TUTORIAL_SKILL_IDs = new int[] { 1101, 1110, 1119, 1128, 1146 }; // チュートリアル時に最初に表示するスキルのリスト

        /// <summary>
        /// Server response from Initialize; party, helper, dungeon, defence and dispatch lookups
        /// all read it, so they throw if called before Initialize.
        /// </summary>
        LearnResponse res;

        // 継承で使用するアイテムの一覧
        public SCDevilItem[] devilItems_;
        public bool isItem;
        public SCDevil base_devil;
        public SCDevil result_devil;
        public int base_skill_idx;
        public SCSkill learn_skill;
        public bool is_rankup;
        public bool is_inherit;
        public long ingredient_devil;
        public int ingredient_devil_item;
        public bool isSkillCard;

        // スキルフィルター
        public enum SkillFilter
        {
            Unknown = -1,
            Phy = 0, // 物理
            Fire, // 火炎
            Ice, // 氷結
            Elec, // 電撃
            Force, // 衝撃
            Light, // 光雷
            Dark, // 闇黒
            Almighty, // 万能
            Heal, // 回復
            Buff, // 強化
            Debuff, // 弱体
            Good, // 成長
            Bad, // 異常
            Passive, // パッシブ
        }

        public enum SortType
        {
            Devil, // 悪魔
            Skill, // スキル
        }

        public readonly string[] skillSortItems = new string[] {
            TALVORA.Text.Manager.GetText("skill_sort_name"), // 名前順
            TALVORA.Text.Manager.GetText("skill_sort_learn_pt"), // 習得ポイント順
        };
        public enum SkillSort
        {
            Unknown = -1,
            Name, // 名前順
            LearnPt, // 習得ポイント順
        }
        /// <summary>
        /// Index i of this array is bit i of the filter mask that _SkillFilter tests; index 14, the
        /// skill card entry, is one past SkillFilter.Passive.
        /// </summary>
        public  readonly string[] skillFilterItems = new string[] {
            TALVORA.Text.Manager.GetText("skill_filter_phy"), // 物理
            TALVORA.Text.Manager.GetText("skill_filter_fire"), // 火炎
            TALVORA.Text.Manager.GetText("skill_filter_ice"), // 氷結
            TALVORA.Text.Manager.GetText("skill_filter_elec"), // 電撃
            TALVORA.Text.Manager.GetText("skill_filter_force"), // 衝撃
            TALVORA.Text.Manager.GetText("skill_filter_light"), // 光雷
            TALVORA.Text.Manager.GetText("skill_filter_dark"), // 闇黒
            TALVORA.Text.Manager.GetText("skill_filter_almighty"), // 万能
            TALVORA.Text.Manager.GetText("skill_filter_heal"), // 回復
            TALVORA.Text.Manager.GetText("skill_filter_buff"), // 強化
            TALVORA.Text.Manager.GetText("skill_filter_debuff"), // 弱体
            TALVORA.Text.Manager.GetText("skill_filter_good"), // 成長
            TALVORA.Text.Manager.GetText("skill_filter_bad"), // 異常
            TALVORA.Text.Manager.GetText("skill_filter_passive"), // パッシブ
            TALVORA.Text.Manager.GetText("skill_filter_skill_card"), // スキルカード
        };
        public readonly string skillFilterMsg = TALVORA.Text.Manager.GetText("skill_filter_msg"); // スキル一覧の未習得スキルフィルタ
        public bool isPushFilterIndex;

        // ダイアログの情報
        public Peltevex.Common.UI.InfoView infoView;

        // アップデートが必要な悪魔ステータス情報
        new public SCDevil updateDevil;

        // スキルリストで最初に表示する悪魔のユニークID
        public long initialBaseDevilUniq; // 0:装備一覧を表示
        /// <summary>
        /// Returns null in three cases: the uniq is 0, no owned devil has that uniq, or the devil
        /// sits in a gate dungeon party. Each null leads to the equipment list being shown.
        /// </summary>
        public SCDevil InitialBaseDevil
        {
            get
            {
                if (initialBaseDevilUniq == 0)
                {
                    return null; // 装備一覧を表示
                }

                SCDevil initialBaseDevil = Game.DevilList.Model.devils.Find(t => t.uniq == initialBaseDevilUniq);
                if (initialBaseDevil == null)
                {
                    return null;
                }
                // ゲートダンジョンの悪魔は表示しない
                if (isGateDungeon(initialBaseDevilUniq) == true)
                {
                    return null;
                }
                return initialBaseDevil;
            }
        }

		/// <summary>
		/// Tutorial mode is defined only by the base model's igt being set; the tutorial branches
		/// in GetLearnSkills and DevilFromSkill all depend on it.
		/// </summary>
		public bool isTutorial
		{
			get
			{
				return igt != null;
			}
		}
		public long ingame_base
		{
			get
			{
				return res.ingame_base;
			}
		}
		public long ingame_material
		{
			get
			{
				return res.ingame_material;
			}
		}
        /// <summary>
        /// Appending identifier gives each list its own stored sort, order and filter settings.
        /// </summary>
        protected string SkillSortPrefName { get { return "SkillSort" + identifier; } }
        protected string SkillOrderPrefName { get { return "SkillOrder" + identifier; } }
        protected string SkillFilterIndexPrefName { get { return "SkillFilterIndex" + identifier; } }

        // スキルソート(名前、習得ポイント)
        protected SkillSort skillSort;
        /// <summary>
        /// The getter reads PlayerPrefs on every call and refreshes the cached field, so the
        /// setter's change check compares against the last value read or written.
        /// </summary>
        public SkillSort SkillSortIndex
        {
            get
            {
                // A missing key yields -1, which is Unknown; it is replaced by Name and saved, so
                // later reads find a stored value.
                skillSort = (SkillSort)PlayerPrefs.GetInt(SkillSortPrefName, -1);

                if (skillSort == SkillSort.Unknown)
                {
                    skillSort = SkillSort.Name;
                    PlayerPrefs.SetInt(SkillSortPrefName, (int)skillSort);
                }

                return skillSort;
            }
            set
            {
                if (skillSort != value)
                {
                    skillSort = value;
                    PlayerPrefs.SetInt(SkillSortPrefName, (int)value);
                }
            }
        }

        // 並び順(降順、昇順)
        protected Order skillOrder;
        public Order SkillOrderIndex
        {
            get
            {
                // As with the sort key, -1 stands for no stored value; the default written back is
                // ascending.
                skillOrder = (Order)PlayerPrefs.GetInt(SkillOrderPrefName, -1);

                if (skillOrder == Order.Unknown)
                {
                    skillOrder = Order.Ascend;
                    PlayerPrefs.SetInt(SkillOrderPrefName, (int)skillOrder);
                }

                return skillOrder;
            }
            set
            {
                if (skillOrder != value)
                {
                    skillOrder = value;
                    PlayerPrefs.SetInt(SkillOrderPrefName, (int)value);
                }
            }
        }

        // スキルフィルター
        protected long skillFilterIndex;
        /// <summary>
        /// Stored as a string because the mask is a long; bit i selects skillFilterItems[i], and 0
        /// means no filtering.
        /// </summary>
        public long SkillFilterIndex
        {
            get
            {
                string index = PlayerPrefs.GetString(SkillFilterIndexPrefName, ((long)-1).ToString());

                // When the stored text does not parse, TryParse sets the out field to 0, so the
                // getter returns 0 without saving anything.
                if (long.TryParse(index, out skillFilterIndex) == true)
                {
                    if (skillFilterIndex == -1)
                    {
                        skillFilterIndex = 0;
                        PlayerPrefs.SetString(SkillFilterIndexPrefName, skillFilterIndex.ToString());
                    }
                }

                return skillFilterIndex;
            }
            set
            {
                if (skillFilterIndex != value)
                {
                    skillFilterIndex = value;
                    PlayerPrefs.SetString(SkillFilterIndexPrefName, value.ToString());
                }
            }
        }

        // スキルソート名称
        public string SkillSortName
        {
            get
            {
                // Guards against a stored int outside skillSortItems; the fallback to Name is
                // written back through the setter.
                if ((int)SkillSortIndex < 0
                    || (int)SkillSortIndex >= skillSortItems.Length)
                {
                    SkillSortIndex = SkillSort.Name;
                }

                return skillSortItems[(int)SkillSortIndex];
            }
        }


        // スキル一覧の昇順
        public bool IsSkillAscend
        {
            get
            {
                return SkillOrderIndex == Order.Ascend;
            }
        }
        // スキル一覧の降順
        public bool IsSkillDescend
        {
            get
            {
                return SkillOrderIndex == Order.Descend;
            }
        }
        // スキル一覧のフィルタが有効か
        public bool SkillEnableFilter
        {
            get
            {
                return SkillFilterIndex != 0;
            }
        }

        /// <summary>
        /// Order matters: res must be set before igt is read from it, devilItems_ must be built
        /// before any skill query, and the owned devils are loaded before the base list is
        /// initialized.
        /// </summary>
        public void Initialize(LearnResponse _res)
        {
            res = _res;
			// A tutorial igt that is already set is kept; otherwise the response's igt is taken,
			// and it may be null.
			if(isTutorial == false)
			{
            igt = res.igt;
			}

            if (res.devil_item != null)
            {
	            // 悪魔精製 or スキルカードで使用するアイテムの一覧
    	        devilItems_ = res.devil_item.Where(a => (a.num != 0) && (a.devil_item_type == (int)SCDevilItem.DevilItemType.DEVIL_RANK_UP || a.devil_item_type == (int)SCDevilItem.DevilItemType.SKILL_CARD_LEARN)).ToArray();
            }
            else
            {
                devilItems_ = new SCDevilItem[0];
            }
            // Loads the response stock and the devil cap into the base list; Reset later edits
            // this same stock.
            SetOwnDevils(_res.stock,res.devil_max);

            base.Initialize("learn", Sort.Order, Order.Descend, Filter.Race);
        }
        /// <summary>
        /// Must run after an inheritance with result_devil set, because result_devil.uniq is read
        /// before any null check.
        /// </summary>
        public void Reset()
        {
            SCDevil find = Array.Find(res.stock, T => T.uniq == result_devil.uniq);
            if (find != null)
            {
                // Copies the result's values into the matching stock entry and refreshes the list,
                // so later lookups see the upgraded devil.
                result_devil.copyTo2(find);
                UpdateDevils(find);
            }

            // The devil used as material is removed from the list; ingredient_devil is 0 when an
            // item was used instead.
            RemoveDevils(ingredient_devil);

            base_devil = result_devil = null;
            ingredient_devil = 0;

            // Items used up by the last inheritance have num 0; their slots are set to null so the
            // array can be rebuilt without them.
            for (int i = 0, max = devilItems_.Length; i < max; i++)
            {
                if (devilItems_[i].num == 0)
                {
                    devilItems_[i] = null;
                }
            }

            List<SCDevilItem> list = new List<SCDevilItem>(devilItems_);
            list.Remove(null);
            devilItems_ = list.ToArray();

            ingredient_devil_item = 0;
        }

        public bool isInParty(long uniq)
        {
            return Array.Exists(res.parties, T => T == uniq);
        }

        public bool isHelper(long uniq)
        {
            return res.helper == uniq;
        }

        public bool isGateDungeon(long uniq)
        {
            return Array.Exists(res.dungeon_parties, T => T == uniq);
        }

        public bool isDefence(long uniq)
        {
            // defence_parties can be absent from the response; it then counts as no membership.
            if (res.defence_parties == null)
                return false;
            return Array.Exists(res.defence_parties, T => T == uniq);
        }

        public SCDevil FindDevil(long uniq)
        {
            return Array.Find(Devils, T => T.uniq == uniq);
        }
        
        public SCDevil FindOrgDevil(long uniq)
        {
            return Array.Find(OrgDevils, T => T.uniq == uniq);
        }

        public SCDevilItem FindDevilItemByItemId(int id)
        {
            return Array.Find(devilItems_, dvlItem => dvlItem.id == id);
        }
        
        public SCDevilItem FindSkillCardBySkillId(int id)
        {
            // Skill cards keep the taught skill ID in value, so this matches by skill ID, not item
            // ID.
            return Array.Find(devilItems_, dvlItem => dvlItem.devil_item_type == (int)SCDevilItem.DevilItemType.SKILL_CARD_LEARN && dvlItem.value == id);
        }

        /// <summary>
        /// Gathers every skill ID that owned devils other than the current base can pass on, plus
        /// the skills taught by owned skill cards, with duplicates removed.
        /// </summary>
        public int[] GetSkills()
        {
            SCDevil[] devils = OrgDevils;

            List<int> ids = new List<int>();

            for (int i = 0; i < devils.Length; i++)
            {
                // The base devil is skipped because it cannot donate a skill to itself; with no
                // base selected, every devil counts.
                if (base_devil != null && devils[i].uniq == base_devil.uniq)
                {
                    continue;
                }
                SCDevil devil = devils[i];
                Peltevex.Http.Devil.SCBD bd = devil.BD;
                // A nonzero skl_learn_only is a skill the devil can pass on even though it is not
                // in its skill slots.
                if (bd.skl_learn_only != 0)
                {
                    ids.Add(bd.skl_learn_only);
                }
                // bd.skl and devil.skl are parallel by slot: the master data says whether slot j
                // can be inherited, and the devil's own slot j gives the ID it holds now.
                for (int j = 0; j < bd.skl.Length; j++)
                {
                    if (bd.skl[j].is_learn == true && devil.skl[j] != null && devil.skl[j].id != 0)
                    {
                        ids.Add(devil.skl[j].id);
                    }
                }
            }

            for (int i = 0; i < devilItems_.Length; i++)
            {
                if (devilItems_[i].devil_item_type == (int)SCDevilItem.DevilItemType.SKILL_CARD_LEARN)
                {
                    ids.Add(devilItems_[i].value);
                }
            }

            // Example: two devils both offering 1101 and a skill card for 1110 give {1101, 1110},
            // in first-seen order.
            return ids.Distinct().ToArray();
        }
        /// <summary>
        /// Turns candidate IDs into skill records. Skills the base already has are removed, and so
        /// are records whose cap_pt is not above 0. Outside the tutorial, the saved filter and sort
        /// are then applied.
        /// </summary>
        public SCBD[] GetLearnSkills()
        {
            int[] skills = GetSkills();
            if (base_devil != null)
            {
                // Example: candidates {1101, 1110, 1119} with a base holding 1110 leave {1101,
                // 1119}.
                skills = Array.FindAll(skills, T => !(Array.Exists(base_devil.skl, T2 => T2.id == T)));
            }

            // チュートリアルの時は最初に表示するスキルのリストの要素を先頭に集める
            if (isTutorial == true)
            {
                int lIndex = -1;
                for(int i = 0; i < LEARN_TUTORIAL_SKILL_IDs.Length; ++i)
                {
                    lIndex = Array.FindIndex(skills, T => T == LEARN_TUTORIAL_SKILL_IDs[i]);
                    // A match already at index 0 is not swapped, and the loop moves on to the next
                    // tutorial ID; the loop stops after the first swap.
                    if (lIndex > 0)
                    {
                        int lTemp = skills[0];
                        skills[0] = skills[lIndex];
                        skills[lIndex] = lTemp;
                        break;
                    }
                }
            }

            SCBD[] all_skills = skills.Select(Common.Context.FindDevilSkill).Where(s => s.cap_pt > 0).ToArray();
            // The tutorial list is not filtered or sorted, so the front skill chosen above stays
            // first.
            return isTutorial ? all_skills : SkillSortAndFilter(all_skills);
        }

        public SCBD[] SkillSortAndFilter(SCBD[] skills)
        {
            // Filtering runs before sorting, so only the surviving skills are ordered.
            skills = _SkillFilter(skills).ToArray();
            skills = _SkillSort(skills).ToArray();

            return skills;
        }

        /// <summary>
        /// Keeps a skill when its category bits overlap the saved mask, so selecting several
        /// categories acts as OR.
        /// </summary>
        IEnumerable<SCBD> _SkillFilter(SCBD[] skills)
        {
            var filter = SkillFilterIndex;
            if (filter == 0)
            {
                return skills;
            }

            return skills.Where(delegate(SCBD s)
            {
                // Builds the skill's category bits. Passive skills get only the Passive bit.
                // Active skills get one bit from their type, and damage skills get theirs from
                // their attribute. Owning a card for the skill adds bit 14.
                Func<int> GetSkillFilter = delegate()
                {
                    int ret = 0;
                    if (s == null)
                    {
                        return 0;
                    }
                    if (s.passive != null)
                    { // skill->passive != nullptr
                        ret |= (1 << (int)SkillFilter.Passive);
                    }
                    else if (s.active != null)
                    { // skill->active != nullptr
                        switch (s.active.type)
                        {
                            case Peltevex.Server.Define.Game.SKILL_TYPE_HEAL: ret |= (1 << (int)SkillFilter.Heal); break; // Heal   
                            case Peltevex.Server.Define.Game.SKILL_TYPE_BUFF: ret |= (1 << (int)SkillFilter.Buff); break; // Buff   
                            case Peltevex.Server.Define.Game.SKILL_TYPE_DEBUFF: ret |= (1 << (int)SkillFilter.Debuff); break; // Debuff   
                            case Peltevex.Server.Define.Game.SKILL_TYPE_GOOD_STATUS: ret |= (1 << (int)SkillFilter.Good); break; // Good   
                            case Peltevex.Server.Define.Game.SKILL_TYPE_BAD_STATUS: ret |= (1 << (int)SkillFilter.Bad); break; // Bad   
                            case Peltevex.Server.Define.Game.SKILL_TYPE_DAMAGE:
                                switch (s.active.attr)
                                {
                                    case Peltevex.Game.Attribute.Phy: ret |= (1 << (int)SkillFilter.Phy); break; // Phy, nuke   
                                    case Peltevex.Game.Attribute.Fire: ret |= (1 << (int)SkillFilter.Fire); break; // Fire, blast   
                                    case Peltevex.Game.Attribute.Ice: ret |= (1 << (int)SkillFilter.Ice); break; // Ice, freeze   
                                    case Peltevex.Game.Attribute.Elec: ret |= (1 << (int)SkillFilter.Elec); break; // Elec, shock   
                                    case Peltevex.Game.Attribute.Force: ret |= (1 << (int)SkillFilter.Force); break; // force, expel, curse, nail, destroy, kill, special   
                                    case Peltevex.Game.Attribute.Light: ret |= (1 << (int)SkillFilter.Light); break; // light, bless   
                                    case Peltevex.Game.Attribute.Dark: ret |= (1 << (int)SkillFilter.Dark); break; // dark, chant, coffin   
                                    case Peltevex.Game.Attribute.All: ret |= (1 << (int)SkillFilter.Almighty); break; // almighty, panic, brainshock
                                }
                                break;
                        }
                    }
                    // スキルカードを所持している場合
                    if (GetDevilItemNumBySkillId(s.id) > 0)
                    {
                        // Example: a fire damage skill with a card owned gives (1 << 1) | (1 <<
                        // 14) = 16386, which passes a mask that selects either fire or skill card.
                        ret |= (1 << 14); // スキルカード
                    }

                    return ret;
                };

                // A damage attribute or skill type not listed above adds no bit, so that skill
                // only shows when the card bit matches.
                return ((GetSkillFilter() & filter) != 0);
            }
            );
        }

        /// <summary>
        /// Ties in the sort key are broken by ascending skill ID, so equal names or points keep a
        /// stable order; an order value matching neither branch returns the input order.
        /// </summary>
        IEnumerable<SCBD> _SkillSort(SCBD[] skills)
        {
            Func<SCBD, object> _sort = _SkillSortFunc;
            // Order is compared with the literal 0 here, so this branch is taken for whichever
            // Order member has value 0.
            if (SkillOrderIndex == 0)
                return skills.OrderBy(delegate(SCBD s) { return _sort(s); }).ThenBy(delegate(SCBD s) { return s.id; });
            if (SkillOrderIndex == Game.DevilList.Model.Order.Descend)
                return skills.OrderByDescending(delegate(SCBD s) { return _sort(s); }).ThenBy(delegate(SCBD s) { return s.id; });
            return skills;
        }
        /// <summary>
        /// Returns an object so names and point values can share one key selector; within one sort
        /// every key has the same type, so the default comparer can compare them.
        /// </summary>
        protected object _SkillSortFunc(SCBD skill)
        {
            switch (SkillSortIndex)
            {
                case SkillSort.Name:
                    return skill.name;
                case SkillSort.LearnPt:
                    return skill.cap_pt;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// True when at least one candidate ID is missing from the base devil, meaning there is
        /// still something to inherit; a missing base or skill array gives false.
        /// </summary>
        public bool IsLearnSkill(int[] ids = null)
        {
            if (base_devil == null)
            {
                return false;
            }
            if (base_devil.skl == null)
            {
                return false;
            }

            if (ids == null)
            {
                ids = GetSkills();
            }

            return Array.Exists(ids, T => !Array.Exists(base_devil.skl, t2 => t2.id == T));
        }
        /// <summary>
        /// True when the skill's ID appears among the candidate IDs; without IDs passed in,
        /// GetSkills is run again.
        /// </summary>
        public bool IsLevelupSkill(int[] ids, SCBD sbd)
        {
            if (sbd == null)
            {
                return false;
            }

            if (ids == null)
            {
                ids = GetSkills();
            }

            return Array.Exists(ids, t => t == sbd.id);
        }
                                                // 以下はスキル一覧共通処理
        public virtual void SetSkillOrder(bool ascend)
        {
            if (ascend == true)
            {
                SkillOrderIndex = Game.DevilList.Model.Order.Ascend;
            }
            else
            {
                SkillOrderIndex = Game.DevilList.Model.Order.Descend;
            }
        }
                                                // 以上はスキル一覧共通処理

        public SCDevil[] DevilFromSkill(int skil_id, bool item_add = false)
        {
            Func<SCDevil, bool> comp = dv =>
            {
                if (dv.uniq == base_devil.uniq)
                {
                    return false;
                }

                // 悪魔の初期持ちスキルから学習をダミーの１章と判定に使用する。
                if (dv.BD.skl_learn_only == skil_id)
                {
                    return true;
                }

                for (int i = 0; i < dv.BD.skl.Length; i++)
                {
                    // Slot i only counts if the master data marks it learnable and the devil holds
                    // this skill there now.
                    if (dv.BD.skl[i].is_learn == true && dv.skl[i].id == skil_id)
                    {
                        return true;
                    }
                }
                return false;
            };

            SCDevil[] items = Array.FindAll(OrgDevils, T => comp(T));

            if (devilItems_ != null
                && isTutorial == false)
            {
                List<SCDevil> result = new List<SCDevil>();
                for (int i = 0; i < devilItems_.Length; i++)
                {
                    if (devilItems_[i].devil_item_type == (int)SCDevilItem.DevilItemType.DEVIL_RANK_UP)
                    {
                        if (this.is_rankup == true)
                        {
                            // Items are wrapped as SCDevil entries so the list can show them with
                            // devils; uniq holds the item count, not a devil ID.
                            SCDevil devilItem = SCDevil.CreateFromDevilItem(devilItems_[i]);
                            devilItem.uniq = devilItems_[i].num;
                            result.Add(devilItem);
                        }
                    }
                    else if (devilItems_[i].devil_item_type == (int)SCDevilItem.DevilItemType.SKILL_CARD_LEARN)
                    {
                        if (devilItems_[i].value == skil_id)
                        {
                            SCDevil skillItem = SCDevil.CreateFromDevilItem(devilItems_[i]);
                            skillItem.uniq = devilItems_[i].num;
                            // itemId carries the taught skill ID, telling skill cards apart from
                            // rank-up entries later.
                            skillItem.itemId = devilItems_[i].value;
                            result.Add(skillItem);
                        }
                    }
                }
                // Item entries go ahead of the owned devils in the returned list.
                items = result.Concat(items).ToArray();
            }

            // 初回プレイチュートリアル
            if (isTutorial == true)
            {
                // In the first-play tutorial the list is narrowed to the one material chosen by
                // the server response.
                long[] ing = { ingame_material };

                // 選択されている合成素材のみ表示する
                items = _SortSelected(items, ing).ToArray();
            }

            return items;
        }
        public int GetDevilItemNum(int id)
        {
            // Matches on devil_id and returns the count of the first match, or 0.
            var find = Array.Find(devilItems_, T => T.devil_id == id);
            if (find == null)
            {
                return 0;
            }

            return find.num;
        }
        // スキルカードの所持数を取得する
        public int GetDevilItemNumBySkillId(int id)
        {
            var find = Array.Find(devilItems_, T => (T.devil_item_type == (int)SCDevilItem.DevilItemType.SKILL_CARD_LEARN && T.value == id));
            
            if (find == null)
            {
                return 0;
            }

            return find.num;
        }

        /// <summary>
        /// When sbd is the skill in the base devil's selected slot base_skill_idx, the cost is the
        /// first level's need_point from its active or passive data; otherwise it is the skill's
        /// cap_pt. base_skill_idx must be a valid slot when base_devil is set.
        /// </summary>
        public int GetSkillPoint(SCBD sbd)
        {
            bool isLearn = false;
            if (base_devil != null
                && base_devil.skl[base_skill_idx].id == sbd.id)
            {
                isLearn = true;
            }

            if (isLearn == true && sbd.active != null && sbd.active.skl_levels != null && sbd.active.skl_levels.Length > 0)
            { // Active
                SCSkillLevel skillLevel = sbd.active.skl_levels[0];
                return skillLevel.need_point;
            }
            if (isLearn == true && sbd.passive != null && sbd.passive.skl_levels != null && sbd.passive.skl_levels.Length > 0)
            { // Passive
                SCSkillLevelPassive skillLevel = sbd.passive.skl_levels[0];
                return skillLevel.need_point;
            }

            return sbd.cap_pt;
        }

        public bool IsIncludeRare(long[] devils)
        {
            return false;
        }
        /// <summary>
        /// Each IsInclude check skips 0 entries, which stand for empty material slots, and returns
        /// true on the first devil that matches; each uniq must be found in OrgDevils.
        /// </summary>
        public bool IsIncludeLv(long[] devils)
        {
            foreach (var devil in devils)
            {
                if (devil == 0)
                {
                    continue;
                }
                SCDevil dvl = FindOrgDevil(devil);
                // Example: a devil whose level has reached the maximum for its rarity counts as
                // leveled, and this returns true.
                if (Common.Context.GetDevilMaxLevel(dvl.rarity) <= dvl.lv)
                {
                    return true;
                }
            }
            return false;
        }
        public bool IsIncludeAwaken(long[] devils)
        {
            foreach (var devil in devils)
            {
                if (devil == 0)
                {
                    continue;
                }
                SCDevil dvl = FindOrgDevil(devil);
                if (dvl.is_awk == true)
                {
                    return true;
                }
            }
            return false;
        }
        public bool IsIncludeMaga(long[] devils)
        {
            foreach (var devil in devils)
            {
                if (devil == 0)
                {
                    continue;
                }
                SCDevil dvl = FindOrgDevil(devil);
                // Any non-null entry in mgtms counts as carrying one.
                foreach (var maga in dvl.mgtms)
                {
                    if (maga != null)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        public bool IsIncludeSkillPoint(long[] devils)
        {
            foreach (var devil in devils)
            {
                if (devil == 0)
                {
                    continue;
                }
                SCDevil dvl = FindOrgDevil(devil);
                if (dvl.HasSkillPoint == true)
                {
                    return true;
                }
            }
            return false;
        }
        public bool IsIncludeSkillLearn(long[] devils)
        {
            foreach (var devil in devils)
            {
                if (devil == 0)
                {
                    continue;
                }
                SCDevil dvl = FindOrgDevil(devil);
                // True if the devil has already inherited skills or raised skill levels.
                if (dvl.IsSkillLearn == true || dvl.IsSkillLevel == true)
                {
                    return true;
                }
            }
            return false;
        }
        public bool IsIncludeParty(long[] devils)
        {
            foreach (var devil in devils)
            {
                if (devil == 0)
                {
                    continue;
                }
                if (Array.Exists(res.parties, T => T == devil) == true)
                {
                    return true;
                }
            }
            return false;
        }
        public bool IsIncludeDispatch(long[] devils)
        {
            // dispatch_devils can be absent from the response; it then counts as no devil
            // dispatched.
            if (res.dispatch_devils == null)
            {
                return false;
            }

            foreach (var devil in devils)
            {
                if (devil == 0)
                {
                    continue;
                }
                if (Array.Exists(res.dispatch_devils, T => T == devil) == true)
                {
                    return true;
                }
            }
            return false;
        }
        // アイテムのタイプを確認
        public bool IsItemTypeByDevilId(int id, int type)
        {
            var find = Array.Find(devilItems_, T => T.devil_id == id);
            if (find == null)
            {
                return false;
            }

            if (find.devil_item_type == type)
            {
                return true;
            }
            return false;
        }
    };
    /// <summary>
    /// Collects the devils changed in this session, one entry per uniq, with the most recently
    /// updated devil last.
    /// </summary>
    public class Result
    {
        public List<SCDevil> devils = new List<SCDevil>(); // 継承した悪魔

        /// <summary>
        /// A null is ignored. An entry with the same uniq is removed first, so the new object
        /// replaces it and moves to the end.
        /// </summary>
        public void AddDevil(SCDevil devil)
        {
            if (devil == null)
            {
                return;
            }
            int index = devils.FindIndex(t => t.uniq == devil.uniq);
            if (index >= 0)
            {
                devils.RemoveAt(index);
            }

            devils.Add(devil);
        }
    }
}
