// Stand-in for the player side of the YouTube Android Player API binding (Com.Google.Android.Youtube.Player:
// IYouTubePlayer and its listeners, IYouTubePlayerProvider, IYouTubePlayerOnInitializedListener,
// YouTubeInitializationResult, YouTubePlayerErrorReason): a plain stand-in. The player keeps its listeners and the cued
// video id; cueing reports loading and loaded to the state listener and starts no playback.
namespace Com.Google.Android.Youtube.Player
{
    public interface IYouTubePlayer
    {
        void SetPlayerStateChangeListener(IYouTubePlayerPlayerStateChangeListener listener);
        void SetPlaybackEventListener(IYouTubePlayerPlaybackEventListener listener);
        void CueVideo(string videoId);
    }

    public interface IYouTubePlayerProvider
    {
        void Initialize(string developerKey, IYouTubePlayerOnInitializedListener listener);
    }

    public interface IYouTubePlayerOnInitializedListener
    {
        void OnInitializationFailure(IYouTubePlayerProvider provider, YouTubeInitializationResult errorReason);
        void OnInitializationSuccess(IYouTubePlayerProvider provider, IYouTubePlayer player, bool wasRestored);
    }

    public interface IYouTubePlayerPlaybackEventListener
    {
        void OnBuffering(bool isBuffering);
        void OnPaused();
        void OnPlaying();
        void OnSeekTo(int newPositionMillis);
        void OnStopped();
    }

    public interface IYouTubePlayerPlayerStateChangeListener
    {
        void OnAdStarted();
        void OnError(YouTubePlayerErrorReason reason);
        void OnLoaded(string videoId);
        void OnLoading();
        void OnVideoEnded();
        void OnVideoStarted();
    }

    /// <summary>
    /// As with YouTubePlayerErrorReason below, no instance can exist here, unlike the library's
    /// enum of named reasons, so no failure or error reason can be reported.
    /// </summary>
    public sealed class YouTubeInitializationResult : Java.Lang.Object
    {
        private YouTubeInitializationResult()
        {
        }
    }

    public sealed class YouTubePlayerErrorReason : Java.Lang.Object
    {
        private YouTubePlayerErrorReason()
        {
        }
    }

    public class YouTubePlayer : Java.Lang.Object, IYouTubePlayer
    {
        public IYouTubePlayerPlayerStateChangeListener PlayerStateChangeListener { get; private set; }
        public IYouTubePlayerPlaybackEventListener PlaybackEventListener { get; private set; }
        public string CuedVideoId { get; private set; }

        public void SetPlayerStateChangeListener(IYouTubePlayerPlayerStateChangeListener listener)
        {
            PlayerStateChangeListener = listener;
        }

        public void SetPlaybackEventListener(IYouTubePlayerPlaybackEventListener listener)
        {
            PlaybackEventListener = listener;
        }

        public void CueVideo(string videoId)
        {
            CuedVideoId = videoId;
            // Both callbacks run inside CueVideo before it returns; the real player reports them
            // later, asynchronously.
            if (PlayerStateChangeListener != null)
            {
                PlayerStateChangeListener.OnLoading();
                PlayerStateChangeListener.OnLoaded(videoId);
            }
        }
    }
}
