/*
 * Turns two serialized reference transforms into a position, a rotation and one extra value for a
 * ViewCamera.
 */
using UnityEngine;
using Peltevex.Common.UI;
using Peltevex.Game.Devil;
using Peltevex.Http.DevilSkill;

namespace Peltevex.Scenes.Battle
{
    public class SkillCamera : MonoBehaviour
    {
        #region Field
        //--------------------------------------------------
        // Field
        //--------------------------------------------------
        public Animator animator;

        [SerializeField]
        private Transform camRef;

        [SerializeField]
        private Transform tgtRef;
        #endregion Field

        #region Method
        //--------------------------------------------------
        // Methods
        //--------------------------------------------------
        public void CopyParam(ViewCamera dst)
        {
            //外カメラベースに補正値を付与
            //変化量の計算
            Vector3 v = tgtRef.localPosition - camRef.localPosition;
            //回転量の計算
            Quaternion q = Quaternion.LookRotation(v);
            // The view faces from camRef toward tgtRef, so their positions must differ; camRef's
            // localScale carries extra data, with y used as a roll in degrees about the forward
            // axis and x passed as the third argument of setCameraParam.
            dst.setCameraParam(camRef.localPosition, q * Quaternion.AngleAxis(camRef.localScale.y, new Vector3(0, 0, 1)), camRef.localScale.x);
        }
        #endregion Method
        // End of Methods
    }
}
