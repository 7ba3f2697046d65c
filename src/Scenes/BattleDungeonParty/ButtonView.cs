/*
 * A boost toggle button: Start sets its label from the text manager, shows the off state, then
 * checks whether the boost feature is locked. When it is locked, the main button is disabled and a
 * separate lock button raises onLock. Otherwise clicks raise onClick with the current boost state,
 * which callers can change through IsBoost.
 */
using UnityEngine;
using UnityEngine.UI;
using TALVORA.Text;

namespace Peltevex
{
    namespace Scenes
    {
        namespace BattleDungeonParty
        {
            public class ButtonView : MonoBehaviour
            {
                public System.Action<bool> onClick;
                public System.Action onLock;

                [SerializeField]
                Button btn = null;
                [SerializeField]
                GameObject goOn = null;
                [SerializeField]
                GameObject goOff = null;
                [SerializeField]
                Text txt = null;

                [SerializeField]
                Button btnLock = null;

                /// <summary>
                /// ブースト
                /// </summary>
				public bool IsBoost
				{
					// Uses activeInHierarchy, so this reads false while this view or any parent is
					// inactive, even if the on object itself was set active.
					get { return goOn.activeInHierarchy; }
					set
					{
						// Keeps the on and off objects mutually exclusive.
						goOn.SetActive(value);
						goOff.SetActive(!value);
					}
				}

				private void Start()
				{
                    txt.text = Manager.GetText("battle_party_btn_boost");
                    IsBoost = false;

                    goOn.SetActive(IsBoost);
                    goOff.SetActive(!IsBoost);

                    if (Common.Context.IsLock(Common.ContextInfo.Lock.Features.BOOST))
                    {
                        btn.interactable = false;

                        btnLock.gameObject.SetActive(true);
                        btnLock.onClick.AddListener(() =>
                        {
                            onLock?.Invoke();
                        });

                        btn.interactable = false;
                    }
                    else
                    {
                        btn.interactable = true;
                        btnLock.gameObject.SetActive(false);
                        btn.onClick.AddListener(() =>
                        {
                            // Passes the state at click time; the view never flips IsBoost itself,
                            // so the listener must set it.
                            onClick?.Invoke(IsBoost);
                        });
                    }
				}
            }
        }
    }
}
