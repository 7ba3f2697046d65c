/*
 * Shows a feeling icon animation at a model's head for a score from -2 to 2. Create parents the
 * prefab under the model and keeps that model for positioning. Show first moves the icon and turns
 * it toward the camera, then picks the trigger.
 */
using UnityEngine;

namespace Peltevex.Scenes.ARTalkTGS {
    public class ARFeelView : MonoBehaviour {

        [SerializeField] private Animator m_animator;
        private ModelView modelView_;

        public static ARFeelView Create(ModelView model) {
            ARFeelView view =
            Sys.UI.Manager.Create<ARFeelView>("Prefabs/ARTalkTGS/ar_feel_canvas", model.transform, "artalk");

            view.modelView_ = model;
            return view;
        }

        public void Show(int score) {
            FeelPositionUpdate();

            // Shifts -2..2 to indices 0..4; for example, -1 becomes 1, which fires minus_1. Scores
            // outside that range are ignored, though the position has already been updated.
            score += 2;
            if(score < 0) {
                return;
            }

            if(score >= 5) {
                return;
            }

            string[] triggers = new string[]{ "minus_2", "minus_1", "0", "plus_1", "plus_2" };
            // Toggling the object restarts the Animator from its default state, so the trigger
            // plays from the start even if an icon is still showing.
            this.m_animator.gameObject.SetActive(false);
            this.m_animator.gameObject.SetActive(true);
            this.m_animator.SetTrigger(triggers[score]);
        }

        /// <summary>
        /// 感情アイコンをキャラクターの顔の前でカメラにビルボードするように位置調整
        /// </summary>
        private void FeelPositionUpdate() {
            if(modelView_ == null) {
                return;
            }

            //感情アイコンを現在のモデルの頭の近くに表示させる
            Transform headTransform = modelView_.GetHeadTransform();

            transform.position = headTransform.position;

            //垂直方向はカメラに向けつつ、頭の回転の影響を受けないようにする
            transform.LookAt(modelView_.GetCameraTransform());
            transform.localEulerAngles = new Vector3(0.0f, transform.localEulerAngles.y, 0.0f);
        }

        void Awake() {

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
