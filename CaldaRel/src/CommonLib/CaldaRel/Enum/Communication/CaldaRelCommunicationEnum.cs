using System;

public enum CommMode
{
    NONE,
    BLE_INIT,
    SCAN,
    STOP_SCAN,
    CONNECT,
    DISCONNECT,
    ENABLE_HARDWARE_ALIVE,
    COMMUNICATION_INIT,
    COMMUNICATION_RESET_MEMORY,
    COMMUNICATION_ACT_VALVE,
    COMMUNICATION_LV_ID,
    COMMUNICATION_LV,
    COMMUNICATION_READ_LV_VALUE,
    COMMUNICATION_LV_STOP,
    COMMUNICATION_DTC,
    COMMUNICATION_SETTING,
    COMMUNICATION_INFO,
    COMMUNICATION_LOG,
    COMMUNICATION_READ_WRITE_MEMORY,
    COMMUNICATION_GESTURE,
    COMMUNICATION_TEST_PRESENT,
    COMMUNICATION_ACT_ABSORBER_MODE,

    COMMUNICATION_COMMAND,

    /// <summary>
    /// 使用KWP功能進行Flash Test項目的動作程序
    /// 使用地方跟功能:
    /// 1.功能表的[Test Function]
    /// </summary>
    COMMUNICATION_FLASH_TEST,


    COMMUNICATION_SOLNERA_INIT,

    COMMUNICATION_SOLNERA_BLOCK,

    COMMUNICATION_SOLNERA_RESET_ECU,

    /// <summary>
    /// 讀卡瓦薩基Rpm Grid Value
    /// 取得 RPM_GRID_VALUE = new byte[10];
    /// </summary>
    COMMUNICATION_SOLNERA_READ_RPM_GRID_VALUE,

    /// <summary>
    /// 讀取卡瓦薩基Th. Grid Value
    ///取得 TH_GRID_VALUE = new byte[10];
    /// </summary>
    COMMUNICATION_SOLNERA_READ_TH_GRID_VALUE,

    /// <summary>
    /// 讀取卡瓦薩基Fi. Map Value
    /// 取得Fi. Map Value
    /// FI_MAP_VALUE = new byte[10][]
    ///対應格段
    /// </summary>
    COMMUNICATION_SOLNERA_READ_FI_MAP_VALUE,

    /// <summary>
    /// 讀取卡瓦薩基Ig. Map Value
    /// 取得Ig. Map Value
    /// IG_MAP_VALUE = new byte[10][]
    ///対應格段
    /// </summary>
    COMMUNICATION_SOLNERA_READ_IG_MAP_VALUE,

    /// <summary>
    /// 寫卡瓦薩基Rpm Grid Value
    /// 對卡瓦薩基Fi. Map Value Table 寫入
    ///格段內容
    /// </summary>
    COMMUNICATION_SOLNERA_WRITE_FI_MAP_VALUE,

    /// <summary>
    /// 寫卡瓦薩基Rpm Grid Value
    /// 對卡瓦薩基Ig. Map Value Table 寫入
    ///格段內容
    /// </summary>
    COMMUNICATION_SOLNERA_WRITE_IG_MAP_VALUE,

    /// <summary>
    /// 寫卡瓦薩基Rpm Grid Value
    /// 對卡瓦薩基RPM Grid Value Table 寫入
    ///格段內容
    /// </summary>
    COMMUNICATION_SOLNERA_WRITE_RPM_GRID_VALUE,

    /// <summary>
    /// 寫卡瓦薩基Rpm Grid Value
    /// 對卡瓦薩基Th Grid Value Table 寫入
    ///格段內容
    /// </summary>
    COMMUNICATION_SOLNERA_WRITE_TH_GRID_VALUE,

    /// <summary>
    /// 讀取卡瓦薩基ModelCode
    /// 取得ModelCode的10個資料並轉成單一字串
    /// </summary>
    COMMUNICATION_SOLNERA_MODEL_CODE,

    /// <summary>
    /// 讀取卡瓦薩基UST Version
    /// 取得ModelCode的10個資料並轉成單一字串
    /// </summary>
    COMMUNICATION_SOLNERA_UST_VERSION,

    GET_LVIDS_READ_CMD,
    ValveSelfCheck,
}

//指定要連結的協議種類
public enum ProtocolType
{
    /// <summary>
    /// 資料監視項目
    /// </summary>
    DATA_MONITOR_ITEM,

    /// <summary>
    /// 傳送Data_Monitor
    /// </summary>
    DATA_MONITOR,    //傳送Data_Monitor
    /// <summary>
    /// 讀取系統資訊
    /// </summary>
    INFO,            //讀取系統資訊
    /// <summary>
    /// 設定
    /// </summary>
    SETTING,         //設定
    /// <summary>
    /// 讀取DTC
    /// </summary>
    DTC,             //讀取DTC
    /// <summary>
    /// 讀取錄製位置資料
    /// </summary>
    LOG,             //讀取錄製位置資料
    /// <summary>
    /// 讀取和寫入指定區域
    /// </summary>
    READ_WRITE_MEMORY, //讀取和寫入指定區域資料

    CUSTOM_AND_GESTURE,

    TEST_PRESENT,

    COMMAND,

    /// <summary>
    /// 檢查此ECU是否存在的資料讀取指令
    /// 使用地方跟功能:
    /// 1.功能表的[Test Function]右列有一個checkBoxECU Exist
    /// </summary>
    ECU_EXIST_CHECK,
}

namespace CommonLib.CaldaRel.Enum.Communication
{
    //通訊可能出現的Error Code
    public enum CommErrorCode
    {
        /// <summary>
        /// 當Write時出現錯誤碼
        /// </summary>
        WriteCommandError=-100
    }
}
