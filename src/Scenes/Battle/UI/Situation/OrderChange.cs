/*
 * Raises the sorting order of a Canvas or particle Renderer on the same object to updateOrder_
 * while the situation display is open, and restores the recorded defaults when it closes. Awake
 * records the defaults, applies the current state from GameManager and subscribes to
 * EventOpenSituation. The wanted state is kept in isChange_ and applied only while the object is
 * active; OnEnable applies it on reactivation.
 */
using UnityEngine;

namespace Peltevex.Scenes.Battle.UI.Situation
{
	/// <summary>
	/// 戦闘カットイン用順序変更スクリプト
	/// </summary>
	public class OrderChange : MonoBehaviour
	{
		[SerializeField]
		private int updateOrder_ = 105;

		Canvas canvas_;
		Renderer particle_;
		int defaultCanvas_;
		int defaultParticle_;

		private bool isChange_ = false;


		private void Change()
		{
			isChange_ = true;
			if (!this.gameObject.activeInHierarchy)
				return;
			SetUpdate();
		}

		private void ValueReset()
		{
			isChange_ = false;
			if (!this.gameObject.activeInHierarchy)
				return;
			SetDefault();
		}

		private void SetUpdate()
		{
			if (canvas_ != null)
			{
				canvas_.overrideSorting = true;
				canvas_.sortingOrder = updateOrder_;
			}
			if (particle_ != null)
			{
				particle_.sortingOrder = updateOrder_;
			}
		}

		private void SetDefault()
		{
			if (canvas_ != null)
			{
				canvas_.sortingOrder = defaultCanvas_;
				canvas_.overrideSorting = false;
			}
			if (particle_ != null)
			{
				particle_.sortingOrder = defaultParticle_;
			}
		}

		#region // MonoBehavior
		private void Awake()
		{
			canvas_ = GetComponent<Canvas>();
			var particleSystem = GetComponent<ParticleSystem>();
			if (particleSystem != null)
				particle_ = particleSystem.GetComponent<Renderer>();
			if (canvas_ != null)
			{
				defaultCanvas_ = canvas_.sortingOrder;
			}
			if (particle_ != null)
			{
				defaultParticle_ = particle_.sortingOrder;
			}

			if (GameManager.Instance.IsSituationShow)
			{
				Change();
			}
			else
			{
				ValueReset();
			}

			EventManager.Instance.AddListener<EventOpenSituation>(this, (instance) =>
			{
				if (instance.isOpen)
				{
					Change();
				}
				else
				{
					ValueReset();
				}
			});
		}

		private void OnDestroy()
		{
			// Removes the listener added in Awake so the event stops calling into a destroyed
			// object.
			EventManager.SafeAllRemove(this);
		}

		private void OnEnable()
		{
			if (isChange_)
			{
				SetUpdate();
			}
			else
			{
				SetDefault();
			}
		}
		#endregion
	}
}
