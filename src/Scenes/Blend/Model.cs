/*
 * Holds the blend screen's data: the held items, the blend recipes, the Macca amount, the
 * facility, and the tutorial data. The four-argument Initialize replaces the items, recipes, Macca
 * and facility from the server reply. The two-argument overload updates only the items and Macca,
 * and keeps the old values when given a null list or a non-positive amount.
 */
using TALVORA.Scene;

using Http = Peltevex.Http;
using Sys = Peltevex.Sys;

namespace Peltevex.Scenes.Blend
{
    public class Model
    {
        /// <summary>
        /// Set separately after Initialize; when it is null the screen runs without the tutorial.
        /// </summary>
        public Http.Tutorial.SCInGameTutorial tutorial_data;    //インゲームチュートリアルのデータ
        private Http.Item.SCItem[] item_list = null;
        public Http.Item.SCItem[] Item_list { get { return item_list; } }
        private Http.Blend.SCBlendBase[] blend_base = null;
        public Http.Blend.SCBlendBase[] Blend_base { get { return blend_base; } }

        private int macca = 0;
        public int Macca { get { return macca; } }

        private Http.Facility.SCFacility facility = null;
        public Http.Facility.SCFacility Facility { get { return facility; } }

        public Model()
        {
        }

        public void Initialize(Http.Item.SCItem[] item_list, int macca)
        {

            // A null list keeps the previous list, so the view can still read held counts.
            if( item_list != null )
            {
                this.item_list = item_list;
            }

            // A value of 0 or less leaves the previous amount in place.
            if ( macca > 0 )
            {
                this.macca = macca;
            }

        }

        public void Initialize( Http.Item.SCItem[] item_list, Http.Blend.SCBlendBase[] blend_base, int macca, Http.Facility.SCFacility facility)
        {
            // Assigned as given, nulls included.
            this.item_list = item_list;
            this.blend_base = blend_base;
            this.macca = macca;
            this.facility = facility;
        }
    }
}
