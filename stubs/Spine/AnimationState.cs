// Stand-in for the Spine runtime's animation side (Spine.AnimationState, AnimationStateData, SkeletonData,
// Animation, TrackEntry, Skeleton, AtlasPage), beyond the enums and interfaces in src/Spine. No skeleton
// file is read, so SkeletonData holds no animations and FindAnimation answers null; SetAnimation still
// records the name it is given, as an animation of zero length. Rule: every animation is zero seconds
// long, so a track entry reports Complete once, on the first AnimationState.Update after it was set
// (whatever the delta); an entry set from inside a Complete handler completes on the next Update.
using System.Collections.Generic;

namespace Spine
{
	public class Animation
	{
		public string Name { get; private set; }
		public float Duration { get; private set; }

		public Animation(string name, float duration)
		{
			Name = name;
			Duration = duration;
		}
	}

	public class SkeletonData
	{
		public string Name { get; set; }
		public List<Animation> Animations { get; } = new List<Animation>();

		public Animation FindAnimation(string animationName)
		{
			foreach (var animation in Animations)
				if (animation.Name == animationName)
					return animation;
			return null;
		}
	}

	public class AnimationStateData
	{
		public SkeletonData SkeletonData { get; private set; }

		public AnimationStateData(SkeletonData skeletonData) { SkeletonData = skeletonData; }
	}

	public delegate void TrackEntryDelegate(TrackEntry trackEntry);

	public class TrackEntry
	{
		internal bool completed;

		public int TrackIndex { get; internal set; }
		public Animation Animation { get; internal set; }
		public bool Loop { get; set; }
		public float timeScale = 1f;

		public event TrackEntryDelegate Complete;

		internal void OnComplete()
		{
			if (Complete != null)
				Complete(this);
		}
	}

	public class AnimationState
	{
		readonly List<TrackEntry> tracks = new List<TrackEntry>();

		public AnimationStateData Data { get; private set; }

		public AnimationState(AnimationStateData data) { Data = data; }

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			var animation = Data.SkeletonData.FindAnimation(animationName) ?? new Animation(animationName, 0f);
			return SetAnimation(trackIndex, animation, loop);
		}

		public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop)
		{
			while (tracks.Count <= trackIndex)
				tracks.Add(null);
			var entry = new TrackEntry { TrackIndex = trackIndex, Animation = animation, Loop = loop };
			tracks[trackIndex] = entry;
			return entry;
		}

		public TrackEntry SetEmptyAnimation(int trackIndex, float mixDuration)
		{
			return SetAnimation(trackIndex, new Animation("<empty>", 0f), false);
		}

		public TrackEntry GetCurrent(int trackIndex)
		{
			return trackIndex < tracks.Count ? tracks[trackIndex] : null;
		}

		public void Update(float delta)
		{
			foreach (var entry in tracks.ToArray())
			{
				if (entry == null || entry.completed)
					continue;
				entry.completed = true;
				entry.OnComplete();
			}
		}
	}

	public class Skeleton
	{
		public SkeletonData Data { get; private set; }

		public Skeleton(SkeletonData data) { Data = data; }
	}

	public class AtlasPage
	{
	}
}
