/*
 * Carries the Model back to the Chapter scene's ReceiveResult when DramaList goes back.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Peltevex.Scenes.ReadBack.DramaList
{
    public class Result
    {
        public Model              model;

        public Result()
        {

        }
    }
}
