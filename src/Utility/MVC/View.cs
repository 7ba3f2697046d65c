/*
 * Base component whose Show and Hide do nothing unless overridden.
 */
using UnityEngine;

namespace Peltevex.Utility.MVC
{

public class View : MonoBehaviour
{
	public virtual void Hide()
	{}
	public virtual void Show()
	{}
}

}
