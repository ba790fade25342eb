public enum Page
{
    None = 0,
    Init = 1,

    Home = 2,                       //首頁

    /// <summary>
    /// 紀錄 EX: Readiness\DTC等
    /// </summary>
    Log = 3,

    /// <summary>
    /// 引數顯示
    /// </summary>
    LiveData = 4,

    Gear = 5,

    DTC = 6,                        //錯誤訊息

    /// <summary>
    /// 排閥
    /// </summary>
    Valve = 7,

    /// <summary>
    /// 0-100
    /// </summary>
    Speed0_100 = 8,

    /// <summary>
    /// 0-400
    /// </summary>
    Speed0_400 = 9,

    /// <summary>
    /// 換檔
    /// </summary>
    Shift = 10,

    /// <summary>
    /// 設定
    /// </summary>
    Setting = 11,

    /// <summary>
    /// 保養
    /// </summary>
    Maintenance = 12,

    LVIcon = 13,

    /// <summary>
    /// 動態Function Demo
    /// </summary>
    TestFunc = 14,

    OnLineModelYear = 15,
    OffLineModelYear = 16,
    OnLineIg = 17,
    OnLineFi = 18,
    OnLineMapPoint = 19,
    OnLineFunctionSelect = 20,
    OnLineResetEct = 21,
    OnLineVehicle = 22,
    OffLineIg = 23,
    OffLineFi = 24,
    OffLineMapPoint = 25,
    Memo = 26,
    FileSelect = 27,
    MainMenu = 28,
    MapAdjust = 29,
    Opening = 30,
    Sample = 31,


    UserLibrary = 32,
    Temperature = 33,
    SystemInfo = 34,
    LiveData_2_Frame = 35,
    LiveData_4_Frame = 36,
    LiveData_6_Frame = 37,

    LiveDataIconMenu =38,
    Upload=39,
    Map=40,

    NotConnectedWarningPage = 41,
    UnknownDeviceWarningPage = 42,
}
