/*
 * Passes the fusion manager to the ingredient-selection scene, whose ReceiveArgument reads
 * fusionMng.
 */
using System;

using UnityEngine;

namespace Peltevex.Scenes.Fusion.Double.FromIngredient
{
    public class Argument
    {
        public Game.Fusion.Manager fusionMng;
        public Argument(Game.Fusion.Manager fmng)
        {
            fusionMng = fmng;
        }
    }
}
