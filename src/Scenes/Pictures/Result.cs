//-----------------------------------------------------
// 悪魔一覧画面Pictures結果
//-----------------------------------------------------

namespace Peltevex
{
	namespace Scenes.Pictures
	{
        using Peltevex.Http.Pictures;
        
		/// <summary>
		/// 結果
		/// </summary>
		public class Result
		{
			// リスト
			public SCPictureDevil[] pictures_devil_data;
            
            // 各カウント
            public int limit_devil_num;
            /// <summary>
            /// Filled by the scene's OnBackScene from the model's counts and passed back through
            /// Sys.Scene.Manager.Back.
            /// </summary>
            public int have_devil_num;
            public int cost_resource;

            // デフォルトのコンストラクタ
			public Result()
			{
			}
		}
	}
}
