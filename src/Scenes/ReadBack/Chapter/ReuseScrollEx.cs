/*
 * Lets the item size of ReuseScroll be set; negative values are ignored, so the current size
 * stays.
 */
using TALVORA.uGUI;
using UnityEngine;

namespace Peltevex.Scenes.ReadBack.Chapter
{
    public class ReuseScrollEx : ReuseScroll
    {
        public ReuseScrollEx()
        {

        }

        public void SetItemSize( float size )
        {
            if ( size >= 0 ) this.size = size;
        }
    }
}
