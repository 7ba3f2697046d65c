/*
 * Holds the settings passed into the sort/filter scene. These are the sort labels and chosen
 * index; up to five filter groups, each with a selection value, a label array and a tab heading; a
 * message, the sort direction, a type and optional in-game tutorial data. The full constructor
 * sets every field. The Create overloads cover sort-only and one to five filter groups. Groups a
 * call does not take keep their defaults: null arrays, null tabs and zero selection values. Only
 * the full constructor and the two-to-five group overloads take filterSelected and filterMulti;
 * the others leave them 0 and false.
 */
using UnityEngine;
using TALVORA.uGUI;
using Peltevex.Sys.UI;
using Peltevex.Utility;
using Peltevex.Http;

using ArgFriend = Peltevex.Scenes.Friend.Argument;
using Peltevex.Http.Tutorial;

namespace Peltevex.Scenes.SortFilter
{
    /// <summary>
    /// All fields are public and are filled either by the positional constructor or by object
    /// initializers in the Create overloads.
    /// </summary>
    public class Argument
    {
        // ソート
        public string[] sorts;
        public int sortIndex;

        // フィルター
        public int filterSelected;
        /// <summary>
        /// Only the full constructor and the two-to-five group overloads set these two fields;
        /// other paths leave 0 and false.
        /// </summary>
        public bool filterMulti;
		/// <summary>
		/// The filterIndexN, filtersN and tabN fields line up by number; for example, group 3
		/// always uses filterIndex3, filters3 and tab3 together in every overload.
		/// </summary>
		public long filterIndex1;
		public long filterIndex2;
		public long filterIndex3;
        public long filterIndex4;
        public long filterIndex5;

        // フィルター個別
        public string[] filters1;
        /// <summary>
        /// Any group a Create overload does not take stays null here, so readers must allow for a
        /// null label array.
        /// </summary>
        public string[] filters2;
        public string[] filters3;
        public string[] filters4;
        public string[] filters5;

        // 見出し
        public string tab1;
        /// <summary>
        /// Tab headings follow the same numbering and stay null for groups that were not supplied.
        /// </summary>
        public string tab2;
        public string tab3;
        public string tab4;
        public string tab5;
        
        // フィルタータイプ表示マスク
        public int filterMask;
        
        // フィルター文言
        public string filterMsg;

        // 昇降
        public bool ascend;
        
        // タイプ（現状フレンドで使用中） ※その他は未使用のためとくに定義しない
        public int type;
        
        // チュートリアル差分情報
        public SCInGameTutorial igt;

        // 空
        public Argument()
        {
        }

        // フィルタつき
        public Argument( string[] sorts, int sortIndex,
                         int filterSelected, bool filterMulti,
                         long filterIndex1, long filterIndex2, long filterIndex3, long filterIndex4, long filterIndex5, 
                         string[] filters1, string[] filters2, string[] filters3, string[] filters4, string[] filters5,
                         string tab1, string tab2, string tab3, string tab4, string tab5,
                         string filterMsg,
                         bool ascend, 
                         int filterMask = 0,
                         int type = 0,
                         SCInGameTutorial igt = null )
        {
            // In the positional constructor, filterMask, type and igt default to 0, 0 and null
            // when omitted. Every other field must be passed, even for unused groups.
            this.sorts = sorts;
            this.sortIndex = sortIndex;
            this.filterSelected = filterSelected;
            this.filterMulti = filterMulti;
            this.filterIndex1 = filterIndex1;
            this.filterIndex2 = filterIndex2;
            this.filterIndex3 = filterIndex3;
            this.filterIndex4 = filterIndex4;
            this.filterIndex5 = filterIndex5;
            this.filters1 = filters1;
            this.filters2 = filters2;
            this.filters3 = filters3;
            this.filters4 = filters4;
            this.filters5 = filters5;
            this.tab1 = tab1;
            this.tab2 = tab2;
            this.tab3 = tab3;
            this.tab4 = tab4;
            this.tab5 = tab5;
            this.filterMsg = filterMsg;
            this.ascend = ascend;
            this.filterMask = filterMask;
            this.type = type;
            this.igt = igt;
        }
        
        // ソートのみ
        public static Argument Create( string[] sorts, int sortIndex, 
                                       bool ascend, 
                                       int type = 0, SCInGameTutorial igt = null )
        {
            // In the sort-only overload, every filter field keeps its default, including filterMsg
            // and filterMask, so the scene receives no filter group at all.
            return new Argument ()
            {
                sorts = sorts,
                sortIndex = sortIndex,
                ascend = ascend,
                type = type,
				igt = igt,
            };
        }

        // フィルター
		public static Argument Create( string[] sorts, int sortIndex, 
                                       bool ascend,
				                       long filterIndex1, string[] filters1, string tab1,
				                       string filterMsg,
				                       int filterMask = 0,
                                       int type = 0, SCInGameTutorial igt = null )
		{
			// With a single group, filterSelected stays 0 and filterMulti stays false, because
			// this overload does not take them. Groups 2 to 5 stay null and 0.
			return new Argument ()
			{
				sorts = sorts,
				sortIndex = sortIndex,
				ascend = ascend,
				filterIndex1 = filterIndex1,
                filters1 = filters1,
                tab1 = tab1,
                filterMask = filterMask,
				filterMsg = filterMsg,
				type = type,
				igt = igt,
			};
		}
		
		// フィルター２種
		public static Argument Create( string[] sorts, int sortIndex, 
                                       bool ascend,
                                       int filterSelected, bool filterMulti,
				                       long filterIndex1, string[] filters1, string tab1,
				                       long filterIndex2, string[] filters2, string tab2,
				                       string filterMsg,
				                       int filterMask = 0,
                                       int type = 0, SCInGameTutorial igt = null )
		{
			// Groups 3 to 5 are left null and 0; filterSelected and filterMulti come from the
			// caller.
			return new Argument ()
			{
				sorts = sorts,
				sortIndex = sortIndex,
				ascend = ascend,
				filterSelected = filterSelected,
				filterMulti = filterMulti,
				filterIndex1 = filterIndex1,
                filters1 = filters1,
                tab1 = tab1,
				filterIndex2 = filterIndex2,
                filters2 = filters2,
                tab2 = tab2,
				filterMask = filterMask,
				filterMsg = filterMsg,
				type = type,
				igt = igt,
			};
		}
		
		// フィルター３種
		public static Argument Create( string[] sorts, int sortIndex, 
                                       bool ascend,
                                       int filterSelected, bool filterMulti,
				                       long filterIndex1, string[] filters1, string tab1,
				                       long filterIndex2, string[] filters2, string tab2,
				                       long filterIndex3, string[] filters3, string tab3,
				                       string filterMsg,
				                       int filterMask = 0,
                                       int type = 0, SCInGameTutorial igt = null )
		{
			// Groups 4 and 5 are left null and 0.
			return new Argument ()
			{
				sorts = sorts,
				sortIndex = sortIndex,
				ascend = ascend,
				filterSelected	= filterSelected,
				filterMulti 	= filterMulti,
				filterIndex1 	= filterIndex1,
                filters1		= filters1,
                tab1			= tab1,
				filterIndex2	= filterIndex2,
                filters2		= filters2,
                tab2			= tab2,
				filterIndex3	= filterIndex3,
                filters3		= filters3,
                tab3			= tab3,
				filterMask		= filterMask,
				filterMsg		= filterMsg,
				type			= type,
				igt 			= igt,
            };
		}
		
		// フィルター４種
		public static Argument Create( string[] sorts, int sortIndex, 
                                       bool ascend,
                                       int filterSelected, bool filterMulti,
				                       long filterIndex1, string[] filters1, string tab1,
				                       long filterIndex2, string[] filters2, string tab2,
				                       long filterIndex3, string[] filters3, string tab3,
				                       long filterIndex4, string[] filters4, string tab4,
				                       string filterMsg,
				                       int filterMask = 0,
                                       int type = 0, SCInGameTutorial igt = null )
		{
			// Only group 5 is left null and 0.
			return new Argument ()
			{
				sorts			= sorts,
				sortIndex		= sortIndex,
				ascend 			= ascend,
				filterSelected	= filterSelected,
				filterMulti 	= filterMulti,
				filterIndex1 	= filterIndex1,
                filters1 		= filters1,
                tab1 			= tab1,
				filterIndex2 	= filterIndex2,
                filters2 		= filters2,
                tab2 			= tab2,
				filterIndex3 	= filterIndex3,
                filters3 		= filters3,
                tab3 			= tab3,
				filterIndex4 	= filterIndex4,
                filters4 		= filters4,
                tab4 			= tab4,
				filterMask		= filterMask,
				filterMsg		= filterMsg,
				type 			= type,
				igt 			= igt,
            };
		}

		// フィルター５種
		public static Argument Create( string[] sorts, int sortIndex, 
                                       bool ascend,
                                       int filterSelected, bool filterMulti,
				                       long filterIndex1, string[] filters1, string tab1,
				                       long filterIndex2, string[] filters2, string tab2,
				                       long filterIndex3, string[] filters3, string tab3,
				                       long filterIndex4, string[] filters4, string tab4,
				                       long filterIndex5, string[] filters5, string tab5,
				                       string filterMsg,
				                       int filterMask = 0,
                                       int type = 0, SCInGameTutorial igt = null )
		{
			// This matches the full constructor in content. Here sorts, sortIndex and ascend come
			// first, and each group's selection value, labels and tab are adjacent.
			return new Argument ()
			{
				sorts			= sorts,
				sortIndex		= sortIndex,
				ascend 			= ascend,
				filterSelected	= filterSelected,
				filterMulti 	= filterMulti,
				filterIndex1 	= filterIndex1,
                filters1 		= filters1,
                tab1 			= tab1,
				filterIndex2 	= filterIndex2,
                filters2 		= filters2,
                tab2 			= tab2,
				filterIndex3 	= filterIndex3,
                filters3 		= filters3,
                tab3 			= tab3,
				filterIndex4 	= filterIndex4,
                filters4 		= filters4,
                tab4 			= tab4,
				filterIndex5 	= filterIndex5,
                filters5 		= filters5,
                tab5 			= tab5,
				filterMask		= filterMask,
				filterMsg		= filterMsg,
				type 			= type,
				igt 			= igt,
            };
		}
    }
}
