/*
 * Carries the shared ReadBack Model into the Chapter scene, whose ReceiveArgument copies it into
 * Control.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Peltevex.Scenes.ReadBack.Chapter
{
    public class Argument
    {
        public Model            model;

        public Argument( Model model )
        {
            this.model = model;
        }
    }
}
