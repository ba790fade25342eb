/*
 * Builds the home screen: brand, area and VIN text start as EMPTY, and an embedded YouTube player
 * fragment cues a fixed video. The logo can be replaced by a PNG picked through MagicFileChooser,
 * and its path is kept in StateMachine.DataModel.RemindLogoPath so the view restores it when
 * rebuilt. A static Instance lets the nested YouTube listener reach the current fragment's player
 * field. Showing the fragment while connected over BLE with an empty brand text queues a VIN
 * request.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Com.Google.Android.Youtube.Player;
using SyviTec.Communication.BLE;
using Java.IO;
using System;

namespace TheUI {
    public class HomeFragment : Fragment {
        // youTube
        private static readonly int RECOVERY_REQUEST = 1;
        public static readonly string YOUTUBE_API_KEY = "YOUR_YOUTUBE_API_KEY";
        /// <summary>
        /// Static listeners are created by each MyYouTube constructor and shared by every
        /// HomeFragment.
        /// </summary>
        private static MyPlayerStateChangeListener playerStateChangeListener;
        private static MyPlaybackEventListener playbackEventListener;
        private IYouTubePlayer player;
        private MyYouTube mYouTube;

        private View view;
        public TextView tvBrand;
        private TextView tvModel;
        public TextView tvArea;
        public TextView tvVIN;
        private Activity mActivity;
        private static Context mContext;
        /// <summary>
        /// Set in OnCreate and read by MyYouTube callbacks, so they write to the most recently
        /// created fragment.
        /// </summary>
        private static HomeFragment Instance;
        public UIUpdateHandler UpdateTimerValue;
        private bool isInited;

        private ImageView ivLogo;
        public ZalteVio.SyviTec.Utils.MagicFileChooser magicFileChooser;

        public delegate void UIUpdateHandler();

        public bool IsInited {
            get { return isInited; }
        }


        public override void OnCreate(Bundle savedInstanceState) {
            base.OnCreate(savedInstanceState);
            isInited = false;

            mActivity = Activity;
            mContext = Activity.ApplicationContext;
            Instance = this;
            mYouTube = new MyYouTube();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
            Bundle savedInstanceState) {
            base.OnCreateView(inflater, container, savedInstanceState);
            InitView(inflater, container);
            isInited = true;
            return view;
        }

        private void InitView(LayoutInflater inflater, ViewGroup container) {
            view = inflater.Inflate(Resource.Layout.home_fragment, container, false);
            tvBrand = view.FindViewById<TextView>(Resource.Id.home_tv_brand);
            tvArea = view.FindViewById<TextView>(Resource.Id.home_tv_area);
            tvVIN = view.FindViewById<TextView>(Resource.Id.home_tv_vin);

            ivLogo = view.FindViewById<ImageView>(Resource.Id.home_iv);
            tvBrand.Text = "EMPTY";

            if (tvModel != null) {
                tvModel.Text = "EMPTY";
            }

            tvArea.Text = "EMPTY";
            tvVIN.Text = "EMPTY";

            YouTubePlayerFragment youTubePlayerFragment = base.ChildFragmentManager.FindFragmentById<YouTubePlayerFragment>(Resource.Id.home_youtub_fragment);
            // The player arrives later through MyYouTube.OnInitializationSuccess, not from this
            // call.
            youTubePlayerFragment.Initialize(YOUTUBE_API_KEY, mYouTube);

            ivLogo.Click += (a, b) => {
                // A new chooser is created per tap; OnActivityResult reads the result through the
                // most recent one.
                magicFileChooser = new ZalteVio.SyviTec.Utils.MagicFileChooser(mActivity);
                magicFileChooser.ShowFileChooser("image/png", "選取PNG圖片");
            };

            // Reapplies the previously chosen logo each time the view is created.
            if (StateMachine.DataModel.RemindLogoPath.Length > 0) {
                SetLogo(StateMachine.DataModel.RemindLogoPath);
            }

        
        }

        /// <summary>
        /// If the file cannot be decoded the current image stays, but the path is still stored in
        /// RemindLogoPath.
        /// </summary>
        public void SetLogo(string logoPngFile) {
            Bitmap myBitmap = BitmapFactory.DecodeFile(new File(logoPngFile).AbsolutePath);
            if (myBitmap != null) {
                ivLogo.SetImageBitmap(myBitmap);
            }
            StateMachine.DataModel.RemindLogoPath = logoPngFile;   
        }

        public override void OnActivityResult(int requestCode, Result resultCode, Intent data) {
            if (magicFileChooser.OnActivityResult(requestCode, resultCode, data)) {
                // Only the first chosen file is used; the loop breaks after it.
                File[] file = magicFileChooser.GetChosenFiles();
                foreach (File f in file) {
                    SetLogo(f.AbsolutePath);
                    break;
                }              
            }        
        }

        public override void OnHiddenChanged(bool hidden) {
            base.OnHiddenChanged(hidden);
            Android.Util.Log.Debug("HomeFragment", "---------onHiddenChanged");

            // Requests the VIN only when the fragment becomes visible, BLE is connected and the
            // brand text is exactly empty; the EMPTY placeholder from InitView does not match.
            if (!hidden && StateMachine.BLEComModel.IsConnected && tvBrand.Text.Equals("")) {
                StateMachine.BLEComModel.SettingCmd(VdiCommand.GetVINCmd);
                StateMachine.BLEComModel.SetMessageQueue(CommMode.COMMUNICATION_INFO);
            }
        }

        private class MyYouTube : Java.Lang.Object, IYouTubePlayerOnInitializedListener {

            public MyYouTube() {
                // youTube前置
                playerStateChangeListener = new MyPlayerStateChangeListener();
                playbackEventListener = new MyPlaybackEventListener();
            }


            public void OnInitializationFailure(IYouTubePlayerProvider provider, YouTubeInitializationResult errorReason) {
            }


            public void OnInitializationSuccess(IYouTubePlayerProvider provider, IYouTubePlayer youTubePlayer,
                bool wasRestored) {
                Instance.player = youTubePlayer;
                Instance.player.SetPlayerStateChangeListener(playerStateChangeListener);
                Instance.player.SetPlaybackEventListener(playbackEventListener);
                // A restored player keeps its state; only a fresh initialization cues the fixed
                // video, which loads it without starting playback.
                if (!wasRestored) {
                    youTubePlayer.CueVideo("mqVCbdZ5Amg");
                }
            }
        }

        private class MyPlaybackEventListener : Java.Lang.Object, IYouTubePlayerPlaybackEventListener {
            public void OnBuffering(bool p0) {

            }

            public void OnPaused() {
            }

            public void OnPlaying() {
            }

            public void OnSeekTo(int p0) {

            }

            public void OnStopped() {
            }
        }

        private class MyPlayerStateChangeListener : Java.Lang.Object, IYouTubePlayerPlayerStateChangeListener {
            public void OnAdStarted() {
            }

            public void OnError(YouTubePlayerErrorReason p0) {
            }

            public void OnLoaded(string p0) {
            }

            public void OnLoading() {
            }

            public void OnVideoEnded() {
            }

            public void OnVideoStarted() {
            }
        }


        private static void ShowMessage(string message) {
            Toast toast = Toast.MakeText(mContext, message, ToastLength.Long);
            toast.Show();
            // Dispose after Show frees the C# wrapper's reference; the toast already queued still
            // appears.
            toast.Dispose();
        }
    }
}
