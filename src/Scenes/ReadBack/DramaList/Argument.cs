/*
 * Carries the shared Model, with chapterIndex already set, into the DramaList scene.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Peltevex.Scenes.ReadBack.DramaList
{
    public class Argument
    {
        public Model              model;

        public Argument( Model model )
        {
            this.model = model;
        }
    }
}
