/*
 * Shows a description label that animates in on its first text and plays a change animation when
 * later text differs.
 */
using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;

namespace Peltevex.Scenes.ARTalkTGS
{
    public class TalkDescView : MonoBehaviour
    {
        [SerializeField] private Animator m_root_anim = default;
        
        [SerializeField] private Text m_desc = default;
        
        public static TalkDescView Create(Transform root)
        {
            TalkDescView view = Sys.UI.Manager.Create<TalkDescView>("Prefabs/ARTalkTGS/txt_desc_item", root);
            return view;
        }

        public void UIEntry(string text)
        {
            // Identical text does nothing; UIOut keeps the text, so text after it takes the change
            // path, not entry.
            if (m_desc.text == string.Empty)
            {
                m_desc.text = text;
                
                m_root_anim.SetTrigger("entry");
            }
            else if (m_desc.text != text)
            {
                m_desc.text = text;
                m_root_anim.SetTrigger("change");
            }
        }

        public void UIOut()
        {
            m_root_anim.SetTrigger("out");
        }
    }    
}
