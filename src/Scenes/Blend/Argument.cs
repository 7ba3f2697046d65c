/*
 * Empty argument type for the blend scene; it carries no data.
 */
using UnityEngine;


namespace Peltevex.Scenes.Blend{
	public class Argument{}
}
