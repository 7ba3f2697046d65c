/*
 * Plays a transition built from several part emitters, forward with Entry or backward with Out,
 * and reports completion once every emitter has signalled its end. Awake hooks each emitter's end
 * callback to a shared counter, which Play resets to zero. When the counter reaches the emitter
 * count, IsDone turns true and the registered done callbacks run.
 */
using UnityEngine;

using TALVORA.uGUI;
using TALVORA.Scene;
using Peltevex.Common.UI;

namespace Peltevex.Scenes.Battle
{
	/**
	更新で使用する		
	*/
	public class Wipe : MonoBehaviour, ITransition
	{
		[SerializeField]
		private WipePartsEmitter[]	emitters;

		private int		endCount;

		System.Action	onDone;

		bool			isDone = true;

		public	bool	IsDone			{ get { return isDone; } }

		public	bool	IsStable { get; set; }

		public	void	AddDoneEvent(System.Action callback)		{ onDone += callback; }

		public	void	RemoveDoneEvent(System.Action callback)	{ onDone -= callback; }

		public	void	RemoveAllDoneEvent()					{ onDone = null; }

		public	void	SetOrderInLayer(int orderInLayer)
		{
			foreach(Renderer render in GetComponentsInChildren<Renderer>())
			{
				render.sortingOrder = orderInLayer;
			}
			GetComponent<Canvas>().sortingOrder	= orderInLayer;
		}

		public	void	Play(bool forward)
		{
			endCount	= 0;
			isDone		= false;

			if(forward)
			{
				// 前進
				for(int i = 0; i < emitters.Length; ++i)
				{
					emitters[i].Entry();
				}
			}
			else
			{
				// 後退
				for(int i = 0; i < emitters.Length; ++i)
				{
					emitters[i].Out();
				}
			}
		}

		void	Awake()
		{
			for(int i = 0; i < emitters.Length; ++i)
			{
				emitters[i].onEnd = () =>
				{
					++endCount;
					// With three emitters, the third end call sets isDone and fires onDone;
					// earlier calls only count.
					if(endCount >= emitters.Length)
					{
						isDone = true;
						if(onDone != null)
						{
							onDone();
						}
					}
				};
			}
		}

		GameObject		ITransition.gameObject	{ get { return gameObject; } }

	}
}
