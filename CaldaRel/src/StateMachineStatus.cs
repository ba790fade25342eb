public enum StateMachineStatus
{
    None = 0x00,

    /// <summary>
    /// 藍芽關閉
    /// </summary>
    BlePowerOff,

    /// <summary>
    /// 藍芽開啟
    /// </summary>
    BlePowerOn,
    /// <summary>
    /// 啟動藍芽搜尋
    /// </summary>
    BleScan,


    Device_Init,

    Device_Connect,

    Device_Disconnect,

    Enable_Hardware_Alive,

    /// <summary>
    /// 啟動連線程序 - 初始化
    /// </summary>
    Communication_Init,
    /// <summary>
    /// 啟動連線程序 - 車系顯示
    /// </summary>
    Communication_ResetMemory,
    /// <summary>
    /// 啟動連線程序 - ECU識別碼
    /// </summary>
    Communication_ECU_ID,
    /// <summary>
    /// 啟動連線程序 - 車輛序列號碼
    /// </summary>
    Communication_VIN,
    /// <summary>
    /// 啟動連線程序 - Live data ID Table
    /// </summary>
    Communication_LV_ID,
    /// <summary>
    /// 啟動連線程序 - Live data
    /// </summary>
    Communication_LV,
    /// <summary>
    /// 啟動連線程序 - Live data Stop
    /// </summary>
    Communication_LV_STOP,
    /// <summary>
    /// 啟動連線程序 - DTCPattern子定義
    /// </summary>
    Communication_DTC,

    Communication_Command,

    Communication_ACT,

    Communication_Gesture,

    Communication_FuelConsumption,

    Setting_0_100_ON,
    Setting_0_100_OFF,

    Setting_0_400_ON,
    Setting_0_400_OFF,

    Communication_SpeedTimeCalc,

    Communication_TestPresent,

    /// <summary>
    /// 進行讀取記憶體的程序,主要是讀取有關車系設置的地方進行讀取動作
    /// </summary>
    Communication_ReadMemory_For_Setting,


    /// <summary>
    /// 進行寫入記憶體的程序,主要是寫入關閉閥門中的太陽模式選錄值及夜間模式值
    /// </summary>
    Communication_WriteMemory_For_SunModeSetting,

    /// <summary>
    ///進行寫入記憶體的程序,主要是寫入關閉閥門中的太陽模式選錄值
    /// </summary>
    Communication_WriteMemory_For_NightModeSetting,

    /// <summary>
    ///進行寫入記憶體的程序,主要是寫入關閉閥門中的閥門控制舊式模型-->初期設定值{常開,常關}
    /// </summary>
    Communication_WriteMemory_For_ValveMode_Adjust,



    /// <summary>
    /// 進行寫入記憶體的程序,寫入清除Fuel Data的部分
    /// </summary>
    Communication_WriteMemory_For_ClearFuel,

    /// <summary>
    /// 進行寫入記憶體的程序,寫入都是屬於排閥自動模式1轉速_預設值
    /// </summary>
    Communication_WriteMemory_For_ValveAutoMode1RpmSetting,

    /// <summary>
    /// 進行寫入記憶體的程序,寫入都是屬於排閥自動模式1油門開度值_預設值
    /// </summary>
    Communication_WriteMemory_For_ValveAutoMode1TpsSetting,

    /// <summary>
    /// 進行寫入記憶體的程序,寫入都是屬於排閥自動模式1之排氣閥關閉時間
    /// </summary>
    Communication_WriteMemory_For_ValveAutoMode1DelayTimeSetting,



    /// <summary>
    /// 進行寫入記憶體的程序,寫入都是屬於排閥自動模式2轉速_預設值
    /// </summary>
    Communication_WriteMemory_For_ValveAutoMode2RpmSetting,

    /// <summary>
    /// 進行寫入記憶體的程序,寫入都是屬於排閥自動模式2油門開度值_預設值
    /// </summary>
    Communication_WriteMemory_For_ValveAutoMode2TpsSetting,

    /// <summary>
    /// 進行寫入記憶體的程序,寫入都是屬於排閥自動模式2之排氣閥關閉時間
    /// </summary>
    Communication_WriteMemory_For_ValveAutoMode2DelayTimeSetting,


    /// <summary>
    /// 進行寫入記憶體的程序,寫入都是屬於排閥自動模式3轉速_預設值
    /// </summary>
    Communication_WriteMemory_For_ValveAutoMode3RpmSetting,

    /// <summary>
    /// 進行寫入記憶體的程序,寫入都是屬於排閥自動模式3油門開度值_預設值
    /// </summary>
    Communication_WriteMemory_For_ValveAutoMode3TpsSetting,

    /// <summary>
    /// 進行寫入記憶體的程序,寫入都是屬於排閥自動模式3之排氣閥關閉時間
    /// </summary>
    Communication_WriteMemory_For_ValveAutoMode3DelayTimeSetting,

    /// <summary>
    /// 使用KWP功能進行Flash Test項目的動作程序
    /// 使用地方跟功能:
    /// 1.功能表的[Test Function]
    /// </summary>
    Communication_Flash_Test,


    /// <summary>
    /// 進行寫入記憶體的程序,寫入都是屬於車系保養->保養期間設定路徑頁面的ODO資料寫入清理接著重寫
    /// </summary>
    Communication_WriteMemory_For_ClearODO,

    /// <summary>
    /// 進行寫入記憶體的程序,寫入都是屬於車系保養->保養期間設定路徑頁面的ODO資料寫入仔填寫過的重寫
    /// </summary>
    Communication_WriteMemory_For_SettingODO,


    /// <summary>
    /// 進行寫入記憶體的程序,寫入都是屬於車系保養->保養期間設定路徑頁面的Trip資料寫入清理接著重寫
    /// </summary>
    Communication_WriteMemory_For_ClearTrip,

    /// <summary>
    /// 進行寫入記憶體的程序,寫入都是屬於車系保養->保養期間設定路徑頁面的Trip資料寫入仔填寫過的重寫
    /// </summary>
    Communication_WriteMemory_For_SettingTrip,



    Communication_ClearDTC,

    Communication_Log,



    #region 避震器設定
    /// <summary>
    /// 進行讀取記憶體的程序,主要是寫入關閉閥門中車系設定前避震舒適模式（伸側）
    /// </summary>
    Communication_WriteMemory_For_FrontAbsorber_ComfortableMode_Extend,

    /// <summary>
    ///11.車系：前避震舒適模式（壓側）：Data：0x00~0x30
    /// </summary>
    Communication_WriteMemory_For_FrontAbsorber_ComfortableMode_Compress,


    /// <summary>
    ///19.車系：前避震一般模式（伸側）：Data：0x10 ~0x40
    /// </summary>
    Communication_WriteMemory_For_FrontAbsorber_NormalMode_Extend,

    /// <summary>
    ///20.車系：前避震一般模式（壓側）：Data：0x10 ~0x40
    /// </summary>
    Communication_WriteMemory_For_FrontAbsorber_NormalMode_Compress,

    /// <summary>
    ///27.車系：前避震運動模式（伸側）：Data：0x10 ~0x50
    /// </summary>
    Communication_WriteMemory_For_FrontAbsorber_SportMode_Extend,


    /// <summary>
    ///28.車系：前避震運動模式（壓側）：Data：0x10 ~0x50
    /// </summary>
    Communication_WriteMemory_For_FrontAbsorber_SportMode_Compress,



    /// <summary>
    ///29.車系：後避震舒適模式（伸側）：Data：0x00~0x30
    /// </summary>
    Communication_WriteMemory_For_RearAbsorber_ComfortableMode_Extend,

    /// <summary>
    ///30.車系：後避震舒適模式（壓側）：Data：0x00~0x30
    /// </summary>
    Communication_WriteMemory_For_RearAbsorber_ComfortableMode_Compress,


    /// <summary>
    ///37.車系：後避震一般模式（伸側）：Data：0x10 ~0x40
    /// </summary>
    Communication_WriteMemory_For_RearAbsorber_NormalMode_Extend,

    /// <summary>
    ///38.車系：後避震一般模式（壓側）：Data：0x10 ~0x40
    /// </summary>
    Communication_WriteMemory_For_RearAbsorber_NormalMode_Compress,


    /// <summary>
    ///45.車系：後避震運動模式（伸側）：Data：0x10 ~0x50
    /// </summary>
    Communication_WriteMemory_For_RearAbsorber_SportMode_Extend,

    /// <summary>
    ///46.車系：後避震運動模式（壓側）：Data：0x10 ~0x50
    /// </summary>
    Communication_WriteMemory_For_RearAbsorber_SportMode_Compress,
    #endregion


    SettingMelsazoAbsorberYearBefore2014,
    SettingMelsazoAbsorberYearAfter2015,

    Communication_Solnera_Init,
    Communication_Solnera_Block,
    Communication_Solnera_ResetEcu,

    Communication_Solnera_Read_Rpm_Grid_Value,

    Communication_Solnera_Read_Th_Grid_Value,

    Communication_Solnera_Read_Fi_Map_Value,

    Communication_Solnera_Read_Ig_Map_Value,

    Communication_Solnera_Write_Fi_Map_Value,

    Communication_Solnera_Write_Ig_Map_Value,

    Communication_Solnera_Write_Rpm_Grid_Value,

    Communication_Solnera_Write_Th_Grid_Value,

    Communication_Solnera_ReadModelCode,
    Communication_Solnera_ReadUstVersion,

    Idle,
    DeviceSynchronous,
    ClearMemory,
    StopCyclicSearch,
    READ_DTC,
    ValveSelfCheck,
    ZeroTo100TimerComplete,
    StopAccIgnoreTimer,
    TRIGGER_OP_EVENT2,
}
