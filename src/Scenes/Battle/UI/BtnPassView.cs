/*
 * Pass command button that sets its localized label in Awake and exposes clicks through OnClick.
 */
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common;

namespace Peltevex.Scenes.Battle.UI
{
  // パス
  public class BtnPassView : Base<BtnPassView>
  {
    [SerializeField]
    private Button btn_ = null;
    [SerializeField]
    private Text txt_ = null;
    public UnityEngine.Events.UnityAction OnClick
    {
      set
      {
        // Null clears all listeners; any other delegate is removed then re-added, so repeated
        // assignment of the same delegate leaves one registration.
        if (value == null)
        {
          btn_.onClick.RemoveAllListeners();
        }
        else
        {
          btn_.onClick.RemoveListener(value);
          btn_.onClick.AddListener(value);
        }
      }
    }

    public static string PrefabName()
    {
      return "battle_btn_pass";
    }

    protected override void Setup()
    {
    }

    void Awake()
    {
      txt_.text = TALVORA.Text.Manager.GetText("battle_command_pass");
    }

    void Start()
    {
    }

    void Update()
    {
    }

    void OnDestroy()
    {
    }
  }
}
