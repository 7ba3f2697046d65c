/*
 * Reuses the devil result unchanged as the result type of the fusion result scene.
 */
namespace Peltevex.Scenes.Fusion.FusionResult
{
	public class Result : Peltevex.Scenes.Devil.Result
	{
	}
}
