/*
 * Holds the devil uniq chosen in the list, which Control passes with resp to the Equip scene.
 */
using Peltevex.Http.Magatama;

namespace Peltevex.Scenes.Magatama.SelectDevil
{
    //! マガタマゲートからの戻り数値データ
    public class Result
    {
        public long uniq;
        public MagatamaResponse resp;
    }
}
