namespace Spine.Unity
{
	/// <summary>
	/// Interface for Unity Components with AnimationState.
	/// </summary>
	public interface IAnimationStateComponent
	{
		/// <summary>
		/// Getter only; this interface offers no way to replace the state.
		/// </summary>
		AnimationState AnimationState { get; }
	}
}
