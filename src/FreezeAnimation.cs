/*
 * Component type with no fields or behaviour beyond an empty constructor.
 */
using UnityEngine;

public class FreezeAnimation : MonoBehaviour
{
    public FreezeAnimation()
    {
    }
}
