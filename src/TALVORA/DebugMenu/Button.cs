/*
 * Debug-menu window drawn as a full-width button that calls every handler registered through add
 * when it is clicked.
 */
namespace TALVORA.DebugMenu
{
	/// <summary>
	///	メニュー ボタン
	/// </summary>
	public class Button : Window
	{	 
		public Button()
		{
			type_ = WindowType.Button;
		}
		
		/// <param name="title">メニュー名もしくは操作してほしいことを記入する</param>
		public Button( string title):
			base( title)
		{
			type_ = WindowType.Button;
		}
		/// <summary>
		/// One tenth of FitGUI.orgHeight, for example 100 for an orgHeight of 1000.
		/// </summary>
		protected override float ItemHeight => (Common.FitGUI.orgHeight * 0.1f);
		
		/// <summary>
		/// Starts as an empty delegate, so draw can invoke it even when no handlers have been
		/// added.
		/// </summary>
		protected OnClick onClick_ = ( Window a )=>{};
		
		public void add( OnClick onClick )
		{
			onClick_ += onClick;
		}
		
		public void remove( OnClick onClick )
		{
			onClick_ -= onClick;
		}
		
		public override void draw()
		{
			float width = Common.FitGUI.width;
			float height = ItemHeight;
			if( Common.FitGUI.Button( Title, width, height) )
			{
				onClick_( this );
			}
		}
	}
}
