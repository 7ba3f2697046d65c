/*
 * Read-only store of the blend confirm inputs, filled by Initialize from the scene's Argument and
 * read by Control when it creates the view. The getters return whatever Initialize last stored, or
 * defaults before it runs.
 */
using UnityEngine;
using Peltevex.Http.Item;

namespace Peltevex.Scenes.Blend.Confirm{
	public class Model{
		private Peltevex.Http.Item.SCItem use_item_data;
		private int	use_num;
		private Peltevex.Http.Item.SCItem create_item_data;
		private int	create_num;
		private int	cost;

		public Model(){
		}

		public Peltevex.Http.Item.SCItem Use_item_data{
			get{ return use_item_data; }
		}
		public int			Use_num{
			get{ return use_num; }
		}
		public Peltevex.Http.Item.SCItem Create_item_data{
			get{ return create_item_data; }
		}
		public int			Create_num{
			get{ return create_num; }
		}
		public int			Cost{
			get{ return cost; }
		}
		
		public void Initialize(Peltevex.Http.Item.SCItem use_item_data, int use_num, Peltevex.Http.Item.SCItem create_item_data, int create_num, int cost){
			this.use_item_data = use_item_data;
			this.use_num = use_num;
			this.create_item_data = create_item_data;
			this.create_num = create_num;
			this.cost = cost;
		}
	}
}
