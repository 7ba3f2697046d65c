/*
 * Shows a signed stat modifier. A positive value turns on the buff image with a "+" text, a
 * negative value turns on the debuff image, and zero leaves both cleared.
 */
namespace Peltevex.Scenes.Battle.UI.Situation
{
	using UnityEngine;
	using UnityEngine.UI;

	public class Buff : MonoBehaviour
	{

		[SerializeField]
		private Image imgBuff_;
		[SerializeField]
		private Image imgDebuff_;
		[SerializeField]
		private Text txtBuff_;
		[SerializeField]
		private Text txtDebuff_;


		void Awake()
		{

		}

		void Start()
		{
		}

		public void Clear()
		{
			this.imgBuff_.enabled = false;
			this.imgDebuff_.enabled = false;
			this.txtBuff_.text = string.Empty;
			this.txtDebuff_.text = string.Empty;
		}

		public void Set(int value)
		{
			// Clearing first means a change of sign never leaves the other image showing.
			Clear();

			if (0 < value)
			{
				this.imgBuff_.enabled = true;
				this.txtBuff_.text = "+" + value.ToString();
			}
			if (value < 0)
			{
				this.imgDebuff_.enabled = true;
				// ToString already includes the minus sign, so -2 shows "-2", while 3 above shows
				// "+3".
				this.txtDebuff_.text = value.ToString();
			}
		}

		void Update()
		{
		}

		void OnDestroy()
		{

		}
	}
}
