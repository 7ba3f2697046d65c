/*
 * An empty panel class that derives from ILoad and adds no members.
 */
using UnityEngine;

namespace Peltevex.Scenes.Battle.BattleViewer
{
    public class MenuSkillPanel : ILoad
    {
    }
}
