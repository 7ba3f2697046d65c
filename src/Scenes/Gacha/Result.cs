/*
 * Empty type that Scene hands to Manager.Back when leaving.
 */
using UnityEngine;
using Peltevex.Http.Offer;

namespace Peltevex.Scenes.Gacha
{
	public class Result 
	{
	}
}
