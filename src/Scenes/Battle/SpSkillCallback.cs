using UnityEngine;

namespace Peltevex.Scenes.Battle
{
    /// <summary>
    /// 切札演出中にタイムライン演出から呼ばれる関数郡.
    /// </summary>
    public class SpSkillCallback : MonoBehaviour
    {
        /// <summary>
        /// ステージの背景モデルを非表示にします.
        /// </summary>
        public void BGOff(float frames)
        {
            ViewStage vs = ViewStage.GetInstance();
            // No stage view exists outside a battle stage, so the callback does nothing instead of
            // throwing.
            if (vs == null)
            {
                return;
            }

            // Only the background model is hidden; BGOn has to be called to show it again.
            vs.mStgModel.SetActive(false);
        }

        /// <summary>
        /// ステージの背景モデルを表示します.
        /// </summary>
        public void BGOn(float frames)
        {
            ViewStage vs = ViewStage.GetInstance();
            if (vs == null)
            {
                return;
            }

            vs.mStgModel.SetActive(true);
        }


        /// <summary>
        /// 悪魔オートCAMオンへ.
        /// </summary>
        public void CamAutoFOV(float frames)
        {
        }

        /// <summary>
        /// 悪魔オートCAMオフへ.
        /// </summary>
        public void CamAutoFOVOff(float frames)
        {
        }

        /// <summary>
        /// カメラを悪魔講演者のRootに寄せる.
        /// </summary>
        public void CamIntCasterRoot(float frames)
        {
        }

        /// <summary>
        /// カメラを講演者達のセンターに近づける.
        /// </summary>
        public void CamIntCastersCenter(float frames)
        {
        }

        /// <summary>
        /// カメラを敵のみんなのセンターに近づける.
        /// </summary>
        public void CamIntEnemiesCenter(float frames)
        {
        }

        /// <summary>
        /// イベントカメラ終了.
        /// </summary>
        public void CamIntOff(float frames)
        {
        }

        /// <summary>
        /// カメラを敵全体のセンターに戻す.
        /// </summary>
        public void CamIntTargetRoot(float frames)
        {
        }

        /// <summary>
        /// 画面揺らしエフェクト大.
        /// </summary>
        public void CamShakeL(float frames)
        {
        }

        /// <summary>
        /// 画面揺らしエフェクト中.
        /// </summary>
        public void CamShakeM(float frames)
        {
        }

        /// <summary>
        /// 画面揺らしエフェクト小.
        /// </summary>
        public void CamShakeS(float frames)
        {
        }

        /// <summary>
        /// 悪魔たちを非表示にしました.
        /// </summary>
        public void CastersVisibleOff()
        {
        }

        /// <summary>
        /// 悪魔たちのモデルを表示しました.
        /// </summary>
        public void CastersVisibleOn()
        {
        }

        /// <summary>
        /// 悪魔を非表示にしました.
        /// </summary>
        public void CasterVisibleOff()
        {
        }

        /// <summary>
        /// 悪魔のモデルを表示しました.
        /// </summary>
        public void CasterVisibleOn()
        {
        }

        /// <summary>
        /// 演出の終了.
        /// </summary>
        public void CutEnd()
        {
        }

        /// <summary>
        /// 技演出用エフェクト.
        /// </summary>
        /// <param name="prefabName">The prefab name.</param>
        public void Effect(string prefabName)
        {
        }

        /// <summary>
        /// ダメージ時のエフェクト.
        /// </summary>
        /// <param name="prefabName">The prefab name.</param>
        public void EffectDamage(string prefabName)
        {
        }

        /// <summary>
        /// ダメージ演出の最終ヒットのタイミング.
        /// </summary>
        /// <param name="prefabName">The prefab name.</param>
        public void EffectDamageLast(string prefabName)
        {
        }

        /// <summary>
        /// 敵を非表示にしました.
        /// </summary>
        public void EnemiesVisibleOff()
        {
        }

        /// <summary>
        /// 敵を表示しました.
        /// </summary>
        public void EnemiesVisibleOn()
        {
        }

        /// <summary>
        /// ヒットストップの継続フレーム数.
        /// </summary>
        public void RandomHitRange(float frames)
        {
        }

    }
}
