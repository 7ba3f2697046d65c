/*
 * Holds the devil and devil type given to the confirm scene; Initialize sets both, and the
 * properties expose them read-only.
 */
using TALVORA.uGUI;
using Peltevex.Game.Party;
using Peltevex.Http.Devil;
using Peltevex.Utility;

namespace Peltevex.Scenes.Pictures.Browse.Confirm
{
    public class Model
    {

        //引数として渡された悪魔データ
        private SCDevil devil;
        private int devil_type;

        public Model()
        {
        }

        //プロパティ
        public SCDevil Devil
        {
            get { return devil; }
        }

        public int Devil_type
        {
            get { return devil_type; }
        }

        public void Initialize(SCDevil devil, int devil_type)
        {
            this.devil = devil;
            this.devil_type = devil_type;
        }
    }
}
