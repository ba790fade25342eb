// Stand-in for Com.Google.Android.Youtube.Player.YouTubePlayerFragment (the YouTube Android Player API binding): a
// plain stand-in. Initialize hands the listener a fresh player on the UI thread; the player plays nothing and keeps
// the video it was asked to cue. Its view (the player's area) carries the fragment as its tag, so the host's screen
// can show the cued video.
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Com.Google.Android.Youtube.Player
{
    public class YouTubePlayerFragment : Fragment, IYouTubePlayerProvider
    {
        private YouTubePlayer player;

        // The player handed out by the last Initialize (null before).
        public YouTubePlayer Player
        {
            get { return player; }
        }

        // The video the player was last asked to cue (null when none).
        public string CuedVideoId
        {
            get { return player == null ? null : player.CuedVideoId; }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return new FrameLayout(Activity) { Tag = this };
        }

        public void Initialize(string developerKey, IYouTubePlayerOnInitializedListener listener)
        {
            YouTubePlayer newPlayer = new YouTubePlayer();
            player = newPlayer;
            new Handler(Looper.MainLooper).PostDelayed(() => listener.OnInitializationSuccess(this, newPlayer, false), 0);
        }
    }
}
