/*
 * Carries the enhance model into the DoEnhance scene.
 */
namespace Peltevex.Scenes.Enhance.DoEnhance {
    public class Argument {
        public Model model;
        
        public Argument(Model model) {
            this.model = model;
        }
    }
}
