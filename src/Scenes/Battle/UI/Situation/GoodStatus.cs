/*
 * Shows one buff icon at a time from a flags status and cycles through the set buff flags every
 * changeTime_ seconds of unscaled time. BadMax serves as the no-buff marker and shows no node.
 * SetStatus stores the flags and shows the next one at once. Update moves on when the timer runs
 * past changeTime_. SetNext scans bit by bit above the icon shown and SetImage turns on its node.
 */
using UnityEngine;
using UnityEngine.UI;

using static Peltevex.Scenes.Battle.Const.Devil;

namespace Peltevex.Scenes.Battle.UI.Situation
{
	public class GoodStatus : MonoBehaviour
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
		private Status status_ = Status.BadMax;
		/// <summary>
		/// This is the flag now shown; the scan starts from the bit above it.
		/// </summary>
		private Status currDisp_ = Status.BadMax;

		void Awake()
		{

		}

		void Start()
		{

		}

		public void Init()
		{
			// status_ starts as BadMax, so this call usually changes nothing; the next line resets
			// the cycling start.
			this.SetStatus(Status.BadMax);

			this.currDisp_ = Status.BadMax;
		}

		public void SetStatus(Status status)
		{
			if (status_ != status)
			{
				status_ = status;
				SetNext();
			}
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

			switch (currDisp_)
			{
				// No buff hides every node.
				case Status.BadMax:
					break;
				case Status.RepelPhys:
					nodes_[0].SetActive(true);
					break;
				case Status.RepelMagic:
					nodes_[1].SetActive(true);
					break;
				case Status.ChargePhys:
					nodes_[2].SetActive(true);
					break;
				case Status.ChargeMagic:
					nodes_[3].SetActive(true);
					break;
				case Status.Barrier:
					nodes_[4].SetActive(true);
					break;
				case Status.Redia:
					nodes_[5].SetActive(true);
					break;
				case Status.ForceCritical:
					nodes_[6].SetActive(true);
					break;
				case Status.RepelAlmighty:
					nodes_[7].SetActive(true);
					break;
				case Status.AvoidDeath:
					nodes_[8].SetActive(true);
					break;
			}
		}

		void SetNext()
		{
			// バフなし
			if (status_ == Status.BadMax)
			{
				this.currDisp_ = Status.BadMax;
				SetImage();
				return;
			}

			int curr = (int)currDisp_;
			// The scan doubles i to test each higher bit. At GoodMax it sets i to 128, so the next
			// step tests 256. It stops on a set flag or on returning to the current bit, which
			// keeps the current icon.
			for (int i = curr << 1; i != curr; i <<= 1)
			{
				var tempStatus = (Status)i;
				if ((tempStatus & status_) != 0)
				{
					currDisp_ = tempStatus;
					break;
				}
				// GoodMax に 達したら 先頭へ
				if (tempStatus == Status.GoodMax)
				{
					i = 128;
				}
			}

			SetImage();
		}

		void OnDestroy()
		{

		}
	}
}
