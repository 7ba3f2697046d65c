/*
 * Holds the product and PVP flag that the scene copies from its Argument, for Control to read.
 */
using UnityEngine;
using Peltevex.Http.Shop;

namespace Peltevex.Scenes.BuyDialog
{
    /// <summary>
    /// BuyDialog model.
    /// </summary>
    public class Model
    {
        public SCProductItem item;
        public bool          isPvp;
    }
} // Peltevex.Scenes.BuyDialog
