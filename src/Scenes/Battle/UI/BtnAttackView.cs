/*
 * Attack command button whose Awake sets the localized label and sub-label and requests the icon
 * for attribute 1; clicks reach callers through OnClick.
 */
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common;

namespace Peltevex.Scenes.Battle.UI
{
  // 攻撃
  public class BtnAttackView : Base<BtnAttackView>
  {
    [SerializeField]
    private Button btn_ = null;
    [SerializeField]
    private Text txt_ = null;
    [SerializeField]
    private Text txtAttack_ = null;

    [SerializeField]
    private RawImage rawAtkIcon_ = null;
    public UnityEngine.Events.UnityAction OnClick
    {
      set
      {
        // Null clears every listener; otherwise the delegate is removed before it is added, so
        // assigning the same delegate twice registers it once.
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
      return "battle_btn_attack";
    }

    protected override void Setup()
    {
    }

    void Awake()
    {
      txt_.text = TALVORA.Text.Manager.GetText("battle_command_attack");
      txtAttack_.text = TALVORA.Text.Manager.GetText("battle_command_attack_sub");

      // アイコン画像を変える
      Common.UI.ImageLoader.Request( rawAtkIcon_, Context.AttrToIconName( 1 ) + ".png", null);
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
