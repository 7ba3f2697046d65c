/*
 * Serialized editor settings: a source root folder, a destination root folder, and folders each
 * paired with a minimum texture size. Only the data is declared here; no logic reads it.
 */
using UnityEngine;

namespace Peltevex.Editor.Builder
{
    public class ABAdditionalProcContainer : ScriptableObject
    {
        public Object srcRootFolder;
         
        public Object dstRootFolder;

        public MovePair[] movePairs;

        [System.Serializable]
        public struct MovePair
        {
            public Object folder;

            public TextureSize minTexSizeToMove;
        }

        /// <summary>
        /// The values are pixel sizes, so _512 converts to the int 512.
        /// </summary>
        public enum TextureSize
        {
            _32 = 32,  // リフレクションで数値をそのまま使うので明示的に記述
            _64 = 64,
            _128 = 128,
            _256 = 256,
            _512 = 512,
            _1024 = 1024,
            _2048 = 2048,
            _4096 = 4096,
        }
    }
} // Peltevex.Editor.Builder
