/*
 * Stores AR conversation progress in PlayerPrefs: two tutorial flags, talk and name flags per id,
 * the id of the devil currently being detected, a JSON list of completion records, and a JSON list
 * of talked ids per event. Per-id keys begin with the title of Context.ar_event, or with an empty
 * prefix when no event is set, so the same id is tracked separately for each event. The JSON lists
 * are wrapped in Serialization<T> because JsonUtility serializes object fields, not a bare List.
 * The GetBackUp and SetBackUp methods export and re-import the stored data as JSON strings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Peltevex.Common;

namespace Peltevex.Common.AR
{
    public class TalkPlayerPrefs
    {
        /// <summary>
        /// Holds the id that SaveDetectingDevil stores; GetTalkingDevil reports -1 when it is
        /// missing, and SaveTalkSuccess clears it.
        /// </summary>
        private const string NOW_TALKING_DEVIL = "ar_talking_devil_id";
        private const string IS_TUTORIAL = "ar_talking_tutorial";
        private const string IS_TUTORIAL_FIRST = "ar_talking_tutorial_first";

        private const string COMP_LIST = "ar_talk_comp_list";

        public static bool isFinishTutorial() {
            // A missing key counts as not finished; only the stored value 1 counts as finished.
            if( !PlayerPrefs.HasKey(IS_TUTORIAL) ) return false;
            return PlayerPrefs.GetInt(IS_TUTORIAL) == 1;
        }

        public static bool isFinishTutorialFirst() {
            if( !PlayerPrefs.HasKey(IS_TUTORIAL_FIRST) ) return false;
            return PlayerPrefs.GetInt(IS_TUTORIAL_FIRST) == 1;
        }

        public static void FinishTutorial() {
            PlayerPrefs.SetInt( IS_TUTORIAL, 1 );
            PlayerPrefs.Save();
        }

        public static void FinishTutorialFirst() {
            PlayerPrefs.SetInt( IS_TUTORIAL_FIRST, 1 );
            PlayerPrefs.Save();
        }

        /// <summary>
        /// The key is the event title, then "_id_", then the id. For example, id 3 with an event
        /// titled T gives "T_id_3", and with no event it gives "_id_3".
        /// </summary>
        public static bool IsTalkFlg( int id ) {
            string eventKey = string.Empty;
            if (Context.ar_event != null) {
                eventKey = Context.ar_event.title;
            }
            string key = eventKey + "_id_" + id;
            if( !PlayerPrefs.HasKey(key) ) return false;

            return PlayerPrefs.GetInt(key) == 1;
        }

        /// <summary>
        /// Name flags use "_name_" keys with the same event prefix, so they never collide with the
        /// talk flags.
        /// </summary>
        public static void SaveNameFlg( int id ) {
            string eventKey = string.Empty;
            if (Context.ar_event != null) {
                eventKey = Context.ar_event.title;
            }
            string key = eventKey + "_name_" + id;

            PlayerPrefs.SetInt( key, 1 );
            PlayerPrefs.Save();
        }

        public static bool IsNameFlg(int id) {
            string eventKey = string.Empty;
            if (Context.ar_event != null) {
                eventKey = Context.ar_event.title;
            }
            string key = eventKey + "_name_" + id;
            if( !PlayerPrefs.HasKey(key) ) return false;

            return PlayerPrefs.GetInt(key) == 1;
        }

        /// <summary>
        /// Sets the talk flag, adds the id to the event's backup list, clears the currently-talking
        /// id, and then calls Save. That one Save also commits the backup list, because
        /// AddBackUpSuccess does not save by itself.
        /// </summary>
        public static void SaveTalkSuccess( int id ) {
            string eventKey = string.Empty;
            if (Context.ar_event != null) {
                eventKey = Context.ar_event.title;
            }
            string key = eventKey + "_id_" + id;
            // 会話済みのフラグを保存するだけ
            PlayerPrefs.SetInt(key, 1);

            AddBackUpSuccess(id);

            PlayerPrefs.DeleteKey(NOW_TALKING_DEVIL);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Returns true only if every id has its talk flag under the current event; an empty array
        /// returns true.
        /// </summary>
        public static bool IsComplete( int[] ids ) {
            foreach (int id in ids) {
                if (!IsTalkFlg(id)) return false;
            }
            return true;
        }

        /// <summary>
        /// Returns -1 when no id is stored.
        /// </summary>
        public static int GetTalkingDevil() {
            if( PlayerPrefs.HasKey(NOW_TALKING_DEVIL) ) {
                int id = PlayerPrefs.GetInt(NOW_TALKING_DEVIL);
                return id;
            }
            return -1;
        }

        public static void SaveDetectingDevil( int id ) {
            PlayerPrefs.SetInt( NOW_TALKING_DEVIL, id );
            PlayerPrefs.Save();
        }

        public static void DeleteDetectingDevil() {
            PlayerPrefs.DeleteKey( NOW_TALKING_DEVIL );
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Ignores a record that matches an existing one on both id and is_place; otherwise it
        /// appends the record and rewrites the whole JSON list.
        /// </summary>
        public static void SaveCompData( int id, int isPlace ) {
            CompData data = new CompData();
            data.id = id;
            data.is_place = isPlace;

            List<CompData> list = GetCompList();
            foreach (CompData d in list) {
                if (d.id == data.id && d.is_place == data.is_place) {
                    return;
                }
            }

            list.Add(data);

            string json = JsonUtility.ToJson( new Serialization<CompData>( list ) );

            PlayerPrefs.SetString( COMP_LIST, json );
            PlayerPrefs.Save();
        }

        public static List<CompData> GetCompList() {
            if( PlayerPrefs.HasKey(COMP_LIST) ) {
                string json = PlayerPrefs.GetString(COMP_LIST);
                // Deserializes the stored wrapper and returns its inner list.
                List<CompData> list = JsonUtility.FromJson<Serialization<CompData>>(json).ToList();
                return list;
            }
            return new List<CompData>();
        }

        /// <summary>
        /// Removes only the first record that matches on both id and is_place. The method returns
        /// right after Remove because continuing a foreach over a list that has just changed throws
        /// InvalidOperationException. If the key or a matching record is missing, nothing changes.
        /// </summary>
        public static void DeleteCompData( int id, int isPlace ) {
            if( PlayerPrefs.HasKey(COMP_LIST) ) {
                string json = PlayerPrefs.GetString(COMP_LIST);
                List<CompData> list = JsonUtility.FromJson<Serialization<CompData>>(json).ToList();
                foreach (CompData d in list) {
                    if (d.id == id && d.is_place == isPlace ) {
                        list.Remove(d);
                        string newjson = JsonUtility.ToJson( new Serialization<CompData>( list ) );
                        PlayerPrefs.SetString( COMP_LIST, newjson );
                        PlayerPrefs.Save();
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the raw stored JSON, or null if no completion has ever been saved.
        /// </summary>
        public static string GetBackUpCompList() {
            if( PlayerPrefs.HasKey(COMP_LIST) ) {
                string json = PlayerPrefs.GetString(COMP_LIST);
                return json;
            }
            return null;
        }

        /// <summary>
        /// Replaces the completion list with the given JSON as it is. A later GetCompList has to
        /// parse it, so it should have the Serialization&lt;CompData&gt; shape.
        /// </summary>
        public static void SetBackUpCompList(string json) {
            PlayerPrefs.SetString( COMP_LIST, json );
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Reads the "_ids" list only while an event is set; otherwise it returns null even if a
        /// key exists.
        /// </summary>
        public static string GetBackUpSuccessList() {

            if (Context.ar_event != null) {

                string key = Context.ar_event.title + "_ids";

                if (PlayerPrefs.HasKey(key)) {
                    string json = PlayerPrefs.GetString(key);
                    return json;
                }
            }
            return null;
        }

        /// <summary>
        /// Adds the id to the event's "_ids" JSON list and skips ids already in it. It writes the
        /// key without calling Save, so the caller's later Save persists it.
        /// </summary>
        public static void AddBackUpSuccess( int id ) {

            string eventKey = string.Empty;
            if (Context.ar_event != null) {
                eventKey = Context.ar_event.title;
            }
            string key = eventKey + "_ids";

            string json = GetBackUpSuccessList();

            List<int> list;
            if (json != null) {
                list = JsonUtility.FromJson<Serialization<int>>(json).ToList();
            }
            else {
                list = new List<int>();
            }
            foreach (int x in list) {
                if (x == id) {
                    return;
                }
            }
            list.Add(id);
            string newjson = JsonUtility.ToJson( new Serialization<int>( list ) );
            PlayerPrefs.SetString( key, newjson );
        }

        /// <summary>
        /// For each id in the backup JSON, calls SaveTalkSuccess and then SaveNameFlg. Restoring
        /// therefore sets both flags under the current event, clears the currently-talking id and
        /// saves after each id.
        /// </summary>
        public static void SetBackUpSuccess( string json ) {
            List<int> list = JsonUtility.FromJson<Serialization<int>>(json).ToList();
            foreach (int x in list) {
                SaveTalkSuccess(x);
                SaveNameFlg(x);
            }
        }

        /// <summary>
        /// One completion record; the pair of id and is_place is unique within the stored list.
        /// </summary>
        [Serializable]
        public class CompData {
            public int id;
            public int is_place;
        }

        /// <summary>
        /// JsonUtility cannot serialize a List at the top level, so the list is kept in a private
        /// [SerializeField] field and stored as {"target":[...]}.
        /// </summary>
        [Serializable]
        public class Serialization<T> {
            [SerializeField]
            List<T> target;
            public List<T> ToList() { return target; }

            public Serialization( List<T> target ) {
                this.target = target;
            }
        }

    }
}
