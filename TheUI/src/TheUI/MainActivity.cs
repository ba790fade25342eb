/*
 * The main screen, started by SplashActivity. It sets the main layout (menu bar, page frame and the
 * hidden LV icon grid with its OK button), registers the crash handler, creates the StateMachine for
 * the "V.Dialogue_BLE_" interface on the Home page, builds its models and starts it. GoMainView
 * switches between the normal screen and the LV icon grid. Activity results go on to the Home
 * fragment, whose file chooser asked for them.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace TheUI
{
    [Activity(ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.Locale)]
    public class MainActivity : Activity
    {
        /// <summary>
        /// Shows the debug toasts of StateMachine and DialogLiveDataAdapter when true.
        /// </summary>
        public static bool DEBUG = false;

        public GridView gridView;
        public Button btnOK;

        private LinearLayout mainView;
        private LinearLayout lvIconView;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.Main);

            mainView = FindViewById<LinearLayout>(Resource.Id.mainView);
            lvIconView = FindViewById<LinearLayout>(Resource.Id.lvIconView);
            gridView = FindViewById<GridView>(Resource.Id.gridView);
            btnOK = FindViewById<Button>(Resource.Id.btnOK);

            lorbefen.com.tw.Util.CrashHandler.Instance.Init(this);
            StateMachine stateMachine = new StateMachine(this, "", "V.Dialogue_BLE_", Page.Home);
            stateMachine.InitModels();
            stateMachine.Start();
        }

        /// <summary>
        /// true shows the normal screen and hides the LV icon grid; false does the opposite.
        /// </summary>
        public void GoMainView(bool showMain)
        {
            mainView.Visibility = showMain ? ViewStates.Visible : ViewStates.Gone;
            lvIconView.Visibility = showMain ? ViewStates.Gone : ViewStates.Visible;
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            HomeFragment homeFragment = StateMachine.UIModel.homeFragment;
            if (homeFragment.magicFileChooser != null)
            {
                homeFragment.OnActivityResult(requestCode, resultCode, data);
            }
        }
    }
}
