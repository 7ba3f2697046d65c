/*
 * Empty MonoBehaviour whose RequireComponent attribute makes Unity attach a SkillCamera alongside
 * it.
 */
using UnityEngine;
namespace Peltevex._Test {
    [RequireComponent (typeof (Scenes.Battle.SkillCamera))]
    public class SpSkillSequenceTest : MonoBehaviour {


    }
}
