/*
 * Builds the solo result screen. A background prefab and the result_solo prefab are both created
 * in the "result" UI group, and then the shared View setup runs with the given parameters and
 * model.
 */
using Peltevex.Sys.UI;
using UnityEngine;
using TALVORA.uGUI;
using Manager = Peltevex.Sys.UI.Manager;

namespace Peltevex.Scenes.Result
{
    /// <summary>
    /// ソロ版リザルト画面の表示
    /// </summary>
    public class ViewSolo : View
    {
        /// <summary>
        /// ビューを生成し、初期化処理を行います。
        /// </summary>
        /// <param name="param"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        new public static ViewSolo Create(View.InitParam param, Model model)
        {
            Manager.Create("Prefabs/BG/Result/bg_result", null, "result", null, Layer.UI);
            ViewSolo view = Manager.Create<ViewSolo>(
                "Prefabs/Result/result_solo", null, "result", null, Layer.UI
            );
            view.Setup(param, model);
            return view;
        }

        /// <summary>
        /// Prefix for the solo layout, supplied through the base View's override.
        /// </summary>
        protected override string GetAnimePrefix()
        {
            return "result_solo_";
        }
    }
}
