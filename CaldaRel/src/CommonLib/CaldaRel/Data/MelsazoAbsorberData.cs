using System.ComponentModel;

/// <summary>
/// 開法避震器個別模式,伸側、壓側
/// </summary>
public enum MelsazoAbsorberIndividualMode
{
    /// <summary>
    /// 伸側模式
    /// </summary>
    [Description("伸側模式")]
    CompressSide = 0x00,

    /// <summary>
    /// 壓側模式
    /// </summary>
    [Description("壓側模式")]
    ExtendSide = 0x01,
    DUAL_MODE,
}

/// <summary>
/// 開法避震器出廠年份
/// </summary>
public enum MelsazoAbsorberManufactureYear
{
    /// <summary>
    /// 2014以前
    /// </summary>
    [Description("2014以前")]
    Before2014=0x00,

    /// <summary>
    /// 2015以後
    /// </summary>
    [Description("2015以後")]
    After2015=0x01,
}

/// <summary>
/// 開法避震器兩種單邊生效模式
/// </summary>
public enum MelsazoSingleAbsorberSidePos
{

    /// <summary>
    /// 前答定
    /// </summary>
    FrontSide= 0x00,

    /// <summary>
    /// 後答定
    /// </summary>
    RearSide = 0x01,
    LEFT,
}

/// <summary>
/// 開法防滑固定値
/// </summary>
public enum LiveDataItemsSNForMelsaZo
{
    /// <summary>
    /// 您好:這是自動光不用提供
    /// </summary>
    ExtendFrontValue = 0x1,
    /// <summary>
    /// 您好:這是自動光不用提供
    /// </summary>
    CompressFrontValue = 0x2,
    /// <summary>
    /// 您好:這是自動光不用提供
    /// </summary>
    ExtendRearValue = 0x3,
    /// <summary>
    /// 您好:這是自動光不用提供
    /// </summary>
    CompressRearValue = 0x4,
    /// <summary>
    /// 您好:4.1模式選擇：
    /// 0x00為 舒適模式
    /// 0x01為 標準模式
    /// 0x02為 運動模式
    /// </summary>
    SettingMode = 0x5,
    /// <summary>
    /// 您好:4.2是否支援伸側，支援為01的立場
    /// </summary>
    ExtendFrontSupport = 0x6,
    /// <summary>
    /// /// 您好:4.3是否支援壓側，支援為01的立場
    /// </summary>
    CompressFrontSupport = 0x7,
    /// <summary>
    /// /// 您好:4.4是否支援伸側，支援為01的立場
    /// </summary>
    ExtendRearSupport = 0x8,
    /// <summary>
    /// 您好:4.5是否支援壓側，支援為01的立場
    /// </summary>
    CompressRearSupport = 0x9,


}

namespace CommonLib.CaldaRel.Data
{
    /// <summary>
    /// 開法避震器前後1:2:3
    /// </summary>
    public enum AbsorberPosition
    {
        None = 0x00,

        /// <summary>
        /// 前
        /// </summary>
        Front = 0x01,

        /// <summary>
        /// 後
        /// </summary>
        Rear = 0x02
    }

    /// <summary>
    /// 開法避震器支援模式單位
    /// </summary>
    public enum AbsorberSupportedStatus
    {

        /// <summary>
        /// 您好:開法沒有提供
        /// </summary>
        None = -1,

        /// <summary>
        ///不支援
        /// </summary>
        [Description("不支援")]
        NotSupported = 0x00,

        /// <summary>
        /// 支援
        /// </summary>
        [Description("支援")]
        Supported = 0x01,


    }

    /// <summary>
    /// 開法避震器模式
    /// </summary>
    public enum AbsorberMode
    {
        /// <summary>
        /// 無
        /// </summary>
        None = 0x00,

        /// <summary>
        /// 舒適
        /// </summary>
        [Description("舒適")]
        Comfortable=0x01,

        /// <summary>
        /// 標準
        /// </summary>
        [Description("標準")]
        Normal=0x02,

        /// <summary>
        /// 運動
        /// </summary>
        [Description("運動")]
        Sport=0x03,


    }
}
