/*
 * Holds the web view URL that Scene.ReceiveArgument passes in; it stays null until Initialize
 * runs.
 */
namespace Peltevex.Scenes.MagatamaBox.Rate
{
	//================================================================================
	/// <summary>モデルクラス</summary>
	//================================================================================
	public class Model
	{
		///////////////////////////////////////////////////////////////
		// define

		///////////////////////////////////////////////////////////////
		// variable

		///////////////////////////////////////////////////////////////
		// property
		private string url = null;
		public string Url => url;

		///////////////////////////////////////////////////////////////
		// function 

		//--------------------------------------------------
		// Public.

		public void Initialize(string url)
		{
			// Control.OnStart reads this URL to create the web view.
			this.url = url;
		}
	}
}
