/*
 * Connects the sort/filter model to its view and reports the choice back. OnStart builds the view
 * once from the model. When the model's igt has id 323, it also untags the view and plays a first
 * tutorial drama; when that drama ends, TutorialNext moves the tags and plays a second one.
 * StartControl hooks onDone, which copies the chosen sort, filter and direction into result_ and
 * leaves through OnNextScene. It also hooks onCancel, which leaves through OnBackScene.
 * StopControl unhooks both.
 */
using Peltevex.Http;
using Peltevex.Http.Tutorial;
using Peltevex.Game.Drama;
using Peltevex.Sys.UI;
using Peltevex.Utility;
using TALVORA.uGUI;

namespace Peltevex.Scenes.SortFilter
{
    public class Control : UnityEngine.MonoBehaviour
    {
        // シーン
        private Scene scene_;

        // モデル
        private Model model_;

        // 返り値
        private Result result_;

        // ビュー
        private View view_;

        // 初期化
        public void OnInit()
        {
        }

        // 開始
        public void OnStart()
        {
            // ビューを作成
            if( view_ == null )
            {
                view_ = View.Create( model_.sorts, model_.sortIndex,
                                     model_.filterSelected, model_.filterMulti, model_.FilterItems,
                                     model_.filterMsg, model_.ascend );
            }
            
            // チュートリアルがあれば
            if(model_.igt != null && model_.igt.id == 323)
            {
				// タグ削除
				view_.SetIgtTag();
			
                // チュートリアルドラマを再生
                ViewOnDrama.Create(
                    model_.igt,
                    // シリアル番号
                    "004",
                    (bool is_skip) =>
                    {
                        // 次の会話へ行く
                        TutorialNext( is_skip );
                    },
                    null, null, false,
                    TALVORA.uGUI.Layer.Overlay
                );
            }
        }

        // 操作開始
        public void StartControl()
        {
            // With filterMulti, filterIndex needs at least five entries; otherwise it needs more
            // than filterType entries. For example, filterType 2 copies filterIndex[2] into
            // filterIndex1.
            view_.onDone = ( int sortIndex, int filterType, long[] filterIndex, bool ascend ) =>
            {
                // 結果設定
                result_.sortIndex = sortIndex;
                result_.filterType = filterType;
                if( model_.filterMulti == true )
                {
                    result_.filterIndex1 = filterIndex[ 0 ];
                    result_.filterIndex2 = filterIndex[ 1 ];
                    result_.filterIndex3 = filterIndex[ 2 ];
                    result_.filterIndex4 = filterIndex[ 3 ];
                    result_.filterIndex5 = filterIndex[ 4 ];
                }
                else
                {
                    result_.filterIndex1 = filterIndex[ filterType ];
                }
                result_.ascend = ascend;
                // type is taken from the model rather than the view.
                result_.type = model_.type;

                // シーンを元に戻す
                scene_.OnNextScene();
            };
            
            view_.onCancel = () =>
            {
                // シーンを元に戻す
                scene_.OnBackScene();
            };
        }

        // 操作停止
        public void StopControl()
        {
            // Clearing both callbacks keeps done or cancel in the view from leaving the scene
            // while control is stopped.
            view_.onDone = null;
            view_.onCancel = null;
        }

         // 終了
        public void OnEnd()
        {
        }
        
       // チュートリアルの会話を進める
        private void TutorialNext( bool is_skip )
        {
            // ビューのチュートリアル送り
            view_.IgtTap();
	
			// タグ削除
			view_.ResetIgtTag();
	
			// 次のチュートリアルタグ付け
			view_.SetIgtNextTag();
			
			// 会話進行
			ViewOnDrama.Create(
				model_.igt,
				// シリアル番号
				"005",
				(bool isSkip) =>
				{
					// タグ削除
					view_.ResetIgtNextTag();
			
					// チュートリアルのOK割込
					view_.IgtOK();
				},
				null, null, false,
				TALVORA.uGUI.Layer.Overlay
			);
        }
    }
}
