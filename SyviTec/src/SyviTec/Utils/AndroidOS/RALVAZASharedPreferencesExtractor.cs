/*
 * Persists vehicle and trip values, each as a set/get pair on its own preference key. They cover
 * shift RPM, best 0-100 and 0-400 times, VIN, odometer, oil targets, reminders, compensation
 * percentages, maintenance values and the distance unit flag. The C# type of the literal default
 * in each getter picks the branch of the base GetValue, so it must match the type the setter
 * wrote. GetNeededChangeOilValue and SetMaintenanceDeadLine are the only methods that compute
 * anything before storing or returning.
 */
using Android.App;
using CommonLib.CaldaRel.Enum;
using System;

namespace SyviTec.Utils.AndroidOS
{
    public class RALVAZASharedPreferencesExtractor : SharedPreferencesExtractor
    {
        public RALVAZASharedPreferencesExtractor (Activity activity) : base (activity) { }

        /// <summary>
        /// 儲存設定角速度轉速
        /// </summary>
        public void SetShiftRpmInfo (int shiftRpmValue)
        {
            SetValue (SharedPreferenceNames.SHIFT_RPM.ToString(), shiftRpmValue);
        }
        /// <summary>
        /// 取得角速度轉速
        /// </summary>
        public int GetShiftRpmInfo ()
        {
            // An int default routes this through GetInt; a missing key gives 0.
            return GetValue (SharedPreferenceNames.SHIFT_RPM.ToString (), 0);
        }

        /// <summary>
        /// 設定0-100紀錄
        /// </summary>
        public void Set0_100BestRecord (float recordSecVal)
        {
            SetValue (SharedPreferenceNames.ZERO_TO_100_BEST_RECORD.ToString (), recordSecVal);
        }

        /// <summary>
        /// 取得0-100紀錄
        /// </summary>
        public float Get0_100BestRecord ()
        {
            // The 0.0f literal keeps T as float, so the value is read with GetFloat to match the
            // PutFloat used by the setter; a plain 0 would make T int and send the key through the
            // int branch instead.
            return GetValue (SharedPreferenceNames.ZERO_TO_100_BEST_RECORD.ToString (), 0.0f);
        }
        /// <summary>
        /// 設定0-402紀錄
        /// </summary>
        public void Set0_400BestRecord (float recordSecVal)
        {
            SetValue (SharedPreferenceNames.ZERO_TO_400_BEST_RECORD.ToString (), recordSecVal);
        }

        /// <summary>
        /// 取得0-402紀錄
        /// </summary>
        public float Get0_400BestRecord ()
        {
            return GetValue (SharedPreferenceNames.ZERO_TO_400_BEST_RECORD.ToString (), 0.0f);
        }


        /// <summary>
        /// 設定VIN碼
        /// </summary>
        public void SetVIN (string vin)
        {
            SetValue (SharedPreferenceNames.VIN_STRING.ToString (), vin);
        }

        /// <summary>
        /// 取得VIN碼
        /// </summary>
        public string GetVIN ()
        {
            // An empty string comes back both when no VIN was saved and when the context is
            // unavailable.
            return GetValue (SharedPreferenceNames.VIN_STRING.ToString (), "");
        }

        /// <summary>
        /// 設定ODO-Meter儀表板計算結果
        /// </summary>
        public void SetDefaultOdoMeter (float odoMeterVal)
        {
            SetValue (SharedPreferenceNames.ODOMETER.ToString (), odoMeterVal);
        }

        /// <summary>
        /// 取得ODO-Meter儀表板計算結果
        /// </summary>
        public float GetDefaultOdoMeter ()
        {
            return GetValue (SharedPreferenceNames.ODOMETER.ToString (), 0.0f);
        }

        public void SetDestOilValue (long destVal)
        {
            SetValue (SharedPreferenceNames.DEST_OIL_OFFSET.ToString (), destVal);
        }

        public long GetDestOilValue ()
        {
            // The 0L suffix is what sends this through the Int64 branch to GetLong, matching the
            // PutLong written by SetDestOilValue.
            return GetValue (SharedPreferenceNames.DEST_OIL_OFFSET.ToString (), 0L);
        }
        public void SetRemindOilValue (long remindVal)
        {
            SetValue (SharedPreferenceNames.REMIND_OIL_CAPACITY.ToString (), remindVal);
        }

        public long GetRemindOilValue ()
        {
            return GetValue (SharedPreferenceNames.REMIND_OIL_CAPACITY.ToString (), 0L);
        }

        public void SetMaintenanceDeadLine ()
        {
            // Builds a one-year range from today to the day 365 days later, joined by " - ". When
            // the span crosses 29 February, the end lands one calendar day before the anniversary.
            // The "/" in the format is the current culture's date separator, and months and days
            // are not zero-padded.
            DateTime curTime = DateTime.Now;
            TimeSpan ts = new TimeSpan (365, 0, 0, 0);
            DateTime DeadlineTime = curTime.Add (ts);
            string Deadline = string.Format ("{0:yyyy/M/d}", curTime) + " - " + string.Format ("{0:yyyy/M/d}", DeadlineTime);

            SetValue (SharedPreferenceNames.MAINTENANCE_DEADLINE.ToString (), Deadline);
        }

        public string GetMaintenanceDeadLine ()
        {
            return GetValue (SharedPreferenceNames.MAINTENANCE_DEADLINE.ToString (), "");
        }

        public long GetNeededChangeOilValue ()
        {
            if (mContext == null)
            {
                return 0;
            }

            // Reports how far the remind value is below the destination value, never below zero:
            // destination 5000 and remind 3200 give 1800, while destination 3000 and remind 3200
            // give 0.
            if (GetDestOilValue() - GetRemindOilValue() > 0)
            {
                return GetDestOilValue() - GetRemindOilValue();
            }

            return 0;
        }

        public void SetRemindODOValue (float remindVal)
        {
            SetValue (SharedPreferenceNames.REMIND_ODO_KA_VALUE.ToString (), remindVal);
        }
        public float GetRemindODOValue ()
        {
            return GetValue (SharedPreferenceNames.REMIND_ODO_KA_VALUE.ToString (), 0.0f);
        }

        public void SetRemindTripValue (float remindVal)
        {
            SetValue (SharedPreferenceNames.REMIND_TRIP_KA_VALUE.ToString (), remindVal);
        }

        public float GetRemindTripValue ()
        {
            return GetValue (SharedPreferenceNames.REMIND_TRIP_KA_VALUE.ToString (), 0.0f);
        }

        public void SetODOCompensationPercent (float compensationPercent)
        {
            SetValue (SharedPreferenceNames.ODO_COMPENSATION_PERCENT.ToString (), compensationPercent);
        }

        public float GetODOCompensationPercent ()
        {
            // Defaults to 100 percent when never set, unlike most getters here, which fall back to
            // zero.
            return GetValue (SharedPreferenceNames.ODO_COMPENSATION_PERCENT.ToString (), 100.0f);
        }

        public void SetFuelConsumptionCompensationPercent (float compensationPercent)
        {
            SetValue (SharedPreferenceNames.FUEL_CONSUMPTION_COMPENSATION_PERCENT.ToString (), compensationPercent);
        }

        public float GetFuelConsumptionCompensationPercent ()
        {
            return GetValue (SharedPreferenceNames.FUEL_CONSUMPTION_COMPENSATION_PERCENT.ToString (), 100.0f);
        }

        /// <summary>
        /// (Setting app)保養時間設定
        /// </summary>
        /// <param name="value">input value -> 保養時間設定</param>
        public void SetMaintenancePeriodValue (float value)
        {
            SetValue (SharedPreferenceNames.MAINTENANCE_PERIOD.ToString (), value);
        }

        /// <summary>
        /// (setting app)保養時間設定
        /// </summary>
        /// <returns>output value -> 保養時間設定</returns>
        public float GetMaintenancePeriodValue ()
        {
            // 5000 is returned until a period has been saved; the explicit <float> matches the
            // Single branch that the 5000.0f literal would select anyway.
            float defaultValue = 5000.0f;
            return GetValue<float> (SharedPreferenceNames.MAINTENANCE_PERIOD.ToString (), defaultValue);
        }

        /// <summary>
        /// (IME5 app)保養時間設定
        /// </summary>
        /// <param name="value">set value -> 保養時間設定</param>
        public void SetMaintenanceResetValue (float value)
        {
            SetValue<float> (SharedPreferenceNames.MAINTENANCE_RESET.ToString (), value);
        }

        /// <summary>
        /// (IME5 app)保養時間設定
        /// </summary>
        /// <returns>output value -> 保養時間設定</returns>
        public float GetMaintenanceResetValue ()
        {
            return GetValue (SharedPreferenceNames.MAINTENANCE_RESET.ToString (), 0.0f);
        }

        public void SetUnitKmFlag(bool value)
        {
            SetValue(SharedPreferenceNames.UNIT_KM_FLAG.ToString(), value);
        }

        public bool GetUnitKmFlag()
        {
            // Returns true for a key never written, while the base GetValue gives false instead if
            // the context is unavailable.
            return GetValue(SharedPreferenceNames.UNIT_KM_FLAG.ToString(), true);
        }
    }
}
