/*
 * Carries the item to consume and its count, the item to create and its count, and the cost into
 * the blend confirm scene, which copies them into its Model.
 */
using UnityEngine;


namespace Peltevex.Scenes.Blend.Confirm{
	public class Argument{
		public Peltevex.Http.Item.SCItem use_item_data;
		public int	use_num;
		public Peltevex.Http.Item.SCItem create_item_data;
		public int	create_num;
		public int	cost;

		public Argument(Peltevex.Http.Item.SCItem use_item_data, int use_num, Peltevex.Http.Item.SCItem create_item_data, int create_num, int cost){
			this.use_item_data = use_item_data;
			this.use_num = use_num;
			this.create_item_data = create_item_data;
			this.create_num = create_num;
			this.cost = cost;
		}
	}
}
