using UnityEngine;
using Led.Button;
using Led.UI;
using Led.Delegate;
using Led.Event;


namespace Peltevex._Test
{
	/// <summary>
	/// Empty component. It has no behaviour.
	/// </summary>
	public class WipeTest : MonoBehaviour 
	{

	}
}
