using Peltevex.Http.Magatama;

namespace Peltevex.Scenes.Magatama.Detail
{
    /// <summary>
    /// Holds the gem passed in the scene argument until the view is built.
    /// </summary>
    public class Model
    {
        public SCMagatama Magatama { get; set; }
    } // class Model
} // namespace Peltevex.Scenes.Magatama.Detail
