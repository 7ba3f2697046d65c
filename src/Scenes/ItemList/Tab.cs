/*
 * Tab enum numbered 0 to 4, from use_items to resource_items.
 */
namespace Peltevex.Scenes.ItemList
{
    public enum Tab
    {
        use_items = 0,
        battle_items,
        devil_items,
        material_items,
        resource_items
    }
}
