/*
 * Carries the ReadBack Model back to the caller when the Chapter scene goes back.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Peltevex.Scenes.ReadBack.Chapter
{
    public class Result
    {
        public Model            model;
        public Result()
        {

        }
    }
}
