/*
 * Dispatch-screen model built on the shared devil list model. It keeps the server response and
 * reads slots, slot count, task info and facility straight from it. Changes made through Update or
 * the DispatchInfo setter therefore show up wherever the response is passed on. Each assignment of
 * task info also reschedules the completion push from its timestamp.
 */
using UnityEngine;
using System.Linq;
using Peltevex.Http.Party;
using Peltevex.Http.Dispatch;
using Peltevex.Http.Devil;
using Peltevex.Http.Tutorial;
using Peltevex.Http.Facility;
using Peltevex.Game;
using System;
using System.Collections.Generic;

namespace Peltevex.Scenes.Dispatch
{
	public class Model : Game.DevilList.Model
	{
        private static readonly int TUTORIAL_ID = 307;
   
		public DispatchResponse	res;

        public void Initialize(DispatchResponse _res)
        {
            this.res = _res;
            this.igt = _res.igt;

            Game.Push.UpdateDispatchComplete(this.res.info.comp_ts);

            // Sets up the base list under the key "dispatch" with descending Order sort and race
            // filter.
            Initialize("dispatch", Sort.Order, Order.Descend, Filter.Race);
        }

        public bool isTutorial
        {
            get {
                return igt != null && igt.id == TUTORIAL_ID;
            }
        }

        /// <summary>
        /// Clears both the response's copy and the model's copy. isTutorial then turns false, and a
        /// later Initialize from this response does not bring the tutorial back.
        /// </summary>
        public void TutorialClear()
        {
            this.res.igt = null;
            this.igt = null;
        }

        public SCDevil[] SelectedDevils
        {
            get {
                // Keeps slot positions, with empty slots (0) becoming null. Each non-zero id must
                // match exactly one owned devil, as Single throws otherwise. For example, {12, 0,
                // 34} yields [devil 12, null, devil 34].
                return this.res.dispatches.Select(
                    delegate(long uniq) { 
                        if (uniq == 0) {
                            return null;
                        }
                        return Model.devils.Single(delegate(SCDevil T) { 
                            return T.uniq == uniq;
                        });
                    }).ToArray();
            }
        }

        public int SlotNum
        {
            get {
                return this.res.slot_num;
            }
        }

        public void Update(long uniq, int idx, SCDispatchInfo info)
        {
            if (info == null) {
                return;
            }

            this.res.dispatches[idx] = uniq;
            if (info != null) {
                this.DispatchInfo = info;
            }
        }

        public SCDevil[] DispatchDevils
        {
            get {
                List<SCDevil> ret = new List<SCDevil>();
                // Unlike SelectedDevils, this drops empty slots and unknown ids, so {12, 0, 34}
                // yields two devils and slot positions are lost.
                for (int i = 0; i < res.dispatches.Length; ++i) {
                    if (res.dispatches[i] == 0) {
                        continue;
                    }

                    SCDevil devil = Game.DevilList.Model.devils.Find(delegate(SCDevil t) {
                        return t.uniq == res.dispatches[i];
                    });
                    if (devil == null) {
                        continue;
                    }
                    ret.Add(devil);
                }

                return ret.ToArray();
            }
        }

        public long[] DispatchUniqIds
        {
            get {
                // Returns a new array, so callers may edit it without touching the response.
                return this.res.dispatches.Select(delegate(long uniq) {
                    return uniq;
                }).ToArray();
            }
        }

        public SCDispatchInfo DispatchInfo
        {
            get {
                return this.res.info;
            }
            set {
                this.res.info = value;
                Game.Push.UpdateDispatchComplete(this.res.info.comp_ts);
            }
        }

        public SCFacility Facility
        {
            get {
                return this.res.facility;
            }
        }
	}
}
