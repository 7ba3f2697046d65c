using UnityEngine;

namespace Peltevex.Common.UI
{
    /// <summary>
    /// サービス時にアクティブ化コントロール
    /// </summary>
    public class ButtonLocalizeCtrl : MonoBehaviour
    {
        [Tooltip("海外時のみ表示するかフラグ")]
        public bool isOverseaEnable;

        private void Start()
        {
            // In Development the device language decides: Japanese shows non-oversea objects and
            // hides oversea ones, anything else does the reverse.
            if (Static.CurrentServiceId == Static.CoordinationServiceId.Development)
            {
                if (Static.Language == SystemLanguage.Japanese)
                {
                    gameObject.SetActive(isOverseaEnable == false);
                }
                else
                {
                    gameObject.SetActive(isOverseaEnable);
                }
            }
            else
            {
                // Outside Development the service id decides: DistributionJa behaves like Japanese,
                // every other id like overseas.
                if (Static.CurrentServiceId == Static.CoordinationServiceId.DistributionJa)
                {
                    gameObject.SetActive(isOverseaEnable == false);
                }
                else
                {
                    gameObject.SetActive(isOverseaEnable);
                }
            }
        }
    }
}
