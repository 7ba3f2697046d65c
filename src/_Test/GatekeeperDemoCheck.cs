using UnityEngine;
using Led.Button;
using Led.UI;
using Peltevex.Scenes.Upgrade;
using Led.Delegate;


namespace Peltevex._Test
{
	/// <summary>
	/// Empty component. It has no behaviour.
	/// </summary>
	public class GatekeeperDemoCheck : MonoBehaviour 
	{

	}

}
