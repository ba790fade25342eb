/*
 * Lists setting names. Each member of the first block takes an implicit value counting up from
 * GPSAllow = 0. The upper-case members below are aliases that reuse those same values and add no
 * new ones. Because an alias and its original compare equal, either spelling reaches the same
 * entry. Inserting a member into the first block shifts the value of every later member and of
 * every alias that points at one.
 */
using System;

namespace CommonLib.CaldaRel.Enum
{
    //載入到各設備指定語系名稱
    public enum SharedPreferenceNames
    {
        /// <summary>
        /// The implicit values run from 0 here to 23 at IsTheMetricSystemFlag. GPSAllow is the only
        /// member of this block with no alias below.
        /// </summary>
        GPSAllow, //判讀是否有GPS權限
        LogoPath, //在Windows平板登入畫面的店家Logo路徑

        BleDeviceName,    //Ble裝置的名稱
        BleDeviceAddress, //Ble裝置的地址

        ShiftRpmDefaultValue, //轉速換檔默認值
        Zero2HundrendSecVal,  //0_100秒數
        Zero24HundrendSecVal, //0_400秒數

        VehicleIdentificationNumber, //車輛序列號碼

        OdoMeterDefaultValue ,   //記錄Odometer表頭的默認值
        DestOilValue ,           //目標值(油耗)Data

        RemindOilValue ,         //提醒Remind Oil
        MaintenanceDeadLine ,    //到期Maintenance DeadLine

        RemindODO ,              //提醒Remind ODO
        RemindTrip ,             //提醒Remind Trip

        ODOCompensationPercent ,            //ODO補償的百分比
        FuelConsumptionCompensationPercent , //油耗補償的百分比

        MaintenancePeriodValue,//車系保養--記錄保養期間值
        MaintenanceResetValue,//車系保養--記錄保養期間設定路徑：恢復設定

        UnitKmFlagStatus, //單位Km存放的記錄值

        AbsorberManufactureYear, //避震器出廠年份
        SingleAbsorberSidePos, //只有前或地一
        FrontAbsorberIndividualMode ,//前扭矩
        RearAbsorberIndividualMode,//後扭矩

        /// <summary>
        /// 是否為Flag狀態,代表使用者有沒有改換單位
        /// Flag->Yes代表為平板預設單位
        /// Flag->No代表使用者有改變的了單位
        /// </summary>
        IsTheMetricSystemFlag,

        /// <summary>
        /// Each alias is assigned an existing member, so it takes that member's number. For
        /// example, BLE_DEVICE_NAME equals BleDeviceName, which is 2.
        /// </summary>
        BLE_DEVICE_NAME = BleDeviceName,
        BLE_MAC_ADDRESS = BleDeviceAddress,
        LOGO_PATH = LogoPath,
        SHIFT_RPM = ShiftRpmDefaultValue,
        ZERO_TO_100_BEST_RECORD = Zero2HundrendSecVal,
        ZERO_TO_400_BEST_RECORD = Zero24HundrendSecVal,
        VIN_STRING = VehicleIdentificationNumber,
        ODOMETER = OdoMeterDefaultValue,
        DEST_OIL_OFFSET = DestOilValue,
        REMIND_OIL_CAPACITY = RemindOilValue,
        MAINTENANCE_DEADLINE = MaintenanceDeadLine,
        REMIND_ODO_KA_VALUE = RemindODO,
        REMIND_TRIP_KA_VALUE = RemindTrip,
        ODO_COMPENSATION_PERCENT = ODOCompensationPercent,
        FUEL_CONSUMPTION_COMPENSATION_PERCENT = FuelConsumptionCompensationPercent,
        MAINTENANCE_PERIOD = MaintenancePeriodValue,
        MAINTENANCE_RESET = MaintenanceResetValue,
        UNIT_KM_FLAG = UnitKmFlagStatus,
        IsTheMetricSystem = IsTheMetricSystemFlag,
        ABSORBER_MANUFACTURE_YEAR_KF = AbsorberManufactureYear,
        ABSORBER_POS_KF = SingleAbsorberSidePos,
        FRONT_ABSORBER_INDIVIDUAL_KF = FrontAbsorberIndividualMode,
        /// <summary>
        /// This alias is 22. A member appended after it without an explicit value would take 22 + 1
        /// = 23, the same value as IsTheMetricSystemFlag.
        /// </summary>
        REAR_ABSORBER_INDIVIDUAL_KF = RearAbsorberIndividualMode,
    }
}
