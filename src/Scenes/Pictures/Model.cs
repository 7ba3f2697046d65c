/*
 * Keeps the sort, order and filter state for the pictures devil list, stores the sort and order
 * choices in PlayerPrefs, and holds the server's picture data and counts. The scene fills it
 * through the four-argument Initialize after the pictures request, and the string overload fills
 * the race filter labels. SortAndFilter first stores devil_type, which CheckFlg and _FilterSkill
 * read, then filters by the FilterIndex bits under FilterType and sorts by SortIndex and
 * OrderIndex. The Have and HaveNot filters look each devil up in pictures_devil_data, so that
 * array must be set before filtering with FilterType Other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Peltevex.Http.Pictures;
using Peltevex.Http.Devil;
using Peltevex.Http.Tutorial;
using Peltevex.Common;
using Text = TALVORA.Text;

namespace Peltevex.Scenes.Pictures
{
    /// <summary>
    /// モデル
    /// </summary>
    public class Model : Peltevex.Game.DevilList.Model
    {
        /// <summary>
        /// Values are bit positions in FilterIndex when FilterType is Other: bit 0 keeps devils
        /// whose picture entry has the current archetype flag, and bit 1 keeps those without it, so
        /// a FilterIndex of 3 keeps every devil.
        /// </summary>
        public enum FilterOther
        {
            Unknown = -1,
            Have = 0,
            HaveNot,
        }
        
        /// <summary>
        /// ソート
        /// </summary>
        public enum Sort
        {
            /// <summary>
            /// Order through Speed are used directly as indexes into sortItems, so the enum and
            /// that array must stay in the same order; Unknown matches the -1 that PlayerPrefs
            /// returns when nothing is stored.
            /// </summary>
            Unknown = -1,
            Order = 0,
            Rarity,
            Grade,
            PhyAtk,
            PhyDef,
            MagAtk,
            MagDef,
            Hp,
            Race,
            Name,
            Speed,
        }
        
        /// <summary>
        /// Bits tested against SCPictureDevil.type_flag in CheckFlg; devil_type 1 to 4 picks STR,
        /// INT, DEX or CON, and any other devil_type falls back to the value 1, which equals BASIC.
        /// </summary>
        public const int ARCHETYPE_FLAG_BASIC = 1 << 0;	// アーキタイプ0
        public const int ARCHETYPE_FLAG_STR = 1 << 1;	// アーキタイプ1
        public const int ARCHETYPE_FLAG_INT = 1 << 2;	// アーキタイプ2
        public const int ARCHETYPE_FLAG_DEX = 1 << 3;	// アーキタイプ3
        public const int ARCHETYPE_FLAG_CON = 1 << 4;	// アーキタイプ4

        /// <summary>
        /// Set by the scene's ReceiveArgument; is_selected is rewritten each time a child scene's
        /// result comes back.
        /// </summary>
        public Argument arg;
        public SCInGameTutorial igt;
        /// <summary>
        /// Set to true by the scene when new sort and filter settings arrive from the sort/filter
        /// scene.
        /// </summary>
        public bool is_reset = false;
        public int viewing_type;

        /// <summary>
        /// Archetype number stored by SortAndFilter; it picks the flag bit in CheckFlg and the
        /// arche skill in _FilterSkill.
        /// </summary>
        private int devil_type;
        private SCDevil[] return_list;

        /// <summary>
        /// One label per Sort value, indexed by the enum's int value; Initialize(string, bool)
        /// replaces entry 0 with the pictures number label.
        /// </summary>
        public string[] sortItems = new string[]
        {
            Text.Manager.GetText("devil_sort_order"),
            Text.Manager.GetText("devil_sort_rarity"),
            Text.Manager.GetText("devil_sort_grade"),
            Text.Manager.GetText("devil_param_phyatk"),
            Text.Manager.GetText("devil_param_phydef"),
            Text.Manager.GetText("devil_param_magatk"),
            Text.Manager.GetText("devil_param_magdef"),
            Text.Manager.GetText("devil_sort_hp"),
            Text.Manager.GetText("devil_sort_race"),
            Text.Manager.GetText("devil_sort_name"),
            Text.Manager.GetText("devil_sort_speed"),
        };

        /// <summary>
        /// Label j belongs to bit j of FilterIndex, and the Length of this array bounds the bit
        /// loop in _Filter.
        /// </summary>
        public string[] filterItems4 = new string[]
        {
            Text.Manager.GetText("devil_filter_have"),
            Text.Manager.GetText("devil_filter_have_not"),
        };
        
        private Sort sort_;
        public Model.Sort SortIndex
        {
            get
            {
                // PlayerPrefs is read on every access, so each sort key computed in _Sort reads
                // the stored value again; when nothing is stored, defaultSort is written under
                // SortPrefName.
                sort_ = (Model.Sort) PlayerPrefs.GetInt(SortPrefName, -1);
                if ((int) sort_ == -1)
                {
                    sort = defaultSort;
                    PlayerPrefs.SetInt(SortPrefName, (int) sort);
                }

                return sort_;
            }
            set
            {
                // The comparison is against the cached sort_, not the stored pref, so PlayerPrefs
                // is written only when the value differs from the last one read or set.
                if (sort_ != value)
                {
                    sort_ = value;
                    PlayerPrefs.SetInt(SortPrefName, (int) value);
                }
            }
        }
        
        public Order OrderIndex
        {
            get
            {
                // Same read-on-every-access pattern as SortIndex, using the base field order and
                // OrderPrefName.
                order = (Order) PlayerPrefs.GetInt(OrderPrefName, -1);
                if ((int) order == -1)
                {
                    order = defaultOrder;
                    PlayerPrefs.SetInt(OrderPrefName, (int) order);
                }

                return order;
            }
            set
            {
                if (order != value)
                {
                    order = value;
                    PlayerPrefs.SetInt(OrderPrefName, (int) value);
                }
            }
        }

        public string SortName
        {
            get
            {
                // An out-of-range stored value such as -1 is reset to Order, which also writes the
                // pref, before it is used to index sortItems.
                if ((int) SortIndex < 0 || (int) SortIndex >= sortItems.Length)
                {
                    SortIndex = Sort.Order;
                }
                return sortItems[(int) SortIndex];
            }
        }
        
        private SCPictureDevil[] pictures_devil_data;
        public SCPictureDevil[] Pictures_devil_data
        {
            get { return this.pictures_devil_data; }
        }
        
        private int limit_devil_num;
        public int Limit_devil_num
        {
            get { return this.limit_devil_num; }
        }
        
        private int have_devil_num;
        public int Have_devil_num
        {
            get { return this.have_devil_num; }
        }

        private int cost_resource;
        public int Cost_resource
        {
            get { return this.cost_resource; }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize
        (
            SCPictureDevil[] pictures_devil_data,
            int limit_devil_num,
            int have_devil_num,
            int cost_resource
        )
        {
            this.pictures_devil_data = pictures_devil_data;
            this.limit_devil_num = limit_devil_num;
            this.have_devil_num = have_devil_num;
            this.cost_resource = cost_resource;
            
            // Each Initialize pushes the current cost_resource to the player info as the ticket
            // count.
            Peltevex.Game.PlayerInfo.Model.SetTicket(cost_resource);
        }
        
        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize
        (
            int have_devil_num,
            int cost_resource
        )
        {
            // Partial refresh after a purchase confirmation: the picture list and limit from the
            // earlier call are kept.
            this.have_devil_num = have_devil_num;
            this.cost_resource = cost_resource;
            
            Peltevex.Game.PlayerInfo.Model.SetTicket(cost_resource);
        }

        /// <summary>
        /// When is_igt is true, the saved sort and filter are discarded and the defaults are
        /// written back.
        /// </summary>
        public void Initialize(string identifier, bool is_igt)
        {
            this.identifier = identifier;
            
            for (var i = 0; i < filterItems1.Length; i++)
            {
                // Race names are copied by index, so Context.devil_race needs at least
                // filterItems1.Length entries; _FilterRace later turns these names back into race
                // ids.
                filterItems1[i] = Context.devil_race[i].name;
            }
            
            sortItems[0] = Text.Manager.GetText("pictures_sort_num");
            
            if (is_igt)
            {
                ResetSortAndFilter();
            }
        }

        /// <summary>
        /// ソートとフィルターを行う
        /// </summary>
        /// <param name="set_list"></param>
        /// <returns></returns>
        public SCDevil[] SortAndFilter(SCDevil[] set_list, int devil_type)
        {
            // セットしたい悪魔リスト
            this.devil_type = devil_type;
            // The base field orderedDevils holds the working list through filtering and sorting,
            // and ends as the sorted result.
            this.orderedDevils = set_list;
            
            // フィルター
            this.orderedDevils = _Filter(this.orderedDevils).ToArray();
            
            // ソート
            this.orderedDevils = _Sort(this.orderedDevils).ToArray();

            // ソートされた配列でリストを作る
            return_list = new SCDevil[this.orderedDevils.Length];
            // The returned array is separate from orderedDevils, so a caller reordering it leaves
            // the model's list alone; the SCDevil objects themselves are shared.
            for (int i = 0; i < this.orderedDevils.Length; i++)
            {
                return_list[i] = this.orderedDevils[i];
            }

            return return_list;
        }

        public bool CheckFilter()
        {
            // Example: sort Order with FilterIndex 0 gives false; any other sort or any set filter
            // bit gives true.
            return SortIndex != Sort.Order || FilterIndex != 0;
        }

        private void ResetSortAndFilter()
        {
            // The setters skip writing when the cached value already equals the new one, so each
            // setting is also written straight to PlayerPrefs so the stored defaults are certain.
            SortIndex = Model.Sort.Order;
            PlayerPrefs.SetInt(SortPrefName, (int) Model.Sort.Order);
            OrderIndex = Order.Ascend;
            PlayerPrefs.SetInt(OrderPrefName, (int) Order.Ascend);
            FilterType = Peltevex.Game.DevilList.Model.Filter.Other;
            PlayerPrefs.SetInt(FilterTypePrefName, (int) Peltevex.Game.DevilList.Model.Filter.Other);
            FilterIndex = 0;
            PlayerPrefs.SetInt(FilterIndexPrefName, 0);
        }

        #region フィルター

        protected override IEnumerable<SCDevil> _Filter(SCDevil[] devils)
        {
            // Zero means no filter bit is selected, and the list is returned unchanged whatever
            // FilterType is.
            var flag = FilterIndex;
            if (flag==0)
            {
                return devils;
            }

            var filterType = FilterType;
            switch (filterType)
            {
                case Peltevex.Game.DevilList.Model.Filter.Race:
                    return _FilterRace(devils);
                case Peltevex.Game.DevilList.Model.Filter.Attr:
                    return _FilterAttr(devils);
                case Peltevex.Game.DevilList.Model.Filter.Skill:
                    return _FilterSkill(devils);
                case Peltevex.Game.DevilList.Model.Filter.Other:
                    // A devil passes if any selected bit's check succeeds; with only bit 1 set
                    // (FilterIndex 2), a devil passes when CheckFlg returns false.
                    return devils.Where(d =>
                    {
                        var isHit = false;

                        for (var j = 0; j < filterItems4.Length; j++)
                        {
                            if ((1L << j & flag) == 0) continue;

                            FilterOther filterOther = (FilterOther) j;
                            switch (filterOther)
                            {
                                case FilterOther.Have:
                                    isHit = CheckFlg(d.id);
                                    break;
                                case FilterOther.HaveNot:
                                    isHit = !CheckFlg(d.id);
                                    break;
                            }
                            
                            if (isHit)
                            {
                                return true;
                            }
                        }

                        return false;
                    });
            }
            
            // A FilterType with no case here leaves the list unfiltered.
            return devils;
        }

        /// <summary>
        /// Bit i of FilterIndex selects race name filterItems1[i], which is mapped to a race id; a
        /// devil is kept when its master race equals any selected id, and devils without a master
        /// are dropped.
        /// </summary>
        protected override IEnumerable<SCDevil> _FilterRace(SCDevil[] devils)
        {
            var flag = FilterIndex;
            if (flag == 0)
            {
                return devils;
            }

            return devils.Where(d =>
            {
                for (var i = 0; i < filterItems1.Length; i++)
                {
                    if ((1L << i & flag) == 0) continue;

                    var raceId = Context.GetDevilRaceID(filterItems1[i]);
                    var master = Context.FindDevil(d.id);
                    if (master != null && master.race == raceId)
                    {
                        return true;
                    }
                }

                return false;
            });
        }

        protected override IEnumerable<SCDevil> _FilterSkill(SCDevil[] devils)
        {
            var flag = FilterIndex;
            if (flag == 0)
            {
                return devils;
            }

            return devils.Where(d =>
            {
                // Builds a bitmask from the devil's skills: bits 0 to 7 from the attr of a type 1
                // active skill (attr 1 gives bit 0, attr 128 gives bit 7), bits 8 to 12 for active
                // types 2 to 6, and bit 13 for any passive; the devil is kept when this mask
                // shares a bit with FilterIndex, so a type 3 skill sets 512 and matches
                // FilterIndex 512.
                long skillFlag = 0;
                var master = Context.FindDevil(d.id);
                // The awake slot is first replaced by the archetype's skill at level 1, writing
                // into the passed devil's own skl array, so the change stays on the objects in the
                // returned list.
                d = SetArcheSkill(d, GetArcheSkillId(master, devil_type), GetAwkIdx(master));

                for (var i = 0; i < d.skl.Length; i++)
                {
                    var skill = Context.FindDevilSkill(d.skl[i].id);
                    if (skill == null) continue;

                    // A skill with a passive part only sets bit 13, even if it also has an active
                    // part.
                    if (skill.passive != null)
                    {
                        skillFlag |= 1L << 13;
                    }
                    else if (skill.active != null)
                    {
                        switch (skill.active.type)
                        {
                            case 1:
                                switch (skill.active.attr)
                                {
                                    case 1: skillFlag |= 1L; break;
                                    case 2: skillFlag |= 2L; break;
                                    case 4: skillFlag |= 4L; break;
                                    case 8: skillFlag |= 8L; break;
                                    case 16: skillFlag |= 16L; break;
                                    case 32: skillFlag |= 32L; break;
                                    case 64: skillFlag |= 64L; break;
                                    case 128: skillFlag |= 128L; break;
                                }
                                break;
                            case 2:
                                skillFlag |= 1L << 8;
                                break;
                            case 3:
                                skillFlag |= 1L << 9;
                                break;
                            case 4:
                                skillFlag |= 1L << 10;
                                break;
                            case 5:
                                skillFlag |= 1L << 11;
                                break;
                            case 6:
                                skillFlag |= 1L << 12;
                                break;
                        }
                    }
                }

                return (skillFlag & flag) != 0;
            });
        }

        /// <summary>
        /// Linear search for the first picture entry with the devil's id; no entry gives false.
        /// Example: devil_type 2 tests flag 4, and type_flag 5 (binary 101) gives true.
        /// </summary>
        private bool CheckFlg(int devil_id)
        {
            SCPictureDevil flag_pd = null;

            for (var i = 0; i < this.pictures_devil_data.Length; i++)
            {
                if (this.pictures_devil_data[i].devil_id == devil_id)
                {
                    flag_pd = this.pictures_devil_data[i];
                    break;
                }
            }

            if (flag_pd != null)
            {
                int archetype = 1;

                switch (this.devil_type)
                {
                    case 1:
                        archetype = Model.ARCHETYPE_FLAG_STR;
                        break;
                    case 2:
                        archetype = Model.ARCHETYPE_FLAG_INT;
                        break;
                    case 3:
                        archetype = Model.ARCHETYPE_FLAG_DEX;
                        break;
                    case 4:
                        archetype = Model.ARCHETYPE_FLAG_CON;
                        break;
                    default:
                        break;
                }

                return !(((flag_pd.type_flag & archetype) == 0));
            }

            return false;

        }

        /// <summary>
        /// Price of the first arche whose type matches, or 0 when arches is null or none matches.
        /// </summary>
        private int GetCost(SCBD dbd, int type)
        {
                if (dbd.arches != null)
                {
                    var arch = System.Array.Find(dbd.arches, (SCBDArche t) => { return t.type == type;} );
                    if (arch != null)
                    {
                        return arch.price;
                    }
                }
                return 0;
        }

        /// <summary>
        /// Id of the first arche whose type matches, or -1 when arches is null or none matches.
        /// </summary>
        private int GetArcheSkillId(SCBD dbd, int type)
        {
            if (dbd.arches != null)
            {
                for (var i = 0; i < dbd.arches.Length; i++)
                {
                    if (dbd.arches[i].type == type)
                    {
                        return dbd.arches[i].id;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Index of the first skill marked is_awake in the master data, or -1; SetArcheSkill uses
        /// it as an index into the devil's own skl array.
        /// </summary>
        private int GetAwkIdx(SCBD dbd)
        {
            if (dbd.skl != null)
            {
                for (var i = 0; i < dbd.skl.Length; i++)
                {
                    if (dbd.skl[i].is_awake)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        private SCDevil SetArcheSkill(SCDevil devil, int id, int awk_idx)
        {
            // Writes only when both lookups succeeded and the awake index fits inside the devil's
            // skill array; otherwise the devil is returned unchanged.
            if (devil != null && id != -1 && awk_idx != -1 && devil.skl.Length > awk_idx)
            {
                devil.skl[awk_idx].id = id;
                devil.skl[awk_idx].lv = 1;
            }
            return devil;
        }
        
        #endregion
        
        #region ソート

        protected IEnumerable<SCDevil> _Sort(SCDevil[] devils)
        {
            // Keys are boxed and compared by the default comparer, so within one sort every key
            // has the same type; Name compares strings, while picture number, grade and race come
            // from master data and the stats come from the devil itself.
            Func<SCDevil, System.Object> _sort = _devil =>
            {
                var master = Context.FindDevil(_devil.id);
                switch (SortIndex)
                {
                    case Sort.Order:
                        return master.pictures_no;
                    case Sort.Rarity:
                        return _devil.rarity;
                    case Sort.Grade:
                        return master.grade;
                    case Sort.PhyAtk:
                        return _devil.patk;
                    case Sort.PhyDef:
                        return _devil.pdef;
                    case Sort.MagAtk:
                        return _devil.matk;
                    case Sort.MagDef:
                        return _devil.mdef;
                    case Sort.Hp:
                        return _devil.hp;
                    case Sort.Race:
                        return master.race;
                    case Sort.Name:
                        return master.name;
                    case Sort.Speed:
                        return _devil.agi;
                    default:
                        return 0;
                }
            };

            // OrderBy and OrderByDescending are stable, so ties keep the filtered order; an Order
            // value other than Ascend or Descend returns the list unsorted.
            if (OrderIndex == Order.Ascend)
            {
                return devils.OrderBy(d => _sort(d));
            }
            if (OrderIndex == Order.Descend)
            {
                return devils.OrderByDescending(d => _sort(d));
            }
            else
            {
                return devils;
            }
        }

        #endregion
    }
}
