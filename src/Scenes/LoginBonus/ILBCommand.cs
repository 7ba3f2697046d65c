/*
 * Declares a command interface with Init, an IEnumerator-returning Proc, and Term.
 */
using System.Collections;

namespace Peltevex.Scenes.LoginBonus
{
    public interface ILBCommand
    {
        void Init();
        IEnumerator Proc();
        void Term();
    }
}
