/*
 * Debug-menu window that draws its title as a full-width text line, at half a Button's height.
 */
namespace TALVORA.DebugMenu
{
	/// <summary>
	///	Label
	///	ラベル
	/// </summary>
	public class Label : Window
	{	 
		public Label()
		{
			type_ = WindowType.Label;
		}
		
		/// <param name="title">メニュー名もしくは操作してほしいことを記入する</param>
		public Label( string title):
			base( title)
		{
			type_ = WindowType.Label;
		}
		
		public string Value
		{
			// The setter writes the base field title_, while the getter reads the Title property.
			set{ title_ = value; }
			get{ return Title; }
		}

		protected override float ItemHeight => (Common.FitGUI.orgHeight * 0.05f);
		
		public override void draw()
		{
			float width = Common.FitGUI.width;
			float height = ItemHeight;
			Common.FitGUI.Label( Title , width, height);
		}
	}
}
