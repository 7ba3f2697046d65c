/*
 * Displays one stamp cell: the item's keyword, the devil's name or a hidden placeholder depending
 * on the saved name flag, and a pressed stamp when the talk flag is saved. SetUp, Refresh, Entry
 * and EntryDelay each reapply these two flag checks. Entry and EntryDelay read m_data, so SetUp or
 * Refresh must have run first.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;

namespace Peltevex.Scenes.ARTalkTGS
{
    public class StampItem : MonoBehaviour
    {
        [SerializeField] private Animator m_rootAnim = default;
        [SerializeField] private Animator m_stampAnim = default;

        [SerializeField] private Text m_devil_txt = default;
        [SerializeField] private Text m_object_txt = default;

        /// <summary>
        /// Kept so Entry and EntryDelay can re-read the flags for the same stamp.
        /// </summary>
        private Http.AR.SCBD m_data;

        public static StampItem Create(Http.AR.SCBD data, Transform root, string group = null)
        {
            StampItem item = Sys.UI.Manager.Create<StampItem>("Prefabs/ARTalkTGS/list_item", root, group);
            item.SetUp(data);
            return item;
        }

        public void Refresh(Http.AR.SCBD data)
        {
            // Used when a view is rebound to other data; the root animator goes straight to stay
            // instead of replaying entry.
            m_data = data;

            m_object_txt.text = data.display_keyward;

            m_rootAnim.SetTrigger("stay");

            if (Peltevex.Common.AR.TalkPlayerPrefs.IsNameFlg(data.id))
            {
                m_devil_txt.text = data.devil.name;
            }
            else
            {
                m_devil_txt.text = TALVORA.Text.Manager.GetText("ar_talk_devil_name_hidden");
            }

            if (Peltevex.Common.AR.TalkPlayerPrefs.IsTalkFlg(data.id))
            {
                m_stampAnim.SetTrigger("stay");
            }
            else 
            {
                // An unflagged stamp is sent out only while the animator sits in the pressed-stay
                // state, so a reused cell drops a stamp left from its previous data and an
                // unpressed cell is left alone.
                if (m_stampAnim.GetCurrentAnimatorStateInfo(0).IsName("ar_stamp_press_stay"))
                {
                    m_stampAnim.SetTrigger("out");
                }
            }
        }

        public void Entry()
        {
            m_rootAnim.SetTrigger("entry");

            if (Peltevex.Common.AR.TalkPlayerPrefs.IsNameFlg(m_data.id))
            {
                m_devil_txt.text = m_data.devil.name;
            }
            else
            {
                m_devil_txt.text = TALVORA.Text.Manager.GetText("ar_talk_devil_name_hidden");
            }

            if (Peltevex.Common.AR.TalkPlayerPrefs.IsTalkFlg(m_data.id))
            {
                m_stampAnim.SetTrigger("stay");
            }
            else
            {
                if (m_stampAnim.GetCurrentAnimatorStateInfo(0).IsName("ar_stamp_press_stay"))
                {
                    m_stampAnim.SetTrigger("out");
                }
            }
        }

        //delay entry
        public IEnumerator EntryDelay(float time)
        {
            // Same steps as Entry, run after the given delay; it only works when started as a
            // coroutine.
            yield return new WaitForSeconds(time);

            m_rootAnim.SetTrigger("entry");

            if (Peltevex.Common.AR.TalkPlayerPrefs.IsNameFlg(m_data.id))
            {
                m_devil_txt.text = m_data.devil.name;
            }
            else 
            {
                m_devil_txt.text = TALVORA.Text.Manager.GetText("ar_talk_devil_name_hidden");
            }

            if (Peltevex.Common.AR.TalkPlayerPrefs.IsTalkFlg(m_data.id))
            {
                m_stampAnim.SetTrigger("stay");
            }
            else
            {
                if (m_stampAnim.GetCurrentAnimatorStateInfo(0).IsName("ar_stamp_press_stay"))
                {
                    m_stampAnim.SetTrigger("out");
                }
            }
        }

        public void StampEntry()
        {
            // Only triggers the press animation; the talk flag is saved elsewhere, not here.
            if (m_stampAnim != null)
            {
                m_stampAnim.SetTrigger("entry");
            }
        }

        private void SetUp(Http.AR.SCBD data) 
        {
            m_data = data;

            m_object_txt.text = data.display_keyward;
            
            if (Peltevex.Common.AR.TalkPlayerPrefs.IsNameFlg(m_data.id))
            {
                m_devil_txt.text = m_data.devil.name;
            }
            else 
            {
                m_devil_txt.text = TALVORA.Text.Manager.GetText("ar_talk_devil_name_hidden");
            }

            if (Peltevex.Common.AR.TalkPlayerPrefs.IsTalkFlg(data.id))
            {
                m_stampAnim.SetTrigger("stay");
            }
            else
            {
                if (m_stampAnim.GetCurrentAnimatorStateInfo(0).IsName("ar_stamp_press_stay"))
                {
                    m_stampAnim.SetTrigger("out");
                }
            }
        }
    }
}
