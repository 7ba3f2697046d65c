/*
 * Adds to the devil list model the fusion manager shared across the fusion scenes and updateDevil,
 * a devil taken from the DevilSimple result that Control applies on return and then clears.
 */
using System;

using UnityEngine;

namespace Peltevex.Scenes.Fusion.Double.FromIngredient
{
    public class Model : Game.DevilList.Model
    {
        #region Variables

        #endregion

        #region Prpoerties
        public Game.Fusion.Manager FusionManager { get; set; }
        #endregion

        public Http.Devil.SCDevil updateDevil;

    }
}
