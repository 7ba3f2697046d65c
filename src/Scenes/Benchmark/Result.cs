/*
 * Empty result type for the benchmark scene; it holds no data.
 */
using UnityEngine;


namespace Peltevex.Scenes.Benchmark{
	public class Result{}
}
