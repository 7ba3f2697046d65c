// Stand-in for Unity's UnityEngine.Video.VideoPlayer: nothing is decoded; a played clip is prepared at once and reported finished.
namespace UnityEngine.Video
{
    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        public event EventHandler prepareCompleted;
        public event EventHandler loopPointReached;

        public string url { get; set; }
        public bool isPrepared { get; private set; }
        public long frame { get; private set; } = -1;
        /// <summary>
        /// Always 0 in this stub, unlike Unity, which gives the source's frame count once prepared.
        /// </summary>
        public ulong frameCount => 0;

        public void Play()
        {
            if (!isPrepared)
            {
                isPrepared = true;
                prepareCompleted?.Invoke(this);
            }
            frame = 0;
            loopPointReached?.Invoke(this);
        }

        public void Pause() { }

        public void Stop()
        {
            isPrepared = false;
            frame = -1;
        }
    }
}
