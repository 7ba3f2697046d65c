/*
 * Handed back to the previous scene: isBuy marks a completed purchase, and item_list holds the
 * rewards of a PVP exchange.
 */
using UnityEngine;
using Peltevex.Http.Shop;

namespace Peltevex.Scenes.BuyDialog
{
    /// <summary>
    /// BuyDialog Result.
    /// </summary>
    public class Result
    {
        public bool isBuy;
        public SCProductItem[] item_list;
    }
} // Peltevex.Scenes.BuyDialog
