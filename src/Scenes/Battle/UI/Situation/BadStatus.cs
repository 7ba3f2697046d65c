/*
 * Shows one debuff icon at a time from a flags status and cycles through the set flags every
 * changeTime_ seconds of unscaled time. SetStatus stores the flags and shows the next one at once.
 * Update moves on when the timer runs past changeTime_. SetNext finds the next set bit above the
 * one shown and SetImage turns on the matching node.
 */
namespace Peltevex.Scenes.Battle.UI.Situation
{
	using UnityEngine;
	using UnityEngine.UI;

	using static Peltevex.Scenes.Battle.Const.Devil;
	public class BadStatus : MonoBehaviour
	{
		// UI

		[SerializeField]
		private GameObject[] nodes_;

		// 内部データ
		private float time_;

		// 設定データ
		[SerializeField]
		private float changeTime_ = 2.0f;
		// ステータス
		private Status status_ = Status.BadNone;
		/// <summary>
		/// This is the single flag now shown; SetNext starts searching from the bit above it.
		/// </summary>
		private Status currDisp_ = Status.BadNone;

		void Awake()
		{

		}

		void Start()
		{
		}

		public void Init()
		{
			// If the status is already BadNone this call does nothing, so the next line still
			// resets where the cycling starts.
			this.SetStatus(Status.BadNone);

			this.currDisp_ = Status.BadNone;
		}

		public void SetStatus(Status status)
		{
			// An unchanged status returns early and does not advance the icon.
			if (status_ == status) return;

			status_ = status;
			SetNext();
		}

		void Update()
		{

			if (changeTime_ < time_)
			{
				time_ = 0.0f;
				SetNext();
			}
			time_ += Time.unscaledDeltaTime;
		}

		void SetImage()
		{
			foreach (var node in nodes_)
			{
				if (node.activeSelf)
				{
					node.SetActive(false);
				}
			}

			// Needs at least eight nodes, in the order of the cases below.
			switch (currDisp_)
			{
				case Status.BadNone:
					nodes_[0].SetActive(true);
					break;
				case Status.Poison:
					nodes_[1].SetActive(true);
					break;
				case Status.Charm:
					nodes_[2].SetActive(true);
					break;
				case Status.Bind:
					nodes_[3].SetActive(true);
					break;
				case Status.Close:
					nodes_[4].SetActive(true);
					break;
				case Status.Curse:
					nodes_[5].SetActive(true);
					break;
				case Status.Infirmity:
					nodes_[6].SetActive(true);
					break;
				case Status.BadMax:
					nodes_[7].SetActive(true);
					break;
			}
		}

		void SetNext()
		{
			// 最初 または 状態を無くす場合
			if (status_ == Status.Empty)
			{
				foreach (var node in nodes_)
				{
					if (node.activeSelf)
					{
						node.SetActive(false);
					}
				}
				return;
			}

			// デバフなし
			if (status_ == Status.BadNone)
			{
				this.currDisp_ = Status.BadNone;
				SetImage();
				return;
			}

			int curr = (int)currDisp_;
			// The scan doubles i to test each higher bit. On reaching RepelPhys it sets i to 1, so
			// the next step tests 2. It ends on a set bit or when it comes back to the current
			// one, and in that case the current icon stays.
			for (int i = curr << 1; i != curr; i <<= 1)
			{
				var tempStatus = (Status)i;
				if ((tempStatus & status_) != 0)
				{
					currDisp_ = tempStatus;
					break;
				}
				// BadMax を 超えたら 先頭へ
				if (tempStatus == Status.RepelPhys)
				{
					i = 1;
				}
			}

			SetImage();
		}

		void OnDestroy()
		{

		}
	}
}
