/*
 * Drives the main screen of an Android activity: it finds the menu image buttons, builds one
 * instance of each page fragment, keeps them in fragmentTable under their field names, and builds
 * the alert, progress, device-list and circle-progress dialogs. A menu tap calls SwitchFragment,
 * which hides every other fragment and shows the chosen one. The tap then sets CurrentPage and
 * usually sends StateMachine messages that change what is read from the device. DoSomething,
 * overridden from MonitorModel, invokes only the UpdateTimerValue delegate of the page named by
 * CurrentPage, and the delegates wired in SettingFragmentUIEvent copy values from DataModel into
 * that fragment's views. The constructor must run its init steps in the order shown, and
 * StateMachine.Instance must already exist because several steps read from it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using Android.Content.Res;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.App;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using SyviTec.Utils.AndroidOS;

namespace TheUI.SRC
{
    /// <summary>
    /// The constructor stores itself in the static Instance, so Instance refers to the last UIModel
    /// built. The dialog Show and Close methods post their work with RunOnUiThread, so they can be
    /// called from other threads; the menu, fragment and circle-progress methods act on the views
    /// directly.
    /// </summary>
    public class UIModel : MonitorModel
    {
        /// <summary>
        /// Returns the same dictionary that InitFragments fills, not a copy, so a caller who adds
        /// or removes entries changes which fragments SwitchFragment hides.
        /// </summary>
        public Dictionary<string, Fragment> FragmentTable => fragmentTable;

        #region button
        // 選單
        private Activity mActivity;
        /// <summary>
        /// Taken from the activity's ApplicationContext and used for resource strings and the
        /// toast, while the dialogs are built on mActivity itself.
        /// </summary>
        private Context mContext;
        private ImageButton btnHome;
        private ImageButton btnLog;
        private ImageButton btn0_100;
        private ImageButton btn0_400;
        private ImageButton btnLiveData;
        private ImageButton btnDTC;
        private ImageButton btnShift;
        private ImageButton btnValve;
        private ImageButton btnSettings;
        private ImageButton btnMaintenance;
        private ImageButton btnLVIcon;
        /// <summary>
        /// These visibility flags are read only once, inside InitComponent during construction;
        /// changing them later does not show or hide any button. bMaintenance starts false, so the
        /// maintenance button is Gone by default.
        /// </summary>
        public bool bHome = true;
        public bool bLog = true;
        public bool b0_100 = true;
        public bool b0_400 = true;
        public bool bLiveData = true;
        public bool bDTC = true;
        public bool bShift = true;
        public bool bValve = true;
        public bool bSettings = true;
        public bool bMaintenance = false;
        public bool bLVIcon = true;
        /// <summary>
        /// Filled in InitComponent in left-to-right menu order. SwitchButtonBackGround walks this
        /// list, so a button not added here keeps whatever background it last had.
        /// </summary>
        private IList<ImageButton> buttonList = new List<ImageButton>();

        /// <summary>
        /// Keys are the nameof strings of the fragment fields, for example "homeFragment", which
        /// are the same strings passed as fragment tags to SwitchFragment. SwitchFragment hides
        /// every value here except the destination.
        /// </summary>
        private readonly Dictionary<string, Fragment> fragmentTable =
            new Dictionary<string, Fragment>();

        /// <summary>
        /// Upper bound, in seconds, for the 0-100 and 0-400 runs. A raw time of 31500 ms becomes
        /// 31.5 s, which is over the bound, so the display shows "30.00" and the run is ended and
        /// recorded as 30.
        /// </summary>
        private const float maxTimeSec = 30;

        /// <summary>
        /// Each fragment is created once in InitFragments and then reused. Switching pages only
        /// hides and shows them, so a fragment keeps its views and fields while another page is
        /// visible.
        /// </summary>
        public HomeFragment homeFragment;
        private LogFragment logFragment;
        private Zero2HundredFragment zero2HundredFragment;
        private Zero24HundredFragment zero24HundredFragment;
        private LiveDataFragment liveDataFragment;
        private DTCFragment dtcFragment;
        private ShiftFragment shiftFragment;
        private ValveFragment valveFragment;
        private Zero2HundredSubFragment zero2HundredSubFragment;
        private Zero24HundredSubFragment zero24HundredSubFragment;
        private SettingFragment settingFragment;
        public MaintenanceFragment maintenanceFragment;
        private LVIconFragment lVIconFragment;

        private HorizontalScrollView hScrollView;
        #endregion

        private BleDeviceListDialog bleDeviceListDialog;
        private CircleProgressBarDialog circleProgressBarDialog;
        private RALVAZASharedPreferencesExtractor spf;

        /// <summary>
        /// Last valve mode applied to the radio buttons. It starts at the enum's zero value, so if
        /// the first reported mode equals that value, the valve handler sees no change and sets no
        /// radio button.
        /// </summary>
        private ValveMode valveMode;
        /// <summary>
        /// Fragment last made visible. SwitchFragment compares the destination against it to choose
        /// between the first-show path and the full hide-and-show path.
        /// </summary>
        private Fragment mCurrentFragment;
        /// <summary>
        /// Chooses which delegate DoSomething runs and lets the click handlers ignore a tap on the
        /// page already open. It starts as the constructor's page argument, not necessarily
        /// Page.Home, even though the home fragment is shown first. Assigning it later does not
        /// change the caller's variable.
        /// </summary>
        public Page CurrentPage;
        public static UIModel Instance;
        private DataModel mDataModel;
        /// <summary>
        /// False until a right ArrowScroll succeeds. Both position properties and both slide
        /// methods derive their answers from this one flag.
        /// </summary>
        private bool IsSlideToEnd;

        /// <summary>
        /// Order matters here. InitComponent fills buttonList and sets the tags used by
        /// SwitchButtonBackGround. InitFragments must run before SettingFragmentUIEvent and
        /// SwitchFragment, because both use the fragment fields, and SetComponentListener needs the
        /// buttons. mCurrentFragment is set to homeFragment before the first SwitchFragment call,
        /// so that call takes the equal-destination path and adds the home fragment to
        /// FrameLayoutMaster.
        /// </summary>
        public UIModel(Activity activity, DataModel dataModel, ref Page page) : base(activity)
        {
            Instance = this;
            CurrentPage = page;
            mActivity = activity;
            mContext = mActivity.ApplicationContext;
            mDataModel = dataModel;
            fontch = Typeface.CreateFromAsset(mActivity.Assets, "fonts/digital-7_mono.ttf");
            spf = new RALVAZASharedPreferencesExtractor(mActivity);

            InitComponent();
            InitFragments();
            InitDialog();
            SetComponentListener();
            SettingFragmentUIEvent();
            mCurrentFragment = homeFragment;
            SwitchFragment(homeFragment, nameof(homeFragment));
            SwitchButtonBackGround("btnHome");
            // Read from preferences through StateMachine.Instance, so the state machine must exist
            // before this model does. The live-data handler multiplies by this value and then
            // divides by 100: a factor of 100 leaves readings unchanged, and 105 turns 8.0 into
            // 8.40.
            FuelConsumptionCompensationPercent = StateMachine.Instance.SharedPreferencesExtractor.GetFuelConsumptionCompensationPercent();
            // Built once here; ShowGestureRightPosToast replaces it only when it is still on
            // screen.
            rightGestureShowToast = Toast.MakeText(mContext, "GET RIGHT POS.", ToastLength.Short);
        }

        Toast rightGestureShowToast;

        /// <summary>
        /// The body runs on the UI thread. If the held toast's view is still shown, that toast is
        /// disposed and a new one is made before Show, so a fresh toast is displayed instead of the
        /// one already visible.
        /// </summary>
        public void ShowGestureRightPosToast()
        {
            mActivity.RunOnUiThread(() =>         
            {
                if (rightGestureShowToast.View.IsShown)
                {
                    rightGestureShowToast.Dispose();
                    rightGestureShowToast = Toast.MakeText(mContext, "GET RIGHT POS.", ToastLength.Short);
                }
                rightGestureShowToast.Show();
            }
            );
        }

        #region dialog
        /// <summary>
        /// Builds every dialog up front without showing any. Each Init method does nothing when its
        /// field is already set or mActivity is null, so a repeated call leaves the existing
        /// dialogs in place. Handlers that refer to progressDialog may be created before
        /// InitProgressDialog runs, because they read the field only when clicked.
        /// </summary>
        private void InitDialog()
        {
            InitReconnectAlertDialog();
            InitCheckBTSwitchAlertDialog();
            InitRescanAlertDialog();
            InitDoActAlertDialog();
            InitProgressDialog();
            InitForgotDeviceNameDialog();
            InitConnectOverTimeAlertDialog();
            InitErrorDeviceDialog();
        }

        private AlertDialog reconnectAlertDialog;
        private const int AlertIcon = Resource.Drawable.Alert48;
        /// <summary>
        /// OK dismisses the dialog, shows the progress dialog with the connect message and asks the
        /// state machine to resynchronise with the device. Cancel forgets the saved device and ends
        /// the process. Touching outside does not close the dialog.
        /// </summary>
        private void InitReconnectAlertDialog()
        {
            if ((reconnectAlertDialog == null) && (mActivity != null))
            {
                reconnectAlertDialog = new AlertDialog.Builder(mActivity).Create();
                reconnectAlertDialog.SetTitle(Resource.String.ReconnectTitle);
                reconnectAlertDialog.SetMessage(mContext.Resources.GetString(Resource.String.ReconnectMessage));
                reconnectAlertDialog.SetIcon(AlertIcon);
                reconnectAlertDialog.SetCanceledOnTouchOutside(false);
                reconnectAlertDialog.SetButton(mContext.Resources.GetString(Resource.String.OK), (sender, args) =>
                {
                    reconnectAlertDialog.Dismiss();
                    progressDialog.SetMessage(mContext.Resources.GetString(Resource.String.ConnectMessage));
                    progressDialog.Show();
                    // RemoveAllMessage is called before DeviceSynchronous is sent; the rescan and
                    // DTC paths keep the same order.
                    StateMachine.Instance.RemoveAllMessage();
                    StateMachine.Instance.SendMessage(StateMachineStatus.DeviceSynchronous);
                });

                reconnectAlertDialog.SetButton2(mContext.Resources.GetString(Resource.String.Cancel), (sender, args) =>
                {
                    reconnectAlertDialog.Dismiss();
                    ForgotTheBleDevice();
                });
            }
        }

        /// <summary>
        /// Returns without effect until InitReconnectAlertDialog has built the dialog. The
        /// IsShowing test runs on the calling thread and only Show is posted to the UI thread, so a
        /// worker thread may call it. The other Show and Close methods in this region follow the
        /// same pattern.
        /// </summary>
        public void ShowReconnectAlertDialog()
        {
            if (reconnectAlertDialog == null || mActivity == null)
            {
                return;
            }
            if (!reconnectAlertDialog.IsShowing)
            {
                mActivity.RunOnUiThread(() =>
                {
                    reconnectAlertDialog.Show();
                }
                );
            }
        }

        /// <summary>
        /// Dismiss is posted only when the dialog is currently showing; otherwise nothing happens.
        /// </summary>
        public void CloseReconnectAlertDialog()
        {
            if (reconnectAlertDialog == null || mActivity == null)
            {
                return;
            }
            if (reconnectAlertDialog.IsShowing)
            {
                mActivity.RunOnUiThread(() =>
                {
                    reconnectAlertDialog.Dismiss();
                }
                );
            }
        }

        /// <summary>
        /// Reports false when the dialog was never built rather than throwing.
        /// </summary>
        public bool IsReconnectAlertDialogShow()
        {
            if (reconnectAlertDialog == null)
            {
                return false;
            }
            return reconnectAlertDialog.IsShowing;
        }

        private AlertDialog rescanAlertDialog;

        /// <summary>
        /// Same flow as the reconnect dialog, with the rescan title. The body uses the
        /// ReconnectMessage text, while the progress dialog shown after OK uses RescanMessage.
        /// </summary>
        private void InitRescanAlertDialog()
        {
            if (rescanAlertDialog == null && mActivity != null)
            {
                rescanAlertDialog = new AlertDialog.Builder(mActivity).Create();
                rescanAlertDialog.SetTitle(Resource.String.RescanTitle);
                rescanAlertDialog.SetMessage(mContext.Resources.GetString(Resource.String.ReconnectMessage));
                rescanAlertDialog.SetIcon(AlertIcon);
                rescanAlertDialog.SetCanceledOnTouchOutside(false);
                rescanAlertDialog.SetButton(mContext.Resources.GetString(Resource.String.OK), (sender,args)=>
                {
                    rescanAlertDialog.Dismiss();
                    progressDialog.SetMessage(mContext.Resources.GetString(Resource.String.RescanMessage));
                    progressDialog.Show();
                    StateMachine.Instance.RemoveAllMessage();
                    StateMachine.Instance.SendMessage(StateMachineStatus.DeviceSynchronous);
                });

                rescanAlertDialog.SetButton2(mContext.Resources.GetString(Resource.String.Cancel), (sender, args) =>
                {
                    rescanAlertDialog.Dismiss();
                    ForgotTheBleDevice();
                });
            }
        }

        public void ShowRescanAlertDialog()
        {
            if (rescanAlertDialog == null || mActivity == null)
            {
                return;
            }
            if (!rescanAlertDialog.IsShowing)
            {
                mActivity.RunOnUiThread(() =>
                {
                    rescanAlertDialog.Show();
                }
                );
            }
        }

        public void CloseRescanAlertDialog()
        {
            if (rescanAlertDialog == null || mActivity == null)
            {
                return;
            }
            if (rescanAlertDialog.IsShowing)
            {
                mActivity.RunOnUiThread(() =>
                {
                    rescanAlertDialog.Dismiss();
                }
                );
            }
        }

        private AlertDialog doActAlertDialog;
        /// <summary>
        /// Confirms a valve mode change picked on the valve page. Yes sends Communication_ACT and
        /// copies the fragment's current radio ID into PrevRadioGroupCheckedButtonID, so both IDs
        /// agree after a confirmed change. No calls ReverseRadioButton before dismissing. The
        /// title, text and button labels are literal strings, not resources.
        /// </summary>
        private void InitDoActAlertDialog()
        {
            if (doActAlertDialog == null && mActivity != null)
            {
                doActAlertDialog = new AlertDialog.Builder(mActivity).Create();
                doActAlertDialog.SetTitle("Change Valve Mode");
                doActAlertDialog.SetMessage("Do you want to change valve mode ?\r\npress \"YES\" to continue , press \"NO\" to cacel it.");
                doActAlertDialog.SetIcon(AlertIcon);
                doActAlertDialog.SetCanceledOnTouchOutside(false);
                doActAlertDialog.SetButton("Yes", (sender, args) =>
                {
                    doActAlertDialog.Dismiss();
                    StateMachine.Instance.SendMessage(StateMachineStatus.Communication_ACT);
                    if (valveFragment != null)
                    {
                        valveFragment.PrevRadioGroupCheckedButtonID = valveFragment.CurrentRadioGroupCheckedButtonID;
                    }
                   
                });

                doActAlertDialog.SetButton2("No", (sender, args) =>
                {
                    if (valveFragment != null)
                    {
                        valveFragment.ReverseRadioButton();
                    }
                    doActAlertDialog.Dismiss();
                });
            }
        }


        public void ShowDoActAlertDialog()
        {
            if (doActAlertDialog == null || mActivity == null)
            {
                return;
            }
            if (!doActAlertDialog.IsShowing)
            {
                mActivity.RunOnUiThread(() =>
                {
                    doActAlertDialog.Show();
                });
            }
        }

        public void CloseDoActAlertDialog()
        {
            if (doActAlertDialog == null || mActivity == null)
            {
                return;
            }
            if (doActAlertDialog.IsShowing)
            {
                mActivity.RunOnUiThread(() =>
                {
                    doActAlertDialog.Dismiss();
                });
            }
        }

        /// <summary>
        /// Returns false when the rescan dialog was never built.
        /// </summary>
        public bool IsRescanAlertDialogShow()
        {
            if (rescanAlertDialog == null)
            {
                return false;
            }
            return rescanAlertDialog.IsShowing;
        }


        private AlertDialog checkBTSwitchAlertDialog;

        /// <summary>
        /// OK shows the progress dialog with whatever message it last had and asks BLEComModel to
        /// enable Bluetooth. No ends the whole process through CloseApp.
        /// </summary>
        private void InitCheckBTSwitchAlertDialog()
        {
            if ((checkBTSwitchAlertDialog == null) && (mActivity != null))
            {
                checkBTSwitchAlertDialog = new AlertDialog.Builder(mActivity).Create();
                checkBTSwitchAlertDialog.SetTitle(Resource.String.CheckSwitchTitle);
                checkBTSwitchAlertDialog.SetMessage(mContext.Resources.GetString(Resource.String.CheckSwitchMessage));
                checkBTSwitchAlertDialog.SetIcon(AlertIcon);
                checkBTSwitchAlertDialog.SetCanceledOnTouchOutside(false);
                checkBTSwitchAlertDialog.SetButton(mContext.Resources.GetString(Resource.String.OK), (sender, args) =>
                {
                    checkBTSwitchAlertDialog.Dismiss();
                    progressDialog.Show();
                    StateMachine.BLEComModel.EnableBT();
                });

                checkBTSwitchAlertDialog.SetButton2(mContext.Resources.GetString(Resource.String.No), (sender, args) =>
                {
                    checkBTSwitchAlertDialog.Dismiss();
                    CloseApp();
                });
            }
        }


        public void ShowCheckBTSwitchAlertDialog()
        {
            if (checkBTSwitchAlertDialog == null || mActivity == null)
            {
                return;
            }
            if (!checkBTSwitchAlertDialog.IsShowing)
            {
                mActivity.RunOnUiThread(() =>
                {
                    checkBTSwitchAlertDialog.Show();
                }
                );
            }
        }

        public void CloseCheckBTSwitchAlertDialog()
        {
            if (checkBTSwitchAlertDialog == null || mActivity == null)
            {
                return;
            }

            if (checkBTSwitchAlertDialog.IsShowing)
            {
                mActivity.RunOnUiThread(() =>
                {
                    checkBTSwitchAlertDialog.Dismiss();
                }
                );
            }
        }

        private AlertDialog forgotDeviceNameDialog;

        /// <summary>
        /// OK forgets the saved device, which ends the process. No only dismisses the dialog and
        /// leaves the stored name in place.
        /// </summary>
        private void InitForgotDeviceNameDialog()
        {
            if ((forgotDeviceNameDialog == null) && (mActivity != null))
            {
                forgotDeviceNameDialog = new AlertDialog.Builder(mActivity).Create();
                forgotDeviceNameDialog.SetTitle(Resource.String.ForgeDeviceNameTitle);
                forgotDeviceNameDialog.SetMessage(mContext.Resources.GetString(Resource.String.ForgeDeviceNameMessage));
                forgotDeviceNameDialog.SetIcon(AlertIcon);
                forgotDeviceNameDialog.SetCanceledOnTouchOutside(false);
                forgotDeviceNameDialog.SetButton(mContext.Resources.GetString(Resource.String.OK), (sender, args) =>
                {
                    forgotDeviceNameDialog.Dismiss();
                    ForgotTheBleDevice();
                });

                forgotDeviceNameDialog.SetButton2(mContext.Resources.GetString(Resource.String.No), (sender, args) =>
                {
                    forgotDeviceNameDialog.Dismiss();
                });

            }
        }
        /// <summary>
        /// Stores an empty device name in preferences, blocks the calling thread for 300 ms, then
        /// kills the process. The dialog buttons that call it run on the UI thread, so the screen
        /// does not respond during that pause.
        /// </summary>
        private void ForgotTheBleDevice()
        {
            if (spf != null)
            {
                spf.SetBleDeviceName("");
            }
            System.Threading.Thread.Sleep(300);
            CloseApp();
        }


        public void ShowForgotDeviceNameDialog()
        {
            if (forgotDeviceNameDialog == null || mActivity == null)
            {
                return;
            }
            if (!forgotDeviceNameDialog.IsShowing)
            {
                mActivity.RunOnUiThread(() =>
                {
                    forgotDeviceNameDialog.Show();
                }
                );
            }
        }

        public void CloseForgotDeviceNameDialog()
        {
            if (forgotDeviceNameDialog == null || mActivity == null)
            {
                return;
            }
            if (forgotDeviceNameDialog.IsShowing)
            {
                mActivity.RunOnUiThread(() =>
                {
                    forgotDeviceNameDialog.Dismiss();
                }
                );
            }
        }

        public bool IsForgotDeviceNameDialogShow()
        {
            if (forgotDeviceNameDialog == null)
            {
                return false;
            }
            return forgotDeviceNameDialog.IsShowing;
        }

        private AlertDialog connectOverTimeAlertDialog;
        /// <summary>
        /// Has a single Exit button and is not closed by touching outside. Exit leads to
        /// ForgotTheBleDevice, so the saved device name is cleared and the app ends.
        /// </summary>
        private void InitConnectOverTimeAlertDialog()
        {
            if (connectOverTimeAlertDialog == null && mActivity != null)
            {            
                connectOverTimeAlertDialog = new AlertDialog.Builder(mActivity).Create();
                connectOverTimeAlertDialog.SetTitle("Bluetooth Connect Over Time");
                connectOverTimeAlertDialog.SetMessage("Please check your bluetooth device and IG On.\r\n\r\n");
                connectOverTimeAlertDialog.SetIcon(AlertIcon);
                connectOverTimeAlertDialog.SetCanceledOnTouchOutside(false);
                connectOverTimeAlertDialog.SetButton("Exit", (sender, args) =>
                {
                    reconnectAlertDialog.Dismiss();
                    ForgotTheBleDevice();
                });
            }
        }
        /// <summary>
        /// Unlike the other Show methods, it does not check IsShowing or mActivity before posting
        /// Show.
        /// </summary>
        public void ShowConnectOverTimeAlertDialog()
        {
            if (connectOverTimeAlertDialog != null )
            {
               
                mActivity.RunOnUiThread(() =>
                {
                    connectOverTimeAlertDialog.Show();
                });
            }
        }

        private ProgressDialog progressDialog;

        /// <summary>
        /// Indeterminate spinner that shows the connect message by default. Callers change its
        /// title and message through the setters below. The reconnect, rescan and Bluetooth dialogs
        /// show it after their OK buttons.
        /// </summary>
        private void InitProgressDialog()
        {
            if (progressDialog == null && mActivity != null)
            {
                progressDialog = new ProgressDialog(mActivity);
                progressDialog.SetTitle(Resource.String.WaitTitle);
                progressDialog.SetMessage(mContext.Resources.GetString(Resource.String.ConnectMessage));
                progressDialog.Indeterminate = true;
                progressDialog.SetCanceledOnTouchOutside(false);
            }
        }

        /// <summary>
        /// Posts the title change to the UI thread; does nothing before the dialog exists.
        /// </summary>
        public void SetProgerssDialogTitle(string tilte)
        {
            if (progressDialog != null)
            {
                mActivity.RunOnUiThread(() =>
                {
                    progressDialog.SetTitle(tilte);
                }
                );
            }
        }

        public void SetProgerssDialogMessage(string message)
        {
            if (progressDialog != null)
            {
                mActivity.RunOnUiThread(() =>
                {
                    progressDialog.SetMessage(message);
                }
                );
            }

        }

        //為了防止開啟0-100三次表格 dialog 反而沒 show ，上層做判斷用
        public bool IsProgressDialogShow
        {
            // Returns false before the dialog is built, so callers can test it at any time.
            get
            {
                if (progressDialog == null)
                {
                    return false;
                }
                return progressDialog.IsShowing;
            }
        }

        /// <summary>
        /// Posts Show only when the dialog is not already visible, and returns at once if it was
        /// never built.
        /// </summary>
        public void ShowProgressDialog()
        {
            if (progressDialog == null || mActivity == null)
            {
                return;
            }
            if (!progressDialog.IsShowing)
            {
                mActivity.RunOnUiThread(() =>
                {
                    progressDialog.Show();
                }
                );
            }
        }

        public void CloseProgressDialog()
        {
            if (progressDialog == null || mActivity == null)
            {
                return;
            }
            if (progressDialog.IsShowing)
            {
                mActivity.RunOnUiThread(() =>
                {
                    progressDialog.Dismiss();
                }
                );
            }
        }

        private AlertDialog errorDeviceDialog;

        /// <summary>
        /// The only button clears the saved device and ends the process; touching outside does not
        /// close the dialog.
        /// </summary>
        private void InitErrorDeviceDialog()
        {
            if ((errorDeviceDialog == null) && (mActivity != null))
            {
                errorDeviceDialog = new AlertDialog.Builder(mActivity).Create();
                errorDeviceDialog.SetTitle(Resource.String.WrongTheDeviceTitle);
                errorDeviceDialog.SetMessage(mContext.Resources.GetString(Resource.String.WrongTheDeviceMessage));
                errorDeviceDialog.SetIcon(AlertIcon);
                errorDeviceDialog.SetCanceledOnTouchOutside(false);
                errorDeviceDialog.SetButton(mContext.Resources.GetString(Resource.String.WrongDeviceOK), (sender, args) =>
                {
                    errorDeviceDialog.Dismiss();
                    ForgotTheBleDevice();
                    CloseApp();
                });

            }
        }
        public void ShowErrorDeviceDialog()
        {
            if (errorDeviceDialog == null || mActivity == null)
            {
                return;
            }
            if (!errorDeviceDialog.IsShowing)
            {
                mActivity.RunOnUiThread(() =>
                {
                    errorDeviceDialog.Show();
                }
                );
            }
        }

        public void CloseErrorDeviceDialog()
        {
            if (errorDeviceDialog == null || mActivity == null)
            {
                return;
            }
            if (errorDeviceDialog.IsShowing)
            {
                mActivity.RunOnUiThread(() =>
                {
                    errorDeviceDialog.Dismiss();
                }
                );
            }
        }

        public bool IsErrorDeviceDialogShow()
        {
            if (errorDeviceDialog == null)
            {
                return false;
            }
            return errorDeviceDialog.IsShowing;

        }

        #endregion



        #region inits
        /// <summary>
        /// Every ID looked up here must exist in the activity's layout, because each button is
        /// dereferenced when its Tag is set. The tags are the strings that FindCurrentBtnName
        /// returns and that SetButtonBackGroundLight and SetButtonBackGroundDark switch on.
        /// bleDeviceListDialog is built from StateMachine.BLEComModel.mBLECentral, so the BLE model
        /// must be ready first.
        /// </summary>
        private void InitComponent()
        {
            btnSettings = mActivity.FindViewById<ImageButton>(Resource.Id.ButtonSettings);
            btnHome = mActivity.FindViewById<ImageButton>(Resource.Id.ButtonHome);
            btnLog = mActivity.FindViewById<ImageButton>(Resource.Id.ButtonLog);
            btn0_100 = mActivity.FindViewById<ImageButton>(Resource.Id.Button0_100);
            btn0_400 = mActivity.FindViewById<ImageButton>(Resource.Id.Button0_400);
            btnLiveData = mActivity.FindViewById<ImageButton>(Resource.Id.ButtonLiveData);
            btnDTC = mActivity.FindViewById<ImageButton>(Resource.Id.ButtonDTC);
            btnShift = mActivity.FindViewById<ImageButton>(Resource.Id.ButtonShift);
            btnValve = mActivity.FindViewById<ImageButton>(Resource.Id.ButtonValue);
            btnMaintenance = mActivity.FindViewById<ImageButton>(Resource.Id.ButtonMaintenance);
            btnLVIcon = mActivity.FindViewById<ImageButton>(Resource.Id.ButtonLVIcon);
            hScrollView = mActivity.FindViewById<HorizontalScrollView>(Resource.Id.ScrollViewSelectMenu);
            bleDeviceListDialog = new BleDeviceListDialog(mActivity, StateMachine.BLEComModel.mBLECentral);
            circleProgressBarDialog = new CircleProgressBarDialog(mActivity);
            // 從左至右 home log 到 setting
            btnHome.Tag = "btnHome";
            btnLog.Tag = "btnLog";
            btn0_100.Tag = "btn0_100";
            btn0_400.Tag = "btn0_400";
            btnLiveData.Tag = "btnLiveData";
            btnDTC.Tag = "btnDTC";
            btnShift.Tag = "btnShift";
            btnValve.Tag = "btnValve";
            btnMaintenance.Tag = "btnMaintenance";
            btnLVIcon.Tag = "btnLVIcon";
            btnSettings.Tag = "btnSettings";
            // The settings button gets its image and FitXy scaling here. Its tag matches no case
            // in the background switches, so each SwitchButtonBackGround call sets its background
            // drawable to null.
            btnSettings.SetImageResource(Resource.Drawable.SettingsTopBarLight);
            btnSettings.SetScaleType(ImageView.ScaleType.FitXy);

            // Gone removes a hidden button from the menu row layout, but the button stays in
            // buttonList and keeps its Click handler.
            buttonList.Add(btnHome);
            if (!bHome)
            {
                btnHome.Visibility = ViewStates.Gone;
            }
            buttonList.Add(btnLog);
            if (!bLog)
            {
                btnLog.Visibility = ViewStates.Gone;
            }
            buttonList.Add(btn0_100);
            if (!b0_100)
            {
                btn0_100.Visibility = ViewStates.Gone;
            }
            buttonList.Add(btn0_400);
            if (!b0_400)
            {
                btn0_400.Visibility = ViewStates.Gone;
            }
            buttonList.Add(btnLiveData);
            if (!bLiveData)
            {
                btnLiveData.Visibility = ViewStates.Gone;
            }
            buttonList.Add(btnDTC);
            if (!bDTC)
            {
                btnDTC.Visibility = ViewStates.Gone;
            }
            buttonList.Add(btnShift);
            if (!bShift)
            {
                btnShift.Visibility = ViewStates.Gone;
            }
            buttonList.Add(btnValve);
            if (!bValve)
            {
                btnValve.Visibility = ViewStates.Gone;
            }
            buttonList.Add(btnSettings);
            if (!bSettings)
            {
                btnSettings.Visibility = ViewStates.Gone;
            }
            buttonList.Add(btnMaintenance);
            if (!bMaintenance)
            {
                btnMaintenance.Visibility = ViewStates.Gone;
            }
            buttonList.Add(btnLVIcon);
            if (!bLVIcon)
            {
                btnLVIcon.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Each handler except Home ignores a tap on the page already open. On a real change it
        /// switches the fragment, then sets CurrentPage, then sends StopCyclicSearch followed by
        /// the page's own read request. Home always calls SwitchFragment and sends no message.
        /// </summary>
        private void SetComponentListener()
        {
            btnSettings.Click += (sender, e) =>
            {
                if (CurrentPage != Page.Setting)
                {
                    // settingFragment has no entry in FindCurrentBtnName, so the button name is
                    // null and SwitchButtonBackGround gives every menu button its unselected
                    // background.
                    SwitchFragment(settingFragment, nameof(settingFragment));
                    CurrentPage = Page.Setting;
                    StateMachine.Instance.SendMessage(StateMachineStatus.StopCyclicSearch);
                    // Settings asks for a memory read instead of live values, the log page asks
                    // for fuel consumption, and the LV pages ask for Communication_LV.
                    StateMachine.Instance.SendMessage(StateMachineStatus.Communication_ReadMemory_For_Setting);
                }
            };

            btnHome.Click += delegate
            {
                SwitchFragment(homeFragment, nameof(homeFragment));
                CurrentPage = Page.Home;
            };

            btnLog.Click += delegate
            {
                if (CurrentPage != Page.Log)
                {
                    SwitchFragment(logFragment, nameof(logFragment));
                    CurrentPage = Page.Log;
                    StateMachine.Instance.SendMessage(StateMachineStatus.StopCyclicSearch);
                    StateMachine.Instance.SendMessage(StateMachineStatus.Communication_FuelConsumption);
                }
            };

            btn0_100.Click += delegate
            {
                if (CurrentPage != Page.Speed0_100)
                {
                    SwitchFragment(zero2HundredFragment, nameof(zero2HundredFragment));
                    CurrentPage = Page.Speed0_100;
                    StateMachine.Instance.SendMessage(StateMachineStatus.StopCyclicSearch);
                    // Entering the 0-100 page sends only StopCyclicSearch and calls OffStartButton
                    // on the fragment; the 0-400 page does the same below.
                    zero2HundredFragment.OffStartButton();
                }
            };

            btn0_400.Click += delegate
            {
                if (CurrentPage != Page.Speed0_400)
                {
                    SwitchFragment(zero24HundredFragment, nameof(zero24HundredFragment));
                    CurrentPage = Page.Speed0_400;
                    StateMachine.Instance.SendMessage(StateMachineStatus.StopCyclicSearch);
                    zero24HundredFragment.OffStartButton();
                }
            };

            btnLiveData.Click += delegate
            {
                if (CurrentPage != Page.LiveData)
                {
                    SwitchFragment(liveDataFragment, nameof(liveDataFragment));
                    CurrentPage = Page.LiveData;
                    StateMachine.Instance.SendMessage(StateMachineStatus.StopCyclicSearch);
                    StateMachine.Instance.SendMessage(StateMachineStatus.Communication_LV);
                }
            };

            btnDTC.Click += delegate
            {
                if (CurrentPage != Page.DTC)
                {
                    SwitchFragment(dtcFragment, nameof(dtcFragment));
                    CurrentPage = Page.DTC;
                    // DTC values are cleared and the queue is emptied before READ_DTC is sent.
                    // READ_DTC is queued ahead of StopCyclicSearch and Communication_LV.
                    StateMachine.DataModel.ClearDtcValues();
                    StateMachine.Instance.RemoveAllMessage();
                    StateMachine.Instance.SendMessage(StateMachineStatus.READ_DTC);
                    StateMachine.Instance.SendMessage(StateMachineStatus.StopCyclicSearch);
                    StateMachine.Instance.SendMessage(StateMachineStatus.Communication_LV);
                }
            };

            btnShift.Click += delegate
            {
                if (CurrentPage != Page.Shift)
                {
                    SwitchFragment(shiftFragment, nameof(shiftFragment));
                    CurrentPage = Page.Shift;
                    StateMachine.Instance.SendMessage(StateMachineStatus.StopCyclicSearch);
                    StateMachine.Instance.SendMessage(StateMachineStatus.Communication_LV);
                }
            };

            btnValve.Click += delegate
            {
                if (CurrentPage != Page.Valve)
                {
                    SwitchFragment(valveFragment, nameof(valveFragment));
                    CurrentPage = Page.Valve;
                    StateMachine.Instance.SendMessage(StateMachineStatus.StopCyclicSearch);
                    StateMachine.Instance.SendMessage(StateMachineStatus.Communication_LV);
                }
            };

            btnMaintenance.Click += delegate 
            {
                if (CurrentPage != Page.Maintenance)
                {
                    SwitchFragment(maintenanceFragment, nameof(maintenanceFragment));
                    CurrentPage = Page.Maintenance;
                    StateMachine.Instance.SendMessage(StateMachineStatus.StopCyclicSearch);
                    StateMachine.Instance.SendMessage(StateMachineStatus.Communication_LV);
                }
            };

            // The icon page sends only StopCyclicSearch; its values come from LvValuesString, like
            // the live-data page.
            btnLVIcon.Click += delegate 
            {
                if (CurrentPage != Page.LVIcon)
                {
                    SwitchFragment(lVIconFragment, nameof(lVIconFragment));
                    CurrentPage = Page.LVIcon;
                    StateMachine.Instance.SendMessage(StateMachineStatus.StopCyclicSearch);
                }
            };
        }

        /// <summary>
        /// Compares each button's Tag text with name. When name matches a tag, exactly that button
        /// gets the selected look. When name is null or unknown, Equals is false for every button
        /// and all of them get the unselected look.
        /// </summary>
        private void SwitchButtonBackGround(string name)
        {
            foreach (var button in buttonList)
            {
                if (button.Tag.ToString().Equals(name))
                {
                    SetButtonBackGroundLight(button);
                }
                else
                {
                    SetButtonBackGroundDark(button);
                }
            }
        }

        /// <summary>
        /// Used for the selected button; it picks the *_dark drawable for the tag, while
        /// SetButtonBackGroundDark picks the *_light one. A tag without a case, such as
        /// btnSettings, leaves buttonName null, which clears the background.
        /// </summary>
        private void SetButtonBackGroundLight(ImageButton button)
        {
            string tag = button.Tag.ToString();
            Drawable buttonName = null;
            switch (tag)
            {
                case "btnHome":
                    buttonName = mActivity.Resources.GetDrawable(Resource.Drawable.btn_zero2hundred_home_dark);
                    break;
                case "btnLog":
                    buttonName = mActivity.Resources.GetDrawable(Resource.Drawable.btn_zero2hundred_log_dark);
                    break;
                case "btn0_100":
                    buttonName = mActivity.Resources.GetDrawable(Resource.Drawable.btn_zero2hundred_hundred_dark);
                    break;
                case "btn0_400":
                    buttonName = mActivity.Resources.GetDrawable(Resource.Drawable.btn_zero2hundred_400_dark);
                    break;
                case "btnLiveData":
                    buttonName = mActivity.Resources.GetDrawable(Resource.Drawable.btn_zero2hundred_live_dark);
                    break;
                case "btnDTC":
                    buttonName = mActivity.Resources.GetDrawable(Resource.Drawable.btn_zero2hundred_dtc_dark);
                    break;
                case "btnShift":
                    buttonName = mActivity.Resources.GetDrawable(Resource.Drawable.btn_zero2hundred_shift_dark);
                    break;
                case "btnValve":
                    buttonName = mActivity.Resources.GetDrawable(Resource.Drawable.btn_zero2hundred_valve_dark);
                    break;
                case "btnMaintenance":
                    buttonName = mActivity.Resources.GetDrawable(Resource.Drawable.btn_zero2hundred_maintenance_dark);
                    break;
                case "btnLVIcon":
                    buttonName = mActivity.Resources.GetDrawable(Resource.Drawable.btn_zero2hundred_lvicon_dark);
                    break;
                default:
                    break;
            }
            button.SetBackgroundDrawable(buttonName);
        }

        /// <summary>
        /// Mirror of the method above, used for every button that is not selected.
        /// </summary>
        private void SetButtonBackGroundDark(ImageButton button)
        {
            string tag = button.Tag.ToString();
            Drawable buttonName = null;
            switch (tag)
            {
                case "btnHome":
                    buttonName = mActivity.Resources.GetDrawable(Resource.Drawable.btn_zero2hundred_home_light);
                    break;
                case "btnLog":
                    buttonName = mActivity.Resources.GetDrawable(Resource.Drawable.btn_zero2hundred_log_light);
                    break;
                case "btn0_100":
                    buttonName = mActivity.Resources.GetDrawable(Resource.Drawable.btn_zero2hundred_hundred_light);
                    break;
                case "btn0_400":
                    buttonName = mActivity.Resources.GetDrawable(Resource.Drawable.btn_zero2hundred_400_light);
                    break;
                case "btnLiveData":
                    buttonName = mActivity.Resources.GetDrawable(Resource.Drawable.btn_zero2hundred_live_light);
                    break;
                case "btnDTC":
                    buttonName = mActivity.Resources.GetDrawable(Resource.Drawable.btn_zero2hundred_dtc_light);
                    break;
                case "btnShift":
                    buttonName = mActivity.Resources.GetDrawable(Resource.Drawable.btn_zero2hundred_shift_light);
                    break;
                case "btnValve":
                    buttonName = mActivity.Resources.GetDrawable(Resource.Drawable.btn_zero2hundred_valve_light);
                    break;
                case "btnMaintenance":
                    buttonName = mActivity.Resources.GetDrawable(Resource.Drawable.btn_zero2hundred_maintenance_light);
                    break;
                case "btnLVIcon":
                    buttonName = mActivity.Resources.GetDrawable(Resource.Drawable.btn_zero2hundred_lvicon_light);
                    break;
                default:
                    break;
            }
            button.SetBackgroundDrawable(buttonName);
        }

        /// <summary>
        /// Creates new fragment instances and registers each under its field name. Dictionary.Add
        /// throws ArgumentException on a duplicate key, so this runs once per UIModel. The shift
        /// fragment's RPM attention value is loaded from preferences at the end.
        /// </summary>
        private void InitFragments()
        {
            homeFragment = new HomeFragment();
            logFragment = new LogFragment();
            zero2HundredFragment = new Zero2HundredFragment();
            zero24HundredFragment = new Zero24HundredFragment();
            liveDataFragment = new LiveDataFragment();
            dtcFragment = new DTCFragment();
            shiftFragment = new ShiftFragment();
            valveFragment = new ValveFragment();
            zero2HundredSubFragment = new Zero2HundredSubFragment();
            zero24HundredSubFragment = new Zero24HundredSubFragment();
            settingFragment = new SettingFragment();
            maintenanceFragment = new MaintenanceFragment();
            lVIconFragment = new LVIconFragment();

            fragmentTable.Add(nameof(homeFragment), homeFragment);
            fragmentTable.Add(nameof(logFragment), logFragment);
            fragmentTable.Add(nameof(zero2HundredFragment), zero2HundredFragment);
            fragmentTable.Add(nameof(zero24HundredFragment), zero24HundredFragment);
            fragmentTable.Add(nameof(liveDataFragment), liveDataFragment);
            fragmentTable.Add(nameof(dtcFragment), dtcFragment);
            fragmentTable.Add(nameof(shiftFragment), shiftFragment);
            fragmentTable.Add(nameof(valveFragment), valveFragment);
            fragmentTable.Add(nameof(zero2HundredSubFragment), zero2HundredSubFragment);
            fragmentTable.Add(nameof(zero24HundredSubFragment), zero24HundredSubFragment);
            fragmentTable.Add(nameof(settingFragment), settingFragment);
            fragmentTable.Add(nameof(maintenanceFragment), maintenanceFragment);
            fragmentTable.Add(nameof(lVIconFragment), lVIconFragment);

            int rpmInfo = StateMachine.Instance.SharedPreferencesExtractor.GetShiftRpmInfo();
          
            shiftFragment.RpmAttentionValue = rpmInfo;
        }
        #endregion

        /// <summary>
        /// Shows destination inside FrameLayoutMaster and hides every other fragment in
        /// fragmentTable in one transaction. When destination is already the current fragment, it
        /// is added and shown only if it was never added. If it is already added, the method
        /// returns without committing and without touching button backgrounds. Otherwise the
        /// fragment is added if needed, the others are hidden, it is shown if hidden, and
        /// mCurrentFragment and the highlighted button are updated after the commit.
        /// </summary>
        public void SwitchFragment(Fragment destination,string fragmentTag)
        {
            FragmentTransaction transaction = mActivity.FragmentManager.BeginTransaction();
            // Maps the tag to a button name; for example, "zero24HundredSubFragment" gives
            // "btn0_400", so a sub-page lights its parent menu button.
            string curSelectedButtonName = FindCurrentBtnName(fragmentTag);
            if (mCurrentFragment.Equals(destination))
            {
                if (!destination.IsAdded)
                {
                    transaction.Add(Resource.Id.FrameLayoutMaster, destination, fragmentTag);
                    transaction.Show(destination);
                    // CommitAllowingStateLoss lets the commit go through even after the activity
                    // has saved its state; such a change may be lost if the activity is later
                    // restored.
                    transaction.CommitAllowingStateLoss();
                    SwitchButtonBackGround(curSelectedButtonName);
                }
                return;
            }

            if (!destination.IsAdded)
            {
                transaction.Add(Resource.Id.FrameLayoutMaster, destination, fragmentTag);
            }

            // A Hide is queued for every registered fragment other than destination, including
            // fragments that are already hidden.
            foreach (var f in fragmentTable.Values)
            {
                if (!f.Equals(destination))
                {
                    transaction.Hide(f);
                }
            }

            // IsHidden reflects committed state, so a fragment first added in this transaction is
            // not hidden and gets no Show.
            if (destination.IsHidden)
            {
                transaction.Show(destination);
            }

            transaction.CommitAllowingStateLoss();
            // mCurrentFragment changes only on this path, after the commit has been requested.
            mCurrentFragment = destination;
            SwitchButtonBackGround(curSelectedButtonName);
        }

        /// <summary>
        /// Plain string compare on the tag. The main fragment and the sub fragment of each timed
        /// page map to the same button. settingFragment and any unknown tag return null.
        /// </summary>
        private string FindCurrentBtnName(string currentFragment)
        {
            if (currentFragment.Equals(nameof(homeFragment)))
            {
                return "btnHome";
            }
            else if (currentFragment.Equals(nameof(logFragment)))
            {
                return "btnLog";
            }
            else if (currentFragment.Equals(nameof(zero2HundredFragment))
                || currentFragment.Equals(nameof(zero2HundredSubFragment)))
            {
                return "btn0_100";
            }
            else if (currentFragment.Equals(nameof(zero24HundredFragment))
               || currentFragment.Equals(nameof(zero24HundredSubFragment)))
            {
                return "btn0_400";
            }
            else if (currentFragment.Equals(nameof(liveDataFragment)))
            {
                return "btnLiveData";
            }
            else if (currentFragment.Equals(nameof(shiftFragment)))
            {
                return "btnShift";
            }
            else if (currentFragment.Equals(nameof(dtcFragment)))
            {
                return "btnDTC";
            }
            else if (currentFragment.Equals(nameof(valveFragment)))
            {
                return "btnValve";
            }
            else if (currentFragment.Equals(nameof(maintenanceFragment)))
            {
                return "btnMaintenance";
            }
            else if (currentFragment.Equals(nameof(lVIconFragment)))
            {
                return "btnLVIcon";
            }

            return null;
        }

        /// <summary>
        /// Returns the plain difference: a current value of 12000 and a default of 10000 give 2000,
        /// and a current value below the default gives a negative result.
        /// </summary>
        private float GetNeededChageOilValue(float currentVal, float defaultVal)
        {
            float result = currentVal - defaultVal;
            return result;
        }

        /// <summary>
        /// Attaches one refresh delegate to each page fragment. Each is added with +=, so calling
        /// this method again would run every refresh twice per tick. A delegate runs only when
        /// DoSomething invokes it because its page is current, and it reads the latest values from
        /// DataModel each time.
        /// </summary>
        public void SettingFragmentUIEvent()
        {
            maintenanceFragment.UpdateTimerValue += () =>
             {
                 // LvValues is keyed by the int value of an Lvtype. Each field below is updated
                 // only when its key is present, so absent keys leave the old text on screen.
                 ConcurrentDictionary<int, float> lvData = mDataModel.LvValues;
                 if (lvData != null && maintenanceFragment != null)
                 {
                     if (lvData.ContainsKey((int)Lvtype.Odometer))
                     {
                         if (maintenanceFragment.tvOdometer != null)
                         {
                             maintenanceFragment.TextViewShow(maintenanceFragment.tvOdometer, lvData[(int)Lvtype.Odometer]);
                         }

                         // tvNextService is given the same odometer reading as tvOdometer.
                         float showNextServiceVal = lvData[(int)Lvtype.Odometer];
                         maintenanceFragment.TextViewShow(maintenanceFragment.tvNextService, showNextServiceVal);

                     }

                     if (lvData.ContainsKey((int)Lvtype.AverageFuelEconomyTrip))
                     {
                         if (maintenanceFragment.tvTrip != null)
                         {
                             float showVal = lvData[(int)Lvtype.AverageFuelEconomyTrip];
                             maintenanceFragment.TextViewShow(maintenanceFragment.tvTrip, showVal);
                         }
                     }

                     if (lvData.ContainsKey((int)Lvtype.TripFuelComsusption))
                     {
                         if (maintenanceFragment.tvFuelConsumptoin != null)
                         {
                             // Multiplies by the maintenance fragment's own
                             // FuelConsumptionCompensationPercent, then formats the result
                             // right-aligned in ten characters with one decimal; with a factor of
                             // 1, 12.34 becomes "      12.3".
                             float showVal = (lvData[(int)Lvtype.TripFuelComsusption]*maintenanceFragment.FuelConsumptionCompensationPercent);
                             maintenanceFragment.tvFuelConsumptoin.Text = string.Format("{0,10:0.0}", showVal);
                         }
                     }

                     if (lvData.ContainsKey((int)Lvtype.InstantaneousFC))
                     {
                         if (maintenanceFragment.tvInstantaneousFC != null)
                         {
                             float showVal = (lvData[(int)Lvtype.InstantaneousFC]*maintenanceFragment.FuelConsumptionCompensationPercent);
                             maintenanceFragment.tvInstantaneousFC.Text = string.Format("{0,10:0.0}", showVal);
                         }
                     }
                 }
             };

            homeFragment.UpdateTimerValue += () =>
            {
                // Header fields are filled only once the fragment reports IsInited and a VIN has
                // been read. Each field is written only while it is blank or shows "EMPTY", so
                // after the first fill, later VIN or brand changes in DataModel are not shown.
                if (homeFragment.IsInited)
                {
                    var dataVIN = mDataModel.VIN;
                    if (dataVIN != null)
                    {
                        if (homeFragment.tvVIN.Text.Equals("EMPTY") || homeFragment.tvVIN.Text.Equals(""))
                        {
                            homeFragment.tvVIN.Text = dataVIN;
                        }
                        if (homeFragment.tvBrand.Text.Equals("EMPTY") || homeFragment.tvBrand.Text.Equals(""))
                        {
                            homeFragment.tvBrand.Text = mDataModel.ManufactureValue;
                        }
                        if (homeFragment.tvArea.Text.Equals("EMPTY") || homeFragment.tvArea.Text.Equals(""))
                        {
                            homeFragment.tvArea.Text = mDataModel.AreaValue;
                        }
                    }
                }

            };

            liveDataFragment.UpdateTimerValue += () =>
             {
               
                 // Both ChoicedPositions and LvValuesString must be non-empty; otherwise this tick
                 // leaves all four tiles as they are.
                 IList<int> selectPos = LiveDataFragment.ChoicedPositions;
                 List<string> fromModeValues = mDataModel.LvValuesString;
                 #region 更新四個欄位的值
                 if (selectPos.Count > 0 && fromModeValues.Count > 0)
                 {
                     // ToList takes a snapshot of the ECU's LV ids. The four tile positions index
                     // this list, so a position past its end makes ElementAt throw, and the empty
                     // catch below drops the whole tick.
                     List<int> allLvIds = StateMachine.DataModel.AllEcuLvIds.ToList();
                     if(allLvIds.Count <= 0)
                     {
                         return;
                     }
                     try
                     {
                         int posLeftTop = LiveDataFragment.LetfTopPos;
                         var leftTopLvID = allLvIds.ElementAt(posLeftTop);

                         int posRightTopPos = LiveDataFragment.RightTopPos;
                         var rightTopLvID = allLvIds.ElementAt(posRightTopPos);

                         int posLeftBottomPos = LiveDataFragment.LeftBottomPos;
                         var leftBottomLvID = allLvIds.ElementAt(posLeftBottomPos);

                         int posRightBottomPos = LiveDataFragment.RightBottomPos;
                         var rightBottomLvId = allLvIds.ElementAt(posRightBottomPos);

                     
                        

                         // Each string has the form id, title, value and optional unit separated
                         // by tabs, for example 7<tab>Title<tab>42<tab>unit. A string fills a tile
                         // when its first field equals the tile's id as text, and one string may
                         // fill several tiles. A string with fewer than three fields throws on the
                         // index and ends the tick through the catch.
                         for (int i = 0; i < fromModeValues.Count; i++)
                         {
                             string[] split = fromModeValues.ElementAt(i).Split('\t');
                             if (split != null)
                             {
                                 if (split[0].Equals(leftTopLvID + ""))
                                 {
                                     liveDataFragment.LiveDataObject.TvLeftTopTitle.Text = split[1];
                                     liveDataFragment.LiveDataObject.TvLeftTopValue.Text = split[2];
                                   
                                     // For the two fuel ids, the shown value is scaled as a
                                     // percentage: 8.0 with a factor of 105 becomes 8.40. If the
                                     // text does not parse, TryParse leaves val at 0 and "0.00" is
                                     // shown.
                                     if (leftTopLvID == (int)Lvtype.TripFuelComsusption||
                                         leftTopLvID == (int)Lvtype.InstantaneousFC)
                                     {
                                         double val;
                                         double.TryParse(split[2], out val);
                                         val = (val * FuelConsumptionCompensationPercent)/100;
                                         liveDataFragment.LiveDataObject.TvLeftTopValue.Text = val.ToString("0.00");
                                     }

                                     // The unit is written only when the fourth field exists, so a
                                     // three-field string leaves the previous unit text.
                                     if (split.Length == 4)
                                     {
                                         liveDataFragment.LiveDataObject.TvLeftTopUnit.Text = split[3];
                                     }
                                 }
                                 if (split[0].Equals(rightTopLvID + ""))
                                 {
                                     liveDataFragment.LiveDataObject.TvRightTopTitle.Text = split[1];
                                     liveDataFragment.LiveDataObject.TvRightTopValue.Text = split[2];
                                     if (rightTopLvID == (int)Lvtype.TripFuelComsusption ||
                                        rightTopLvID == (int)Lvtype.InstantaneousFC)
                                     {
                                         double val;
                                         double.TryParse(split[2], out val);
                                         val  = (val * FuelConsumptionCompensationPercent) /100;
                                         liveDataFragment.LiveDataObject.TvRightTopValue.Text = val.ToString("0.00");
                                     }
                                     if (split.Length == 4)
                                     {
                                         liveDataFragment.LiveDataObject.TvRightTopUnit.Text = split[3];
                                     }
                                 }
                                 if (split[0].Equals(leftBottomLvID + ""))
                                 {
                                     liveDataFragment.LiveDataObject.TvLeftBottomTitle.Text = split[1];
                                     liveDataFragment.LiveDataObject.TvLeftBottomValue.Text = split[2];
                                     if (leftBottomLvID == (int)Lvtype.TripFuelComsusption ||
                                       leftBottomLvID == (int)Lvtype.InstantaneousFC)
                                     {
                                         double val;
                                         double.TryParse(split[2], out val);
                                         val = (val * FuelConsumptionCompensationPercent) / 100;
                                         liveDataFragment.LiveDataObject.TvLeftBottomValue.Text = val.ToString("0.00");
                                     }
                                     if (split.Length == 4)
                                     {
                                         liveDataFragment.LiveDataObject.TvLeftBottomUnit.Text = split[3];
                                     }
                                 }
                                 if (split[0].Equals(rightBottomLvId + ""))
                                 {
                                     liveDataFragment.LiveDataObject.TvRightBottomTitle.Text = split[1];
                                     liveDataFragment.LiveDataObject.TvRightBottomValue.Text = split[2];
                                     if (rightBottomLvId == (int)Lvtype.TripFuelComsusption ||
                                       rightBottomLvId == (int)Lvtype.InstantaneousFC)
                                     {
                                         double val;
                                         double.TryParse(split[2], out val);
                                         val = (val * FuelConsumptionCompensationPercent) / 100;
                                         liveDataFragment.LiveDataObject.TvRightBottomValue.Text = val.ToString("0.00");
                                     }
                                     if (split.Length == 4)
                                     {
                                         liveDataFragment.LiveDataObject.TvRightBottomUnit.Text = split[3];
                                     }
                                 }
                             }
                             // The gauge and fuel-system images are updated inside the loop, so
                             // they are set once per string in LvValuesString, with the same
                             // values each time.
                             var lvData = StateMachine.DataModel.LvValues;                           
                             if(lvData.ContainsKey((int)LiveDataFragment.Instance.dmData.ID))
                             {
                                 LiveDataFragment.Instance.SetGaugeValue(lvData[(int)LiveDataFragment.Instance.dmData.ID]);
                             }

                             // Bank 1 oxygen uses Sensor1 when present and falls back to Sensor5,
                             // and either is shown only when FuelSystem1Status is present. Bank 2
                             // below does the same with Sensor2 and Sensor6.
                             if (lvData.ContainsKey((int)Lvtype.FuelSystem1Status))
                             {
                                 liveDataFragment.SetFuel1StatusImage(lvData[(int)Lvtype.FuelSystem1Status]);

                                 if (lvData.ContainsKey((int)Lvtype.Sensor1))
                                 {
                                     var val = (int)Lvtype.Sensor1;
                                     liveDataFragment.SetOxygenBank1Image(val, lvData[val]);
                                 }
                                 else  if (lvData.ContainsKey((int)Lvtype.Sensor5))
                                 {
                                     var val = (int)Lvtype.Sensor5;
                                     liveDataFragment.SetOxygenBank1Image(val, lvData[val]);
                                 }
                             }

                             if (lvData.ContainsKey((int)Lvtype.FuelSystem2Status))
                             {
                                 liveDataFragment.SetFuel2StatusImage(lvData[(int)Lvtype.FuelSystem2Status]);

                                 if (lvData.ContainsKey((int)Lvtype.Sensor2))
                                 {
                                     var val = (int)Lvtype.Sensor2;
                                     liveDataFragment.SetOxygenBank2Image(val, lvData[val]);
                                 }
                                 else if (lvData.ContainsKey((int)Lvtype.Sensor6))
                                 {
                                     var val = (int)Lvtype.Sensor6;
                                     liveDataFragment.SetOxygenBank2Image(val, lvData[val]);
                                 }
                             }
                         }
                     }
                     catch(Exception)
                     {

                     }
                 }
                 #endregion
             };


            // Feeds the current engine RPM to the gauge; without an RPM key, the gauge keeps its
            // last value.
            shiftFragment.UpdateTimerValue += () =>
             {
                 ConcurrentDictionary<int, float> lvData = mDataModel.LvValues;
                 if (lvData != null)
                 {
                     if (lvData.ContainsKey((int)Lvtype.EngineRpm) &&
                        shiftFragment != null)
                     {
                         shiftFragment.SetGaugeValue(lvData[(int)Lvtype.EngineRpm]);
                     }
                 }
             };

            // Runs only while the fragment's timer is on. AccelTimeToSpeedValue is in
            // milliseconds: 7450 becomes 7.45 s and is shown as "07.45". The run ends when
            // DstValueTo100 is above zero or the time has passed maxTimeSec. At that point the
            // time is clamped to 30 s, the timer and start button are turned off, the best record
            // may be updated, and the chart button is enabled.
            zero2HundredFragment.UpdateTimerValue += () =>
             {       
                 if (!zero2HundredFragment.IsTimerRunning)
                 {
                     return;
                 }
                 ConcurrentDictionary<int, float> lvData = mDataModel.LvValues;
                 if (lvData != null)
                 {
                     bool hasVal = false;
                     if (lvData.ContainsKey((int)Lvtype.AccelTimeToSpeedValue))
                     {
                         // The reading is cast to int before the test, so a raw value below 1
                         // counts as no time yet and leaves runningTimeSec at 0.
                         hasVal = (int)lvData[(int)Lvtype.AccelTimeToSpeedValue] > 0;
                     }
                     float runningTimeSec = 0f;
                     if (lvData.ContainsKey((int)Lvtype.AccelTimeToSpeedValue) && hasVal)
                     {
                         runningTimeSec = lvData[(int)Lvtype.AccelTimeToSpeedValue];
                         runningTimeSec /= 1000f;
                         if(runningTimeSec>maxTimeSec)
                         {
                             zero2HundredFragment.SetTimeText(maxTimeSec.ToString("00.00") + "");
                         }
                         else
                         {
                             zero2HundredFragment.SetTimeText(runningTimeSec.ToString("00.00") + "");
                         }
                      
                     }
                     if (lvData.ContainsKey((int)Lvtype.DstValueTo100))
                     {
                         // hasVal is recomputed here from the distance reading, replacing the
                         // time-based value set above.
                         hasVal = (int)lvData[(int)Lvtype.DstValueTo100] > 0;
                         //有開始，未走完時 ， 結束條件判斷
                         if(runningTimeSec > maxTimeSec)
                         {
                             // Once the time passes 30 s, the run is ended even if the distance
                             // has not arrived: a raw 31500 ms forces completion, and the run is
                             // saved as 30.00.
                             hasVal = true;
                         }
                         //達到時間結束              
                         if (hasVal)
                         {                           
                             // Reads the time again for the final value, then clamps it to
                             // maxTimeSec.
                             runningTimeSec = lvData[(int)Lvtype.AccelTimeToSpeedValue];
                             runningTimeSec /= 1000f;
                             if (runningTimeSec > maxTimeSec)
                             {
                                 runningTimeSec = maxTimeSec;
                             }
                             if (runningTimeSec > maxTimeSec)
                             {
                                 zero2HundredFragment.SetTimeText(maxTimeSec.ToString("00.00") + "");
                             }
                             else
                             {
                                 zero2HundredFragment.SetTimeText(runningTimeSec.ToString("00.00") + "");
                             }
                             zero2HundredFragment.IsTimerRunning = false;
                             zero2HundredFragment.OffStartButton();
                             float bestVal = spf.Get0_100BestRecord();
                             // A stored best of 0 counts as no record, so the first run is always
                             // stored. After that only a faster time replaces it: with 7.80
                             // stored, a 7.45 run stores 7.45, while an 8.10 run keeps 7.80.
                             if (bestVal == 0)
                             {
                                 spf.Set0_100BestRecord(runningTimeSec);
                             }
                             else
                             {
                                 if (runningTimeSec < bestVal)
                                 {
                                     spf.Set0_100BestRecord(runningTimeSec);
                                 }
                             }
   
                             // After completion, the circle progress dialog is shown at 0, the
                             // state machine is sent ZeroTo100TimerComplete, and the LV data is
                             // cleared. IsTimerRunning is already false, so the next tick returns
                             // at the top.
                             circleProgressBarDialog.SetValue(0);
                             circleProgressBarDialog.Show();
                             StateMachine.Instance.SendMessage(StateMachineStatus.ZeroTo100TimerComplete);
                             zero2HundredFragment.SetDisplayChartButton(true);
                             mDataModel.ClearLvDatas();
                         }
                     }
                 }
             };

            // Same timing logic as the 0-100 handler, for the 0-400 page. It also reads
            // AccelTimeToSpeedValue and DstValueTo100 and sends ZeroTo100TimerComplete, but keeps
            // its best time in the 0-400 record.
            zero24HundredFragment.UpdateTimerValue += () =>
             {
        
                 if (!zero24HundredFragment.IsTimerRunning)
                 {
                     return;
                 }
                 ConcurrentDictionary<int, float> lvData = mDataModel.LvValues;
                 if (lvData != null)
                 {
                     bool hasVal = false;
                     if (lvData.ContainsKey((int)Lvtype.AccelTimeToSpeedValue))
                     {
                         hasVal = (int)lvData[(int)Lvtype.AccelTimeToSpeedValue] > 0;
                     }
                     float runningTimeSec = 0f;
                     // 取得此時的時間
                     if (lvData.ContainsKey((int)Lvtype.AccelTimeToSpeedValue) && hasVal)
                     {
                         runningTimeSec = lvData[(int)Lvtype.AccelTimeToSpeedValue];
                         runningTimeSec /= 1000f;
                         if (runningTimeSec > maxTimeSec)
                         {
                             zero24HundredFragment.SetTimeText(maxTimeSec.ToString("00.00") + "");
                         }
                         else
                         {
                             zero24HundredFragment.SetTimeText(runningTimeSec.ToString("00.00") + "");
                         }
                     }
                     // 匯整距離
                     if (lvData.ContainsKey((int)Lvtype.DstValueTo100))
                     {
                         // As in the 0-100 handler, a distance above zero or a time over
                         // maxTimeSec ends the run.
                         hasVal = (int)lvData[(int)Lvtype.DstValueTo100] > 0;
                        
                         if (runningTimeSec > maxTimeSec)
                         {
                             hasVal = true;
                         }
                         if (hasVal)
                         {
                             runningTimeSec = lvData[(int)Lvtype.AccelTimeToSpeedValue];
                             runningTimeSec /= 1000f;
                             if (runningTimeSec > maxTimeSec)
                             {
                                 runningTimeSec = maxTimeSec;
                             }
                             if (runningTimeSec > maxTimeSec)
                             {
                                 zero24HundredFragment.SetTimeText(maxTimeSec.ToString("00.00") + "");
                             }
                             else
                             {
                                 zero24HundredFragment.SetTimeText(runningTimeSec.ToString("00.00") + "");
                             }
                             zero24HundredFragment.IsTimerRunning = false;
                             zero24HundredFragment.OffStartButton();
                             // 在此做最佳時間紀錄
                             float bestVal = spf.Get0_400BestRecord();
                             // Same best-record rule as 0-100: 0 means no record, and otherwise
                             // only a smaller time is stored.
                             if (bestVal == 0)
                             {
                                 spf.Set0_400BestRecord(runningTimeSec);
                             }
                             else
                             {
                                 if (runningTimeSec < bestVal)
                                 {
                                     spf.Set0_400BestRecord(runningTimeSec);
                                 }
                             }

                             circleProgressBarDialog.SetValue(0);
                             circleProgressBarDialog.Show();

                             StateMachine.Instance.SendMessage(StateMachineStatus.ZeroTo100TimerComplete);
                             zero24HundredFragment.SetDisplayChartButton(true);
                             mDataModel.ClearLvDatas();
                           
                         }
                     }
                 }
             };

            // While the log's brand is blank or "EMPTY", it copies VIN, brand and area from the
            // home page's views, so the log shows what the home page has already filled. Best
            // times are printed with two decimals, so an unset record shows as "0.00"; average
            // fuel is printed with one decimal.
            logFragment.UpdateTimerValue += () =>
            {
                if (logFragment.IsInited)
                {
                    if (logFragment.tvBrand.Text.Equals("") || 
                        logFragment.tvBrand.Text.Equals("EMPTY"))
                    {
                        logFragment.tvVIN.Text = homeFragment.tvVIN.Text;
                        logFragment.tvBrand.Text = homeFragment.tvBrand.Text;
                        logFragment.tvArea.Text = homeFragment.tvArea.Text;
                    }
                }
                if (logFragment.tv0_100 != null && spf != null)
                {
                    logFragment.tv0_100.Text = $"{spf.Get0_100BestRecord():0.00}";
                }

                if (logFragment.tv0_400 != null && spf != null)
                {
                    logFragment.tv0_400.Text = $"{spf.Get0_400BestRecord():0.00}";
                }

                if (logFragment.tvAvgFuel != null)
                {
                    logFragment.tvAvgFuel.Text = $"{mDataModel.FuelConsumption:0.0}";
                }
            
            };

            // Passes every LvValues entry to UpdateReadinessStatus, one call per key, reaching the
            // fragment through StateMachine.UIModel rather than this instance. Enumerating a
            // ConcurrentDictionary does not throw when other threads change it. However, a key
            // removed between enumeration and lookup throws KeyNotFoundException, which the empty
            // catch swallows, skipping the remaining keys.
            dtcFragment.UpdateTimerValue += () =>
             {
                 ConcurrentDictionary<int, float> lvData = mDataModel.LvValues;
                 if ((lvData != null) && (lvData.Count > 0))
                 {
                     var ui = StateMachine.UIModel;
                     if (ui.dtcFragment != null)
                     {
                         try
                         {
                             foreach (var index in lvData.Keys)
                             {
                                 ui.dtcFragment.UpdateReadinessStatus(index, lvData[index]);
                             }
                         }
                         catch (Exception)
                         {

                         }
                     }
                 }
             };

            // Acts only when the reported mode differs from valveMode. The float reading is cast
            // to int and then to ValveMode, so 2.0 selects the member with value 2. valveMode is
            // updated before the switch, so an unknown value matches no case, enables no radio
            // button, and is not acted on again until the reading changes.
            valveFragment.UpdateTimerValue += () =>
            {
                ConcurrentDictionary<int, float> lvData = mDataModel.LvValues;
                if (lvData != null && (StateMachine.UIModel.valveFragment != null))
                {
                    if (lvData.ContainsKey((int)Lvtype.ValveMode))
                    {
                        if (lvData[(int)Lvtype.ValveMode] != (int)valveMode)
                        {
                            valveMode = (ValveMode)(int)lvData[(int)Lvtype.ValveMode];
                            switch (valveMode)
                            {
                                default:
                                    break;
                                case ValveMode.OFF_MODE:// close
                                    valveFragment.SetRadioButtonOffEnable(true);
                                    break;
                                case ValveMode.ON_MODE://open
                                    valveFragment.SetRadioButtonOnEnable(true);
                                    break;
                                case ValveMode.AUTO1_MODE:
                                    valveFragment.SetRadioButtonAuto1Enable(true);
                                    break;
                                case ValveMode.AUTO2_MODE:
                                    valveFragment.SetRadioButtonAuto2Enable(true);
                                    break;
                                case ValveMode.AUTO3_MODE:
                                    valveFragment.SetRadioButtonAuto3Enable(true);
                                    break;

                            }
                        }
                    }
                }
            };

            // For each string in LvValuesString, the value field is copied into the info of every
            // shown item whose LVDataID matches the first field. Items with no matching string
            // keep their previous info. display.Refresh is called once per string, after that
            // string's matches are applied.
            lVIconFragment.UpdateTimerValue += () =>
             {
                 List<LVDataIconItem> showItems = LVIconFragment.mListShows;
                 List<string> fromModeValues = mDataModel.LvValuesString;
                 if (showItems.Count>0 && fromModeValues.Count > 0)
                 {
                     try
                     {
                         for (int i = 0; i < fromModeValues.Count; i++)
                         {
                             string[] split = fromModeValues.ElementAt(i).Split('\t');
                             if (split != null)
                             {
                                 foreach (var item in showItems)
                                 {
                                     if (split[0].Equals(item.LVDataID + ""))
                                     {
                                         item.info = split[2];
                                     }
                                 }
                             }
                             LVIconFragment.display.Refresh();
                         }
                     }
                     catch (Exception)
                     {

                     }
                 }
             };

        }

        /// <summary>
        /// Synchronized takes a lock on this instance for the whole call, so overlapping
        /// DoSomething calls run one after another; other members of this class do not take that
        /// lock. Only the current page's delegate runs, and pages without a case here, such as
        /// Setting, get no refresh. All delegates are attached in the constructor, and only the DTC
        /// call uses ?. to skip a null delegate.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void DoSomething()
        {
            switch (CurrentPage)
            {
                case Page.Log:
                    logFragment.UpdateTimerValue.Invoke();
                    break;
                case Page.Home:
                    homeFragment.UpdateTimerValue.Invoke();
                    break;
                case Page.LiveData:
                    liveDataFragment.UpdateTimerValue.Invoke();
                    break;
                case Page.Shift:
                    shiftFragment.UpdateTimerValue.Invoke();
                    break;
                case Page.Speed0_100:
                    zero2HundredFragment.UpdateTimerValue.Invoke();
                    break;
                case Page.Speed0_400:
                    zero24HundredFragment.UpdateTimerValue.Invoke();
                    break;
                case Page.DTC:
                    dtcFragment.UpdateTimerValue?.Invoke();
                    break;
                case Page.Maintenance:
                    maintenanceFragment.UpdateTimerValue.Invoke();
                    break;
                case Page.Valve:
                    valveFragment.UpdateTimerValue.Invoke();
                    break;
                case Page.LVIcon:
                    lVIconFragment.UpdateTimerValue.Invoke();
                    break;
                default:
                    break;
            }
        }

        // 關閉 app
        private void CloseApp()
        {
            // KillProcess on the app's own pid ends the process at once, without running the
            // activity lifecycle callbacks.
            Process.KillProcess(Process.MyPid());
        }

        // 是不是已經到尾端，若是=true
        public bool SlideScrollView2End()
        {
            // ArrowScroll moves one step to the right and returns true when it could. The flag is
            // set to true only on success and is returned either way, so a failed step leaves it
            // as it was; for example, it stays false before any right step has succeeded.
            if (hScrollView != null)
            {
                // slide = 是否可以滑動
                if (hScrollView.ArrowScroll(FocusSearchDirection.Right))
                {
                    // 可以右滑 代表還沒到尾端
                    IsSlideToEnd = true;
                }
            }
            return IsSlideToEnd;
        }

        // 此時若為 = true 代表 已經是最前端了 
        public bool SlideScrollView2Start()
        {
            // Mirror of the method above: a successful left step clears the flag, and the method
            // returns its negation. After a right step and then a left step, it returns true.
            if (hScrollView != null)
            {
                if (hScrollView.ArrowScroll(FocusSearchDirection.Left))
                {
                    // 可以左滑 代表還不是在最前端
                    IsSlideToEnd = false;
                }
            }
            // 現在在頭端
            return !IsSlideToEnd;
        }

        /// <summary>
        /// Reads the flag without scrolling; the flag changes only through the two slide methods.
        /// </summary>
        public bool IsScrollInEndPos
        {
            get
            {
                return IsSlideToEnd;
            }
        }

        public bool IsScrollInStartPos
        {
            get
            {
                return !IsSlideToEnd;
            }
        }

        public void ShowBleDeviceListDialog()
        {
            if (bleDeviceListDialog == null || mActivity == null)
            {
                return;
            }
            if (!bleDeviceListDialog.IsShowing)
            {
                mActivity.RunOnUiThread(() =>
                {
                    bleDeviceListDialog.Show();
                }
                );
            }
        }

        /// <summary>
        /// Unlike the Show methods, Add is called directly on the caller's thread rather than
        /// posted to the UI thread.
        /// </summary>
        public void AddDeviceInfoToBleDeviceListDialog(string deviceName, string macAddress)
        {
            if (bleDeviceListDialog == null || mActivity == null)
            {
                return;
            }
            bleDeviceListDialog.Add(deviceName, macAddress);
        }

        /// <summary>
        /// Calls the dialog directly on the caller's thread with no null check;
        /// circleProgressBarDialog is created in InitComponent during construction.
        /// </summary>
        public void ShowCircleProgressDialog()
        {
            circleProgressBarDialog.Show();
        }

        /// <summary>
        /// SetMax and SetPercent below pass the value straight to the dialog on the caller's
        /// thread.
        /// </summary>
        public void SetMaxCircleProgressDialog(int value)
        {
            circleProgressBarDialog.SetMax(value);
        }

        public void SetValueCircleProgressDialog(int value)
        {
            circleProgressBarDialog.SetPercent(value);
        }

        /// <summary>
        /// Loaded by the constructor from the font file in the app's assets.
        /// </summary>
        public Typeface fontch;

        //燃油缺偿修正
        public float FuelConsumptionCompensationPercent;
    }
}
