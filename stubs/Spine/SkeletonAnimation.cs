// Stand-in for spine-unity's SkeletonAnimation and SkeletonDataAsset (Spine.Unity). Nothing is drawn.
// The component advances its AnimationState by Time.deltaTime each frame (Update), or by the delta it is
// given; see AnimationState.cs for when track entries complete. AnimationName plays on track 0.
using UnityEngine;

namespace Spine.Unity
{
	public class SkeletonDataAsset : ScriptableObject
	{
		SkeletonData skeletonData;

		public SkeletonData GetSkeletonData(bool quiet)
		{
			if (skeletonData == null)
				skeletonData = new SkeletonData { Name = name };
			return skeletonData;
		}
	}

	public class SkeletonAnimation : MonoBehaviour
	{
		public SkeletonDataAsset skeletonDataAsset;
		public bool loop;
		public float timeScale = 1f;

		AnimationState state_;
		Skeleton skeleton_;

		public AnimationState state
		{
			get
			{
				if (state_ == null)
					state_ = new AnimationState(new AnimationStateData(Skeleton.Data));
				return state_;
			}
		}

		public Skeleton Skeleton
		{
			get
			{
				if (skeleton_ == null)
					skeleton_ = new Skeleton(skeletonDataAsset != null ? skeletonDataAsset.GetSkeletonData(true) : new SkeletonData());
				return skeleton_;
			}
		}

		public string AnimationName
		{
			get
			{
				var entry = state.GetCurrent(0);
				return entry == null ? null : entry.Animation.Name;
			}
			set
			{
				if (string.IsNullOrEmpty(value))
					state.SetEmptyAnimation(0, 0f);
				else
					state.SetAnimation(0, value, loop);
			}
		}

		public void Update() { Update(Time.deltaTime); }

		public void Update(float deltaTime)
		{
			state.Update(deltaTime * timeScale);
		}
	}
}
