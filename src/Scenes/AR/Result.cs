/*
 * Holds one long value, uniq, for the AR scene.
 */
namespace Peltevex {
  namespace Scenes {
    namespace AR {
      public class Result
      {
        public long uniq;
      }
    }
  }
}
