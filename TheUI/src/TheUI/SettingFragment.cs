/*
 * Runs the device settings page. It shows the device name and firmware and software revisions from
 * StateMachine.DataModel, two brightness seek bars, a valve switch and three auto-mode groups of
 * RPM, TPS and delay-time fields. Typed edits are checked on every keystroke. Changes are
 * committed by posting write messages to StateMachine.Instance: seek bars on touch release, the
 * switch on each change, and each mode group when its lock is turned on. Other code pushes device
 * values in through the Set methods and reads edits back through the Get methods and properties,
 * with delays converted between milliseconds and seconds.
 */
using System;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Text.RegularExpressions;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Util;
using Android.Graphics;
using SyviTec.Utils.AndroidOS;

namespace TheUI
{
	public class SettingFragment : Fragment
	{
		public override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			spf = new SharedPreferencesExtractor (base.Activity);
			floatRegex = new Regex (floatRegexRule);
		}

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View view = inflater.Inflate (Resource.Layout.SettingPage, container, false);
			InitComponent (view);
			return view;
		}

		public override void OnResume ()
		{
			base.OnResume ();
			// Marks the page as ready once it has been shown. The flag is only ever set to true,
			// and IsInited exposes it.
			isInited = true;
		}

		/// <summary>
		/// Looks up every control, fills the info labels and then wires the listeners. This order
		/// is required because SettingComponentListener dereferences the controls without null
		/// checks.
		/// </summary>
		private void InitComponent (View v)
		{
			if (v == null) {
				return;
			}

			tvDeviceName = v.FindViewById<TextView> (Resource.Id.txtDeviceName_Value);
			tvSoftware = v.FindViewById<TextView> (Resource.Id.txtSoftware);
			tvFirmware = v.FindViewById<TextView> (Resource.Id.txtFirmware);
			llDeviceName = v.FindViewById<LinearLayout> (Resource.Id.lldevice_name);

			string text = null;
			text = StateMachine.DataModel.DeviceInfo_Name;
			// A null value from the data model leaves the layout's own text in place. The values
			// are read only when the view is created, so later data-model changes appear only
			// after the view is rebuilt.
			if (tvDeviceName != null && text != null) {
				tvDeviceName.Text = text;
			}
				
			text = StateMachine.DataModel.DeviceInfo_FirmwareRevistion;
			if (tvFirmware != null && text != null) {
				tvFirmware.Text = text;
			}

			text = StateMachine.DataModel.DeviceInfo_SoftwareRevision;
			if (tvSoftware != null && text != null) {
				tvSoftware.Text = text;
			}
										
			SunModeSeekBar = v.FindViewById<SeekBar> (Resource.Id.sunmodeBar);
			NightModeSeekBar = v.FindViewById<SeekBar> (Resource.Id.nightmodeBar);
			ValveSwitch = v.FindViewById<Android.Widget.Switch> (Resource.Id.valveswitch);

			// 設定Seekbar Max值
			SunModeSeekBar.Max = 100;
			// Both bars span 0 to 100, so the progress copied into sunBrightness and
			// nightBrightness stays in that range.
			NightModeSeekBar.Max = 100;

			//自動模式
			tbMode1Lock = v.FindViewById<ToggleButton> (Resource.Id.mode1_lock);
			edtMode1RPM = v.FindViewById<EditText> (Resource.Id.edt_mode1rpm);
			edtMode1TPS = v.FindViewById<EditText> (Resource.Id.edt_mode1tps);
			edtMode1DelayTime = v.FindViewById<EditText> (Resource.Id.edt_mode1timedelay);

			tbMode2Lock = v.FindViewById<ToggleButton> (Resource.Id.mode2_lock);
			edtMode2RPM = v.FindViewById<EditText> (Resource.Id.edt_mode2rpm);
			edtMode2TPS = v.FindViewById<EditText> (Resource.Id.edt_mode2tps);
			edtMode2DelayTime = v.FindViewById<EditText> (Resource.Id.edt_mode2timedelay);

			tbMode3Lock = v.FindViewById<ToggleButton> (Resource.Id.mode3_lock);
			edtMode3RPM = v.FindViewById<EditText> (Resource.Id.edt_mode3rpm);
			edtMode3TPS = v.FindViewById<EditText> (Resource.Id.edt_mode3tps);
			edtMode3DelayTime = v.FindViewById<EditText> (Resource.Id.edt_mode3timedelay);

			// 介面上的控制項監聽
			SettingComponentListener ();
		}

		private void SettingComponentListener ()
		{
			// Each listener keeps this fragment so its callbacks can store progress straight into
			// the fragment's brightness fields.
			SunModeSeekBar.SetOnSeekBarChangeListener (new SunVolumeListener (this));
			NightModeSeekBar.SetOnSeekBarChangeListener (new NightVolumeListener (this)); 

			// Switch監聽
			ValveSwitch.CheckedChange += ValveSwitch_CheckedChange;

			// Device label 長按事件
			llDeviceName.LongClick += llDeviceName_LongClick;

			// All three TPS fields share one validator. Each passes its own last-accepted text by
			// ref, so the fields never overwrite each other's restore point.
			edtMode1TPS.TextChanged += edtMode1TPS_TextChanged;
			edtMode2TPS.TextChanged += edtMode2TPS_TextChanged;
			edtMode3TPS.TextChanged += edtMode3TPS_TextChanged;

			edtMode1RPM.TextChanged += edtMode1RPM_TextChanged;
			edtMode2RPM.TextChanged += edtMode2RPM_TextChanged;
			edtMode3RPM.TextChanged += edtMode3RPM_TextChanged;

			// Lock 1
			tbMode1Lock.Click += delegate {
				// Turning a lock on freezes its three fields and sends the delay, RPM and TPS
				// write messages, in that order. Turning it off only re-enables editing and sends
				// nothing.
				if (tbMode1Lock.Checked) {
					edtMode1TPS.Enabled = false;
					edtMode1RPM.Enabled = false;
					edtMode1DelayTime.Enabled = false;

					StateMachine.Instance.SendMessage (StateMachineStatus.Communication_WriteMemory_For_ValveAutoMode1DelayTimeSetting);
					StateMachine.Instance.SendMessage (StateMachineStatus.Communication_WriteMemory_For_ValveAutoMode1RpmSetting);
					StateMachine.Instance.SendMessage (StateMachineStatus.Communication_WriteMemory_For_ValveAutoMode1TpsSetting);
				} else {
					edtMode1TPS.Enabled = true;
					edtMode1RPM.Enabled = true;
					edtMode1DelayTime.Enabled = true;
				}

			};
			// Each group starts locked. Setting Checked in code does not raise Click, so no write
			// is sent when the page is built.
			tbMode1Lock.Checked = true;
			edtMode1TPS.Enabled = false;
			edtMode1RPM.Enabled = false;
			edtMode1DelayTime.Enabled = false;

			// Lock 2
			tbMode2Lock.Click += delegate {
				if (tbMode2Lock.Checked) {
					edtMode2TPS.Enabled = false;
					edtMode2RPM.Enabled = false;
					edtMode2DelayTime.Enabled = false;

					StateMachine.Instance.SendMessage (StateMachineStatus.Communication_WriteMemory_For_ValveAutoMode2DelayTimeSetting);
					StateMachine.Instance.SendMessage (StateMachineStatus.Communication_WriteMemory_For_ValveAutoMode2RpmSetting);
					StateMachine.Instance.SendMessage (StateMachineStatus.Communication_WriteMemory_For_ValveAutoMode2TpsSetting);
				} else {
					edtMode2TPS.Enabled = true;
					edtMode2RPM.Enabled = true;
					edtMode2DelayTime.Enabled = true;
				}

			};
			tbMode2Lock.Checked = true;
			edtMode2TPS.Enabled = false;
			edtMode2RPM.Enabled = false;
			edtMode2DelayTime.Enabled = false;

			// Lock 3
			tbMode3Lock.Click += delegate {
				if (tbMode3Lock.Checked) {
					edtMode3TPS.Enabled = false;
					edtMode3RPM.Enabled = false;
					edtMode3DelayTime.Enabled = false;

					StateMachine.Instance.SendMessage (StateMachineStatus.Communication_WriteMemory_For_ValveAutoMode3DelayTimeSetting);
					StateMachine.Instance.SendMessage (StateMachineStatus.Communication_WriteMemory_For_ValveAutoMode3RpmSetting);
					StateMachine.Instance.SendMessage (StateMachineStatus.Communication_WriteMemory_For_ValveAutoMode3TpsSetting);
				} else {
					edtMode3TPS.Enabled = true;
					edtMode3RPM.Enabled = true;
					edtMode3DelayTime.Enabled = true;
				}

			};

			tbMode3Lock.Checked = true;
			edtMode3TPS.Enabled = false;
			edtMode3RPM.Enabled = false;
			edtMode3DelayTime.Enabled = false;
		}

		/// <summary>
		/// Last text that passed validation for each TPS field; a failing edit is rolled back to
		/// it.
		/// </summary>
		private string oldMode1TPSText="";
		private string oldMode2TPSText="";
		private string oldMode3TPSText="";

		/// <summary>
		/// limit the input RPM value.
		/// </summary>
		private int RPMLimit = 4000;
		/// <summary>
		/// Last accepted text for each RPM field. It stays unchanged while a field is empty.
		/// </summary>
		private string oldMode1RPMText="";
		private string oldMode2RPMText="";
		private string oldMode3RPMText="";
			
		/// <summary>
		/// Accepts a TPS edit only if it parses as a decimal no greater than 100 with at most one
		/// digit after the dot. Otherwise it restores the last accepted text and moves the cursor
		/// to its end. Writing editText.Text raises TextChanged again with the old text, which
		/// passes and is stored back unchanged.
		/// </summary>
		private void edtModeXTPS_TextChanged (object sender, Android.Text.TextChangedEventArgs e, ref string oldModeXTPSText)
		{
			string inputText = e.Text.ToString ();

			EditText editText = (EditText)sender;
			string inputText_withoutdot = inputText.Replace (".", "");

			bool contrains = true;
			decimal decInput = 0;
			decimal decInput_withoutdot = 0;
			try {
				decInput = Convert.ToDecimal (inputText);
				decInput_withoutdot = Convert.ToDecimal (inputText_withoutdot);
				// Dropping the dot multiplies the number by 10 for each decimal digit. "12.3"
				// gives 123 / 12.3 = 10 and passes, while "12.34" gives 1234 / 12.34 = 100 and
				// fails. The ratio is taken only when the two differ, so all-zero input such as
				// "0.0" never divides by zero.
				if (decInput_withoutdot != decInput) {
					if (decInput_withoutdot / decInput > 10) {
						contrains = false;
					}
				}

				// 100 and "100.0" pass; 100.1 fails.
				if (decInput > 100) {
					contrains = false;
				}

			} catch (Exception ex) {
				// Text that does not parse is rejected, except an empty string or a lone dot.
				// These count as unfinished input and become the new restore point.
				if (inputText != "") {
					if (inputText != ".") {
						contrains = false;
					}
				}
			}

			if (!contrains) {
				editText.Text = oldModeXTPSText;
				editText.SetSelection (oldModeXTPSText.Length);
			} else {
				oldModeXTPSText = inputText;
			}
		}

		private void edtMode1TPS_TextChanged (object sender, Android.Text.TextChangedEventArgs e)
		{
			edtModeXTPS_TextChanged (sender, e, ref oldMode1TPSText);
		}

		private void edtMode2TPS_TextChanged (object sender, Android.Text.TextChangedEventArgs e)
		{
			edtModeXTPS_TextChanged (sender, e, ref oldMode2TPSText);
		}

		private void edtMode3TPS_TextChanged (object sender, Android.Text.TextChangedEventArgs e)
		{
			edtModeXTPS_TextChanged (sender, e, ref oldMode3TPSText);
		}

		/// <summary>
		/// An empty field is left alone and oldMode1RPMText is not updated. Clearing "3000" and
		/// then typing "x" therefore restores "3000". Any other text must parse as an int no
		/// greater than RPMLimit, or it is replaced by the last accepted text.
		/// </summary>
		private void edtMode1RPM_TextChanged (object sender, Android.Text.TextChangedEventArgs e)
		{
			string inputText = e.Text.ToString ();
			if (inputText.Length == 0) {
				return;
			}
			int inputRPM;
			if (!int.TryParse (inputText, out inputRPM) || inputRPM > RPMLimit) {
				edtMode1RPM.Text = oldMode1RPMText;
				edtMode1RPM.SetSelection (oldMode1RPMText.Length);
			} else {
				oldMode1RPMText = inputText;
			}
		}

		/// <summary>
		/// Same rule as mode 1, applied to the mode 2 field and its own restore text.
		/// </summary>
		private void edtMode2RPM_TextChanged (object sender, Android.Text.TextChangedEventArgs e)
		{
			string inputText = e.Text.ToString ();
			if (inputText.Length == 0) {
				return;
			}
			int inputRPM;
			if (!int.TryParse (inputText, out inputRPM) || inputRPM > RPMLimit) {
				edtMode2RPM.Text = oldMode2RPMText;
				edtMode2RPM.SetSelection (oldMode2RPMText.Length);
			} else {
				oldMode2RPMText = inputText;
			}
		}

		/// <summary>
		/// Same rule as mode 1, applied to the mode 3 field and its own restore text.
		/// </summary>
		private void edtMode3RPM_TextChanged (object sender, Android.Text.TextChangedEventArgs e)
		{
			string inputText = e.Text.ToString ();
			if (inputText.Length == 0) {
				return;
			}
			int inputRPM;
			if (!int.TryParse (inputText, out inputRPM) || inputRPM > RPMLimit) {
				edtMode3RPM.Text = oldMode3RPMText;
				edtMode3RPM.SetSelection (oldMode3RPMText.Length);
			} else {
				oldMode3RPMText = inputText;
			}
		}

		private void LimitedEditTextForFloat (EditText editText,string currentInputText)
		{
			string inputText = currentInputText;
			if (inputText.Contains (".")) {
				int dotIndex = inputText.IndexOf (".");
				if ((dotIndex + 1) == 6) {
					inputText = inputText.Substring (0, dotIndex);
					editText.Text = inputText;
					editText.SetSelection (inputText.Length);
				} else {
					if ((dotIndex + 2) < inputText.Length) {
						inputText = inputText.Substring (0, (dotIndex + 2));
						editText.Text = inputText;
						editText.SetSelection (inputText.Length);
					}
				}
			}
		}

		private int GetComparisonNumber (int v1, int v2)
		{
			if (v1 > v2) {
				return v1 - v2;
			}  

			return 0;
		}

		private void llDeviceName_LongClick (object sender, View.LongClickEventArgs e)
		{
			// A long press on the device-name row asks StateMachine.UIModel to show its
			// device-name dialog.
			StateMachine.UIModel.ShowForgotDeviceNameDialog ();
		}

		/// <summary>
		/// Valve switch checked change.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">Event arguments.</param>
		private void ValveSwitch_CheckedChange (object sender, CompoundButton.CheckedChangeEventArgs e)
		{
			string valveSwitchString = "";

			// Checked maps to 1 and unchecked to 0. The value is stored before the write message
			// is sent, and ValveNormalOpenCloseMode exposes it. The handler also runs when
			// SetValveSwitchChecked changes the state in code, so that sends a write as well.
			if (e.IsChecked) {
				valveNormalOpenCloseValue = 1;
				valveSwitchString = "N.C. Mode";
			} else {
				valveNormalOpenCloseValue = 0;
				valveSwitchString = "N.O. Mode";
			}
			StateMachine.Instance.SendMessage (StateMachineStatus.Communication_WriteMemory_For_ValveMode_Adjust);
			System.Console.WriteLine ("ValveSwitch_CheckedChange, Current : {0}", valveSwitchString);
		}

		public void SetSunModeSeekbarValue (int value)
		{
			if (SunModeSeekBar != null) {
				// Setting progress in code still runs SunVolumeListener.OnProgressChanged, which
				// updates sunBrightness. No write is sent, because writes happen only when a touch
				// ends.
				SunModeSeekBar.Progress = value;
			}
		}

		public void SetNightModeSeekbarValue (int value)
		{
			if (NightModeSeekBar != null) {
				NightModeSeekBar.Progress = value;
			}
		}
			
		public void SetValveSwitchChecked (bool value)
		{
			if (ValveSwitch != null) {
				ValveSwitch.Checked = value;
			}
		}
			
		public void SetAutoMode1RpmText (int rpm)
		{
			if (edtMode1RPM == null) {
				return;
			}
			// Writing the text runs the RPM validator, so a value above RPMLimit is rolled back to
			// the field's last accepted text.
			edtMode1RPM.Text = rpm.ToString ();
		}

		public void SetAutoMode2RpmText (int rpm)
		{
			if (edtMode2RPM == null) {
				return;
			}
			edtMode2RPM.Text = rpm.ToString ();
		}

		public void SetAutoMode3RpmText (int rpm)
		{
			if (edtMode3RPM == null) {
				return;
			}
			edtMode3RPM.Text = rpm.ToString ();
		}

		public void SetAutoMode1TpsText (float tps)
		{
			if (edtMode1TPS == null) {
				return;
			}
			// Formats with one decimal place: 12.34 becomes "12.3" and 5 becomes "5.0". Both forms
			// pass the TPS validator's one-decimal rule.
			edtMode1TPS.Text = tps.ToString ("#0.0");
		}

		public void SetAutoMode2TpsText (float tps)
		{
			if (edtMode2TPS == null) {
				return;
			}
			edtMode2TPS.Text = tps.ToString ("#0.0");
		}

		public void SetAutoMode3TpsText (float tps)
		{
			if (edtMode3TPS == null) {
				return;
			}
			edtMode3TPS.Text = tps.ToString ("#0.0");
		}

		// 80511 unit change from ms to sec for UI
		public void SetAutoMode1DelayTimeText (int delaytime)
		{
			if (edtMode1DelayTime == null) {
				return;
			}
			// Integer division drops the remainder. 2500 ms shows as 2, and
			// GetAutoMode1DelaytimeText would then return 2000.
			delaytime = delaytime / 1000;
			edtMode1DelayTime.Text = delaytime.ToString ();
		}

		// 80511 unit change from ms to sec for UI
		public void SetAutoMode2DelayTimeText (int delaytime)
		{
			if (edtMode2DelayTime == null) {
				return;
			}
			delaytime = delaytime / 1000;
			edtMode2DelayTime.Text = delaytime.ToString ();
		}

		// 80511 unit change from ms to sec for UI
		public void SetAutoMode3DelayTimeText (int delaytime)
		{
			if (edtMode3DelayTime == null) {
				return;
			}
			delaytime = delaytime / 1000;
			edtMode3DelayTime.Text = delaytime.ToString ();
		}

		public int GetAutoMode1RpmText ()
		{
			if (edtMode1RPM == null) {
				return 0;
			}
			int text = 0;
			// Text that fails to parse yields 0, because TryParse sets its output to 0 on failure.
			int.TryParse (edtMode1RPM.Text, out text);
			return text;
		}

		public int GetAutoMode2RpmText ()
		{
			if (edtMode2RPM == null) {
				return 0;
			}
			int text = 0;
			int.TryParse (edtMode2RPM.Text, out text);
			return text;
		}

		public int GetAutoMode3RpmText ()
		{
			if (edtMode3RPM == null) {
				return 0;
			}
			int text = 0;
			int.TryParse (edtMode3RPM.Text, out text);
			return text;
		}

		public float GetAutoMode1TpsText ()
		{
			if (edtMode1TPS == null) {
				return 0f;
			}
			float text = 0f;
			// Empty text or a lone dot, both accepted by the TPS validator, read back as 0.
			float.TryParse (edtMode1TPS.Text, out text);
			return text;
		}

		public float GetAutoMode2TpsText ()
		{
			if (edtMode2TPS == null) {
				return 0f;
			}
			float text = 0f;
			float.TryParse (edtMode2TPS.Text, out text);
			return text;
		}

		public float GetAutoMode3TpsText ()
		{
			if (edtMode3TPS == null) {
				return 0f;
			}
			float text = 0f;
			float.TryParse (edtMode3TPS.Text, out text);
			return text;
		}

		public int GetAutoMode1DelaytimeText ()
		{
			if (edtMode1DelayTime == null) {
				return 0;
			}
			int text = 0;
			int.TryParse (edtMode1DelayTime.Text, out text);
			// The field holds seconds, so typing 3 returns 3000 milliseconds.
			text = text * 1000;
			return text;
		}

		public int GetAutoMode2DelaytimeText ()
		{
			if (edtMode2DelayTime == null) {
				return 0;
			}
			int text = 0;
			int.TryParse (edtMode2DelayTime.Text, out text);
			text = text * 1000;
			return text;
		}

		public int GetAutoMode3DelaytimeText ()
		{
			if (edtMode3DelayTime == null) {
				return 0;
			}
			int text = 0;
			int.TryParse (edtMode3DelayTime.Text, out text);
			text = text * 1000;
			return text;
		}

		public int SunBrightness {
			get {
				return this.sunBrightness;
			}
		}

		public int NightBrightness {
			get {
				return this.nightBrightness;
			}
		}

		public int ValveNormalOpenCloseMode {
			get {
				return this.valveNormalOpenCloseValue;
			}
		}

		/// <summary>
		/// False until OnResume has run at least once.
		/// </summary>
		public bool IsInited {
			get {
				return isInited;
			}
		}

		/// <summary>
		/// Follows the sun seek bar. Every progress change, whether from the user or from code, is
		/// copied into the parent's sunBrightness. The write message is sent only when a drag ends,
		/// so the device receives the final value once per drag.
		/// </summary>
		public class SunVolumeListener : Java.Lang.Object, SeekBar.IOnSeekBarChangeListener
		{
			SettingFragment mParent;

			public SunVolumeListener (SettingFragment parent)
			{
				this.mParent = parent;
			}

			public void OnProgressChanged (SeekBar seekBar, int progress, bool fromUser)
			{
					
				mParent.sunBrightness = progress;
				Console.WriteLine ("Sun Progress : {0}", progress);
			}

			public void OnStartTrackingTouch (SeekBar seekBar)
			{
				Console.WriteLine ("Sun OnStartTrackingTouch");
			}

			public void OnStopTrackingTouch (SeekBar seekBar)
			{
				StateMachine.Instance.SendMessage (StateMachineStatus.Communication_WriteMemory_For_SunModeSetting);
				Console.WriteLine ("Sun OnStopTrackingTouch");
			}
		}

		/// <summary>
		/// Night counterpart of SunVolumeListener. It updates nightBrightness and sends the
		/// night-mode write when a drag ends.
		/// </summary>
		public class NightVolumeListener : Java.Lang.Object, SeekBar.IOnSeekBarChangeListener
		{
			SettingFragment mParent;

			public NightVolumeListener (SettingFragment parent)
			{
				this.mParent = parent;
			}

			public void OnProgressChanged (SeekBar seekBar, int progress, bool fromUser)
			{
				mParent.nightBrightness = progress;
				Console.WriteLine ("Night Progress : {0}", progress);

			}

			public void OnStartTrackingTouch (SeekBar seekBar)
			{
				Console.WriteLine ("Night OnStartTrackingTouch");

			}

			public void OnStopTrackingTouch (SeekBar seekBar)
			{
				StateMachine.Instance.SendMessage (StateMachineStatus.Communication_WriteMemory_For_NightModeSetting);
				Console.WriteLine ("Night OnStopTrackingTouch");
			}
		}
		// Delegate for handling UI update
		public delegate void UIUpdateHandler ();
		public UIUpdateHandler UpdateTimerValue;

		private Regex floatRegex;
		private const string floatRegexRule = @"^(\d{0,2}(\.\d{1,2})?|100(\.0?)?)$"; 

		private SharedPreferencesExtractor spf;
		private TextView tvDeviceName;

		private TextView tvSoftware;
		private TextView tvFirmware;

		private SeekBar  SunModeSeekBar;
		private SeekBar  NightModeSeekBar;
		private int      sunBrightness;
		private int      nightBrightness;
		private Switch   ValveSwitch;
		private int   valveNormalOpenCloseValue;
		private LinearLayout llDeviceName;


		private bool isInited;

		private ToggleButton tbMode1Lock;
		private EditText edtMode1RPM;
		private EditText edtMode1TPS;
		private EditText edtMode1DelayTime;

		private ToggleButton tbMode2Lock;
		private EditText edtMode2RPM;
		private EditText edtMode2TPS;
		private EditText edtMode2DelayTime;

		private ToggleButton tbMode3Lock;
		private EditText edtMode3RPM;
		private EditText edtMode3TPS;
		private EditText edtMode3DelayTime;
	}
}
