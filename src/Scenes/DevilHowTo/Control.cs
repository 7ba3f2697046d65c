/*
 * Drives the screen that shows how one devil can be obtained. OnInit copies the fusion chart from
 * Context into the model, and CreateFusionRaces reads it later. OnStart decides whether the
 * picture-summon row, a multi-race recipe or two-race pairs apply, builds the View once with those
 * results and wires each View callback to a scene change. StartControl and StopControl attach and
 * detach the back button and back-key handling. The back key and OnBack close the view, which ends
 * in OnClosed and a scene back, while the back button calls OnBackScene directly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TALVORA.uGUI;
using TALVORA.Scene;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Common.UI.Dialog;
using Peltevex.Http;
using Peltevex.Http.Devil;
using Peltevex.Http.Fusion;
using static Peltevex.Game.Fusion.Manager;
using Peltevex.Http.Map;
using Peltevex.Http.Quest;
using Peltevex.Http.Tutorial;
using Peltevex.Http.Prize;
using Peltevex.Scenes.Gacha;
using Peltevex.Scenes.Pictures;
using Peltevex.Scenes.Map;
using Peltevex.Scenes.Fusion;
using Peltevex.Scenes.DungeonSelect;
using Peltevex.Sys.Scene;

namespace Peltevex.Scenes.DevilHowTo
{
    /// <summary>
    /// 悪魔HOW TO GET Scene
    /// </summary>
    public class Control : MonoBehaviour, IBackKey
    {
        /// <summary>
        /// Bit flags, one per archetype, tested against a devil's summon_flag. GetCheckArchetype
        /// maps archetype numbers 0 to 4 onto these bits.
        /// </summary>
        private const int ARCHETYPE_FLAG_BASIC = 1 << 0;  ///< ベーシック
        private const int ARCHETYPE_FLAG_STR   = 1 << 1;  ///< 種族
        private const int ARCHETYPE_FLAG_INT   = 1 << 2;  ///< 知性
        private const int ARCHETYPE_FLAG_DEX   = 1 << 3;  ///< 器用
        private const int ARCHETYPE_FLAG_CON   = 1 << 4;  ///< 魂

        private Scene scene_ = null;
        private Model model_ = null;
        private View view_ = null;

        ButtonBack btnBack_ = null;

        /// <summary>
        /// CreateFusionRaces reads model_.chart, so this must have run before OnStart builds the
        /// fusion pairs.
        /// </summary>
        public void OnInit ()
        {
            Peltevex.Http.Fusion.SCChart chart = Peltevex.Common.Context.GetFusionChart();
            model_.chart = new Peltevex.Game.Fusion.Manager.FusionChart(chart.size, chart.tbl);
        }

        public void OnStart ()
        {
            // The view is built only once. Later OnStart calls leave the existing view and its
            // callbacks as they are.
            if (view_ == null) 
            {
                // The picture row is offered only when lock 45 is open, in-game tutorial 323 is
                // not listed, and the master data for the devil has the summon bit for
                // model_.devil.arc. CheckSummon gives false when FindDevil returns null.
                bool isPicture = !Context.IsLock(45) && !Context.IsInGameTutorialList(323) && CheckSummon(Context.FindDevil(model_.devil.id), model_.devil.arc);
                View.Tab tab = View.Tab.Talk;

                // These are the defaults used when fusion is limited or locked: no two-race pairs
                // and no multi-race recipe. With them the View shows its empty text on the Fusion
                // tab.
                model_.fusion_races = new int[][] { };
                model_.is_multi_race = false;
                // 合体情報
                if ( !model_.howto.limit_fusion)
                {
                    // 多種族合体
                    if ( !Context.IsLock(24) && !Context.IsInGameTutorialList(316))
                    {
                        // If any multi-race recipe has a res_id equal to this devil's id,
                        // is_multi_race is set. The scan stops at the first match.
                        int[] target_ids = Context.GetMultiFusionRecipes();

                        foreach( int target_id in target_ids) 
                        {
                            SCBDRecipe recipe = Context.FindMultiFusionRecipe(target_id);

                            if (recipe.res_id == model_.devil.id) 
                            {
                                model_.is_multi_race = true;
                                break;
                            }
                        }
                    }

                    // 2体合体
                    if ( !Context.IsLock(23) && !Context.IsInGameTutorialList(300) && !model_.is_multi_race)
                    {
                        // Two-race pairs are built only when no multi-race recipe produced this
                        // devil, so the View receives at most one kind of fusion data.
                        model_.fusion_races = CreateFusionRaces(Context.FindDevil(model_.devil.id).race);
                    }
                }

                // The picture flag is passed as a count of 1 or 0 because the View adds it to the
                // gacha row count, which reserves one extra row.
                view_ = View.Create(
                    model_.devil,
                    model_.howto,
                    model_.fusion_races,
                    model_.is_multi_race,
                    isPicture ? 1 : 0,
                    tab
                );

                view_.onClosed   = OnClosed;

                // The back button is parented to the view. Its click handler is set only in
                // StartControl.
                btnBack_ = ButtonBack.Create(view_.transform);

                // Every route uses the Backable attribute, so the target scene can return here.
                // Gacha goes through scene_.OnNextScene, while the other routes call
                // Manager.Change directly.
                view_.onGacha    = (gacha_id) => { var attr = Peltevex.Sys.Scene.Attribute.Backable; attr.arg = new Peltevex.Scenes.Gacha.Argument(gacha_id); scene_.OnNextScene("Gacha", attr); };
                view_.onQuest    = (quest_id) => { var attr = Peltevex.Sys.Scene.Attribute.Backable; attr.arg = new Peltevex.Scenes.Map.Argument(null, null, 0, quest_id); Peltevex.Sys.Scene.Manager.Change("Map", attr, null); };
                // A locked dungeon only opens a small dialog with a single Close button. No scene
                // change happens.
                view_.onDungeonLock = () => {
                    Peltevex.Common.UI.Dialog.Button[] btns = { Peltevex.Common.UI.Dialog.Button.Close };
                    new Peltevex.Common.UI.Dialog.Control(
                        null,
                        TALVORA.Text.Manager.GetText("devil_howto_dungeon_lock"),
                        null,
                        null,
                        Peltevex.Common.UI.Dialog.Size.S,
                        btns
                    );
                };
                view_.onDungeon  = (dungeon_id, floor_id) => { 
                    var attr = Peltevex.Sys.Scene.Attribute.Backable; 
                    attr.arg = new Peltevex.Scenes.DungeonSelect.Argument(dungeon_id, floor_id); 
                    Peltevex.Sys.Scene.Manager.Change("DungeonSelect", attr, null); 
                };
                view_.onPicture  = (devil_uniq_id) => { 
                    var attr = Peltevex.Sys.Scene.Attribute.Backable; 
                    attr.arg = new Peltevex.Scenes.Pictures.Argument(null){focus_devil = model_.devil, focus_tab = model_.devil.arc }; 
                    Peltevex.Sys.Scene.Manager.Change("Pictures", attr, null); 
                };
                // Two-race fusion opens Fusion with true and 0. Multi-race fusion passes false and
                // the devil id supplied by the view.
                view_.onFusionTwo= () => { var attr = Peltevex.Sys.Scene.Attribute.Backable; attr.arg = new Peltevex.Scenes.Fusion.Argument(true, 0); Peltevex.Sys.Scene.Manager.Change("Fusion", attr, null); };
                view_.onFusionMulti = (devil_id) => { var attr = Peltevex.Sys.Scene.Attribute.Backable; attr.arg = new Peltevex.Scenes.Fusion.Argument(false, devil_id); Peltevex.Sys.Scene.Manager.Change("Fusion", attr, null); };
            }
        }
        
        public void StartControl ()
        {
            // Mounting routes back-key presses to OnBackKey, which closes the view. The on-screen
            // button instead goes straight to OnBackScene.
            BackKey.Mount(this);

            btnBack_.onClick = () => {
                scene_.OnBackScene();
            };
        }

        public void StopControl ()
        {
            // This undoes both parts of StartControl, so neither the key nor the button acts while
            // control is stopped.
            BackKey.Unmount(this);

            btnBack_.onClick = null;
        }

        public void OnEnd ()
        {
        }

        public void OnBack ()
        {
            view_.Close();
        }

        public void OnBackKey ()
        {
            view_.Close();
        }

        /// <summary>
        /// Called from the view's onClosed. It passes no scene id, so Scene.OnNextScene falls back
        /// to Manager.Back.
        /// </summary>
        private void OnClosed ()
        {
            scene_.OnNextScene();
        }

	    /// <summary>
	    /// Values outside 0 to 4 fall back to the basic flag. For example, 7 gives 1.
	    /// </summary>
	    private int GetCheckArchetype(int devil_type)
        {
	        switch(devil_type)
            {
	        case 0: return ARCHETYPE_FLAG_BASIC;
	        case 1: return ARCHETYPE_FLAG_STR;
	        case 2: return ARCHETYPE_FLAG_INT;
	        case 3: return ARCHETYPE_FLAG_DEX;
	        case 4: return ARCHETYPE_FLAG_CON;
	        default: return ARCHETYPE_FLAG_BASIC;
	        }
        }

        /// <summary>
        /// Example: summon_flag 20 (bits 4 and 16) with devil_type 2 tests flag 4, so 20 &amp; 4 =
        /// 4 and the result is true. With devil_type 1 it tests flag 2, so 20 &amp; 2 = 0 and the
        /// result is false.
        /// </summary>
        private bool CheckSummon(SCBD dbd, int devil_type)
        {
	        if (dbd == null){
		        return false;
	        }

	        return (dbd.summon_flag & GetCheckArchetype(devil_type)) != 0;
        }

        /// <summary>
        /// Works in two passes. The first collects, in sort-id order, every race that has a
        /// non-zero chart entry against any race id from 1 to 33. The second tests every pair of
        /// collected races and keeps those whose chart result equals race_, each as one [race_a,
        /// race_b] array.
        /// </summary>
        private int[][] CreateFusionRaces(int race_)
        {
	        // 種族IDを50音順にソート
	        List<int> races = new List<int>();

	        // 三位一体のみ合体先なし
	        races.Add(0);

	        // Sort ids 1 to 33 are tried, and a race counts only if it fuses with at least one
	        // other race in the chart.
	        for (int i = 1; i < 34; i++)
            {
		        bool exist = false;
		        int race_id = Context.FindDevilRaceIdBySortId(i);

		        // Here j is used directly as a race id, not as a sort id, when probing the chart
		        // row of race_id.
		        for(int j = 1; j < 34; j++)
                {
			        int type = model_.chart.GetRaceType(race_id,j);
			        if (type != 0){
				        exist = true;
				        break;
			        }
		        }

		        if (exist)
                {
			        // The list follows sort-id order.
			        races.Add(race_id);
		        }
	        }
        
	        // 合体表から合体を作成
	        int race_cnt = races.Count;

	        List<int[]> fusions = new List<int[]>();

	        // 0は除く
	        for(int i = 1; i < race_cnt; i++){
		        // Index 0 holds the placeholder 0, so both loops start at 1 and the placeholder is
		        // never paired.
		        int race_a = races[i];

		        for(int j = 1; j < race_cnt; j++){
			        int race_b = races[j];

			        int type = model_.chart.GetRaceType(race_a,race_b);
			        if (type == race_){
				        // 被りはこないので被りチェックは無視
				        bool exists = fusions.Exists(t => {
					        if (t[0] == race_b && t[1] == race_a){
						        return true;
					        }
					        return false;
				        });

				        if(!exists){
					        fusions.Add(new int[]{ race_a, race_b});
				        }
			        }
		        }
	        }

	        // The array is empty when no pair yields race_. The View then treats the fusion tab as
	        // empty unless is_multi_race is set.
	        return fusions.ToArray();
        }

        /// <summary>
        /// Unmounts the back key again in case the object is destroyed while control is still
        /// started.
        /// </summary>
        void OnDestroy()
        {
            BackKey.Unmount(this);
        }
    }
}
