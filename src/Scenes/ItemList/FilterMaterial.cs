/*
 * Filter enum where all is explicitly 0 and skill_card follows as 1.
 */
namespace Peltevex.Scenes.ItemList
{
    public enum FilterMaterial
    {
        all = 0,
        skill_card,
    }
}
