using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Http.Dungeon;

namespace Peltevex.Scenes.Dungeon {
	/// <summary>
	/// News ticker. It shares the queue with the model, so news added later is shown too; each one
	/// is taken from the front and shown for dispTime seconds.
	/// </summary>
	public class NewsView : MonoBehaviour {
		[SerializeField] private Animator	anim;
		[SerializeField] private Text		txtNews;
		[SerializeField] private float		dispTime = 5.0f;

		private List<SCNews>	queue;
		private float			restTime;

		public void SetNewsQueue( List<SCNews> queue ) {
			this.queue = queue;
		}

		void Update() {
			if( restTime > 0.0f ) {
				restTime -= Time.deltaTime;
				if( restTime <= 0.0f ) {
					anim.SetTrigger( "out" );
				}
				return;
			}
			if( queue != null && queue.Count > 0 ) {
				SCNews news = queue[0];
				queue.RemoveAt( 0 );
				txtNews.text = news.news;
				anim.SetTrigger( "entry" );
				restTime = dispTime;
			}
		}
	}
}
