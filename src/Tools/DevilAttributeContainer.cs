/*
 * ScriptableObject asset holding default node names for ground, head, chest and extra nodes, plus
 * an optimize-GameObjects flag.
 */
using UnityEngine;

namespace Peltevex.Tools
{
    public class DevilAttributeContainer : ScriptableObject
    {
        public string ground = "root";
        public string head = "j_head";
        public string chest = "j_chest";
        public string[] extraNodes = new string[0];
        public bool optimizeGameObjects = true;
    }
}
