/*
 * Shows odometer, trip, maintenance and fuel-consumption readings, and lets the user change their
 * stored settings and the km/mile unit. OnCreate loads the stored values from
 * StateMachine.Instance.SharedPreferencesExtractor into public fields. OnCreateView then binds the
 * views and wires each tap to a handler that records its target in setting and opens the one
 * shared OdoSettingDialog with the current value. TextViewShow turns a kilometre reading into
 * display text, applying the compensation percentage for that view and converting to miles when
 * needed, and WarningTrigger colours the text red once the shown value is zero or below.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Preferences;
using Android.Widget;
using System;
using TheUI;
using Android.Views;
using Java.Lang;
using TheUI.SRC.UI;


namespace TheUI
{
    public class MaintenanceFragment : Fragment
    {
        public enum SettingEnum { SetOdo, SetTrip, SetMaintenance, SetMaintenanceReset, SetFuelConsumptoin};
        public delegate void UIUpdateHandler();

        public UIUpdateHandler UpdateTimerValue;
        /// <summary>
        /// Tells which value the shared odoDialog is editing. Each click handler assigns it right
        /// before calling Show, so it always matches the value just passed to the dialog.
        /// </summary>
        public SettingEnum setting = SettingEnum.SetOdo;
        public OdoSettingDialog odoDialog = null;
        /// <summary>
        /// Stored settings copied from preferences in OnCreate; odoRemind is the base that odometer
        /// compensation is measured from, and maintenanceResetRemind is the reading that the
        /// next-service countdown starts at.
        /// </summary>
        public float odoRemind = 0;
        public float tripRemind = 0;
        public float maintenancePeriodRemind = 0;
        public float maintenanceResetRemind = 0;
        public bool unitKmFlagRemind;
        /// <summary>
        /// Percentage applied to distances, where 100 leaves a reading unchanged and 90 shortens it
        /// by a tenth.
        /// </summary>
        public float ODOCompensationPercent = 0;
        public float FuelConsumptionCompensationPercent =0;

        public TextView tvOdometer, tvOdometerUnit;
        public TextView tvTrip, tvTripUnit;
        public TextView tvMaintenanceMileage;
        public TextView tvMaintenanceTrip, tvMaintenanceTripUnit;
        public TextView tvNextService, tvNextServiceUnit;
        public Button btnReturnToZero;
        public TextView tvODOOffsetInfo;
        public Button btnMinusODO;
        public SeekBar sbPercentODO;
        public Button btnPlusODO;
        public TextView tvFuleOffsetInfo;
        public Button btnMinusFuel;
        public SeekBar sbPercentFuel;
        public Button btnPlusFuel;
        public Switch swChangeUnit;
        public readonly int BaseScale = 80;
        public LinearLayout ll_odo, ll_trip, ll_maintenance;
        public RadioGroup rg_ChangeUnit;
        public RadioButton rb_km;
        public RadioButton rb_mile;
        public Button btnFuelConsumptoin;
        public TextView tvFuelConsumptoin;
        public TextView tvInstantaneousFC;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Loaded here because the fragment lifecycle runs OnCreate before OnCreateView, which
            // already needs maintenancePeriodRemind and unitKmFlagRemind.
            odoRemind = StateMachine.Instance.SharedPreferencesExtractor.GetRemindODOValue();
            tripRemind = StateMachine.Instance.SharedPreferencesExtractor.GetRemindTripValue();
            maintenancePeriodRemind = StateMachine.Instance.SharedPreferencesExtractor.GetMaintenancePeriodValue();
            maintenanceResetRemind = StateMachine.Instance.SharedPreferencesExtractor.GetMaintenanceResetValue();
            unitKmFlagRemind = StateMachine.Instance.SharedPreferencesExtractor.GetUnitKmFlag();

            ODOCompensationPercent = StateMachine.Instance.SharedPreferencesExtractor.GetODOCompensationPercent();
            FuelConsumptionCompensationPercent = StateMachine.Instance.SharedPreferencesExtractor.GetFuelConsumptionCompensationPercent(); 
         

        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.V3MaintenanceLayout, container, false);
            // The dialog is built with this fragment, so the fragment's public fields and methods
            // are within its reach.
            odoDialog = new OdoSettingDialog(this.Activity, this);
            tvOdometer = view.FindViewById<TextView>(Resource.Id.tv_odometer);
            tvOdometerUnit = view.FindViewById<TextView>(Resource.Id.tv_odometer_unit);
            tvOdometer.Typeface = StateMachine.UIModel.fontch;

            tvTrip = view.FindViewById<TextView>(Resource.Id.tv_trip);
            tvTripUnit = view.FindViewById<TextView>(Resource.Id.tv_trip_unit);
            tvTrip.Typeface = StateMachine.UIModel.fontch;

            tvMaintenanceMileage = view.FindViewById<TextView>(Resource.Id.tv_maintenance_mileage);
            tvMaintenanceTrip = view.FindViewById<TextView>(Resource.Id.tv_maintenance_mileage_val);
            tvMaintenanceTrip.Typeface = StateMachine.UIModel.fontch;
            tvMaintenanceTripUnit = view.FindViewById<TextView>(Resource.Id.tv_maintenance_mileage_unit);
            tvNextService = view.FindViewById<TextView>(Resource.Id.tv_next_service);
            tvNextService.Typeface = StateMachine.UIModel.fontch;
            tvNextServiceUnit = view.FindViewById<TextView>(Resource.Id.tv_next_service_unit);
            btnReturnToZero = view.FindViewById<Button>(Resource.Id.btn_return_to_zero);

            tvMaintenanceMileage.Click += TvMaintenanceMileage_Click;
            btnReturnToZero.Click += BtnReturnToZero_Click;
            // Must come after tvMaintenanceTrip is found; with a null view TextViewShow returns
            // without doing anything.
            TextViewShow(tvMaintenanceTrip, maintenancePeriodRemind);

            tvOdometer.Click += TvOdometer_Click;
            tvTrip.Click += TvTrip_Click;
            ll_odo = view.FindViewById<LinearLayout>(Resource.Id.v3_ll_odo);
            ll_trip = view.FindViewById<LinearLayout>(Resource.Id.v3_ll_trip);
            ll_maintenance = view.FindViewById<LinearLayout>(Resource.Id.v3_ll_maintenance);
            // The row layouts share the handlers of their value texts, so a tap on the row or on
            // the number opens the same dialog.
            ll_odo.Click += TvOdometer_Click;
            ll_trip.Click += TvTrip_Click;
            ll_maintenance.Click += TvMaintenanceMileage_Click;

            tvFuelConsumptoin = view.FindViewById<TextView>(Resource.Id.tvFuelConsumption);
            tvFuelConsumptoin.Typeface = StateMachine.UIModel.fontch;
            tvInstantaneousFC = view.FindViewById<TextView>(Resource.Id.tvInstantaneousFC);
            tvInstantaneousFC.Typeface = StateMachine.UIModel.fontch;
            
            rg_ChangeUnit = view.FindViewById<RadioGroup>(Resource.Id.rg_ChangeUnit);
            rb_km = view.FindViewById<RadioButton>(Resource.Id.rb_km);
            rb_mile = view.FindViewById<RadioButton>(Resource.Id.rb_mile);
            rb_km.Click += Rg_ChangeUnit_Click;
            rb_mile.Click += Rg_ChangeUnit_Click;
            // Setting Checked in code only restores the saved choice on the buttons; SetUnit runs
            // only from the Click handler.
            if (unitKmFlagRemind) rb_km.Checked = true;
            else rb_mile.Checked = true;

            btnFuelConsumptoin = view.FindViewById<Button>(Resource.Id.btn_fuel_consumption_adjust);
            btnFuelConsumptoin.Click += BtnFuelConsumptoin_Click;
           
            return view;
        }

        private void BtnFuelConsumptoin_Click(object sender, EventArgs e)
        {

            setting = SettingEnum.SetFuelConsumptoin;
            odoDialog.Show(FuelConsumptionCompensationPercent);
        }

        /// <summary>
        /// Writes the unit label on all four unit views, saves the flag to preferences and redraws
        /// the maintenance period in the new unit.
        /// </summary>
        private void SetUnit()
        {
            string unit = (unitKmFlagRemind) ? "km" : "mile";
            tvOdometerUnit.Text = unit;
            tvTripUnit.Text = unit;
            tvMaintenanceTripUnit.Text = unit;
            tvNextServiceUnit.Text = unit;
            StateMachine.Instance.SharedPreferencesExtractor.SetUnitKmFlag(unitKmFlagRemind);
            TextViewShow(tvMaintenanceTrip, maintenancePeriodRemind);
        }

        private void Rg_ChangeUnit_Click(object sender, EventArgs e)
        {
            // Reads the group's current selection rather than the sender, so either button gives
            // the same result.
            if (rg_ChangeUnit.CheckedRadioButtonId == rb_km.Id)
                unitKmFlagRemind = true;
            else
                unitKmFlagRemind = false;
            SetUnit();
        }

        /// <summary>
        /// Opens the dialog in reset mode, starting from the maintenance period value.
        /// </summary>
        private void BtnReturnToZero_Click(object sender, EventArgs e)
        {
            setting = SettingEnum.SetMaintenanceReset;
            odoDialog.Show(maintenancePeriodRemind);
                   

        }

        private void TvMaintenanceMileage_Click(object sender, EventArgs e)
        {
            setting = SettingEnum.SetMaintenance;
            odoDialog.Show(maintenancePeriodRemind);
      

        }

        private void TvOdometer_Click(object sender, EventArgs e)
        {

            setting = SettingEnum.SetOdo;
            odoDialog.Show(odoRemind);

        }

        private void TvTrip_Click(object sender, EventArgs e)
        {
            setting = SettingEnum.SetTrip;
            odoDialog.Show(tripRemind);
        
        }

        /// <summary>
        /// Scales only the distance covered since Base: Base + (Curr - Base) * percent / 100. With
        /// Base 1000, Curr 1200 and percent 90 the result is 1000 + 180 = 1180.
        /// </summary>
        public float CalMileage(float Base, float Curr, int percent)
        {
            double val = 0;
            val = Base;
            val = Curr - val;
            // val is a double, so the division by 100 keeps its fraction instead of truncating as
            // integer division would.
            val = val * percent / 100;
            val = val + Base;
            return (float)val;
        }
        /// <summary>
        /// Treats dist as being in the current unit: it converts from miles when the unit is miles,
        /// and returns the value unchanged in km mode.
        /// </summary>
        public float toKm(float dist)
        {
            float d = dist;
            if (!unitKmFlagRemind)
            {
                d = UnitConverter.UnitMile2Km(dist);
            }
            return d;
        }
        /// <summary>
        /// Treats dist as being in the current unit: it converts from km when the unit is km, and
        /// returns the value unchanged in mile mode.
        /// </summary>
        public float toMile(float dist)
        {
            float d = dist;
            if (unitKmFlagRemind)
            {
                d = UnitConverter.UnitKm2Mile(dist);
            }
            return d;
        }

        /// <summary>
        /// Views are matched by reference, so only tvOdometer, tvNextService and tvTrip get
        /// compensation; any other view shows kmValue as given.
        /// </summary>
        public void TextViewShow(TextView tv, float kmValue)
        {
            float calValue = kmValue;
            if (tv == null) return;
            if (tv == tvOdometer)
            {
                // The cast truncates the percentage, so a stored 99.6 counts as 99 here, while the
                // trip and next-service branches use it unrounded.
                calValue = CalMileage(odoRemind, kmValue, (int)ODOCompensationPercent);
            }
            else if (tv == tvNextService)
            {
                // Distance since the last reset, compensated, is taken off the period. With period
                // 5000, reset 10000, kmValue 12000 and percent 100, the result is 5000 - 2000 =
                // 3000.
                calValue = (kmValue - maintenanceResetRemind) * ODOCompensationPercent / 100.0f;
                calValue = maintenancePeriodRemind - calValue;
            }
            else if (tv == tvTrip)
                calValue = kmValue * ODOCompensationPercent / 100.0f;

            // Every branch above works in kilometres; this converts the result to miles only after
            // compensation.
            float retValue = (unitKmFlagRemind) ? calValue : UnitConverter.UnitKm2Mile(calValue);
            // Trip and odometer show one decimal, right-aligned in ten characters; the other views
            // are rounded to whole numbers.
            if (tv == tvTrip || tv == tvOdometer)
                tv.Text = $"{retValue,10:0.0}";
            else
                tv.Text = $"{retValue,10:0}";

            // The warning is tested on the converted value, so it fires at the same point in
            // either unit.
            WarningTrigger(tv, retValue<=0);
        }
        /// <summary>
        /// Switches between red for a warning and yellow for normal. A view whose colour is neither
        /// keeps it until its value first reaches zero or below.
        /// </summary>
        public void WarningTrigger(TextView tv, bool warning)
        {
            // Changes the colour only when its red state differs from the requested state, so
            // repeated calls with the same state leave the view as it is.
            if ((tv.CurrentTextColor == (int)Android.Graphics.Color.Red) != warning)
                if (warning) tv.SetTextColor(Android.Graphics.Color.Red);
                else tv.SetTextColor(Android.Graphics.Color.Yellow);
        }
    }
}
