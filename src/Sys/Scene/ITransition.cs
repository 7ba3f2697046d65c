/*
 * Declares a transition contract exposing one integer Mode property that can be read and written.
 */
using UnityEngine;

namespace Peltevex.Sys.Scene
{
    public interface ITransition
    {
        int     Mode        { get; set; }
    }
}
