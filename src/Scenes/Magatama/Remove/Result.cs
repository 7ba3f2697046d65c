/*
 * Data handed back to the previous scene when the remove scene exits; Scene.ConnectRemove fills it
 * after a successful remove.
 */
using Peltevex.Http.Devil;
using Peltevex.Http.Magatama;

namespace Peltevex.Scenes.Magatama.Remove
{
    //! 結果
    public class Result
    {
        public bool removed;
        public SCDevil result_devil;
        public SCMagatama maga;
        public int makka;
        public SCMagatama[] mgtms;
    }
}
