/*
 * Holds the SCBD entries in data_, which must be assigned before any call, and answers lookups
 * over them: keyword search in free text, lookup by id, and filtering by is_place into lists, id
 * arrays and counts, with success counts also requiring the TalkPlayerPrefs talk flag for the id.
 */
using System.Collections.Generic;
using UnityEngine;
using Peltevex.Http.AR;
using Peltevex.Common.AR;


namespace Peltevex.Scenes.ARTalkTGS
{
    public class Model
    {
        public SCBD[] data_;

        public SCBD CheckKeyword(string key, bool in_plase)
        {
            if (key == null || key == string.Empty) { return null; }
            foreach (var scbd in data_)
            {
                // Tests whether the input text contains the entry keyword, not the reverse, and
                // returns the first match in data_ order.
                if (key.Contains(scbd.keyword))
                {
                    // Place entries count only when in_plase is true; otherwise the scan continues
                    // to later entries.
                    if (!scbd.is_place)
                    {
                        return scbd;
                    }
                    else if (in_plase)
                    {
                        return scbd;
                    }
                }
            }
            return null;
        }


        public SCBD GetSavedDevil(int id)
        {
            foreach (SCBD d in data_)
            {
                if (d.id == id) { return d; }
            }
            return null;
        }

        public SCBD[] GetStampList(bool isEvent)
        {
            List<SCBD> d = new List<SCBD>();
            foreach(SCBD entry in data_)
            {
                // isEvent true selects the place entries, false the others.
                if(entry.is_place == isEvent) {
                    d.Add(entry);
                }
            }
            return d.ToArray();
        }


        public int[] GetIds(bool isEvent)
        {
            List<int> d = new List<int>();
            foreach (SCBD entry in data_)
            {
                if (entry.is_place == isEvent)
                {
                    d.Add(entry.id);
                }
            }

            return d.ToArray();
        }

        public int GetCount(bool isEvent)
        {
            return GetStampList(isEvent).Length;
        }

        public int GetSuccessCount(bool isEvent)
        {
            List<SCBD> d = new List<SCBD>();
            foreach (SCBD entry in data_)
            {
                if (entry.is_place == isEvent && TalkPlayerPrefs.IsTalkFlg(entry.id))
                {
                    d.Add(entry);
                }
            }
            return d.Count;
        }
    }
}
