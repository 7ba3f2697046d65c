/*
 * Holds the values that ReceiveArgument copies from Argument, for Control to build the View.
 */
using Peltevex.Http.Magatama;

namespace Peltevex.Scenes.MagatamaSimple
{
	/// <summary>
	/// データ部分の実装を行います。
	/// </summary>
	public class Model
	{
		public SCMagatama mgtm;
		public bool isSell;
		public bool isDefaultSell;
	}
}
