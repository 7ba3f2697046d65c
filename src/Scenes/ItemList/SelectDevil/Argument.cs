/*
 * Carries the devils to list, a message, the highest usable count and the item list focus into
 * devil selection; that scene fills focus when it ends.
 */
namespace Peltevex.Scenes.ItemList.SelectDevil
{
	public class Argument
	{
        public Http.Devil.SCDevil[] devils;
		public string msg;
        public int max_num;  // 減らす最大値
        public int list_focus;
        public int focus;
        public Argument(Http.Devil.SCDevil[] devils, int max_num, string msg, int list_focus) 
		{ 
            this.devils = devils;
			this.msg = msg;
            this.max_num = max_num;
            this.list_focus = list_focus;
        }
	}
}
