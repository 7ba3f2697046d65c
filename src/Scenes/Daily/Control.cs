/*
 * Daily scene control whose lifecycle callbacks are all empty; the Daily scene itself moves the
 * flow between the prize and shop sub-scenes.
 */
using UnityEngine;

namespace Peltevex.Scenes.Daily
{
    public class Control : MonoBehaviour
    {
        #region Callback
        public void OnInit()
        {
        }

        public void OnStart()
        {
        }

        public void StartControl()
        {
        }

        public void StopControl()
        {
        }

        public void OnEnd()
        {
        }
        #endregion
    }
}
