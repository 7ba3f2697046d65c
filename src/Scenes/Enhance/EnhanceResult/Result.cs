/*
 * Sent back to the enhance scene, carrying the enhanced devil.
 */
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Http.Devil;


namespace Peltevex.Scenes.Enhance.EnhanceResult
{
    public class Result
    {
        public SCDevil devil;
    }
}
