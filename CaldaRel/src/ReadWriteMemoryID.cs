/// <summary>
/// ReadWriteMemory ID
/// </summary>
public enum ReadWriteMemoryID
{
	/// <summary>
	/// 排閥OPEN時轉速
	/// </summary>
	ValveAuto1Mode_RPM = 0x01,

	/// <summary>
	/// 排閥OPEN時TPS
	/// </summary>
	ValveAuto1Mode_TPS = 0x02,

	/// <summary>
	/// 排閥OPEN Delay time
	/// </summary>
	ValveAuto1Mode_DelayTime = 0x03,

	/// <summary>
	/// of 排閥OPEN時轉速
	/// </summary>
	ValveAuto2Mode_RPM = 0x04,

	/// <summary>
	/// of 排閥OPEN時TPS
	/// </summary>
	ValveAuto2Mode_TPS = 0x05,

	/// <summary>
	/// of 排閥OPEN時Delay time
	/// </summary>
	ValveAuto2Mode_DelayTime = 0x06,

	/// <summary>
	/// of 排閥OPEN時轉速
	/// </summary>
	ValveAuto3Mode_RPM = 0x07,

	/// <summary>
	/// of 排閥OPEN時TPS
	/// </summary>
	ValveAuto3Mode_TPS = 0x08,

	/// <summary>
	/// of 排閥OPEN時Delay time
	/// </summary>
	ValveAuto3Mode_DelayTime = 0x09,

	/// <summary>
	/// Sun Brightness：範圍：30~100
	/// </summary>
	SunModeBrightness = 0xC8,

	/// <summary>
	/// Night Brightness：範圍：10~60
	/// </summary>
	NightModeBrightness = 0xC9,

	/// <summary>
	/// 排閥舊式控制
	/// 00：初期設定{自動，開，關}：開，
	/// 減速度以上打開，定速y時關閉；
	/// 01：初期設定{常開，常關}：常開
	/// </summary>
	ValveOpenCloseMode = 0xCA,

	/// <summary>
	/// 車系保養：ODO設置
	/// 顯示單位為KM/ M、
	/// 設置範圍：0 ~ 889.9 KM
	/// </summary>
	ODO_Memory = 0xCB,

	/// <summary>
	/// 車系保養：總行程設置
	/// 顯示單位為KM/ M、
	/// 設置範圍：0 ~ 8888888.9 KM
	/// </summary>
	Trip_Memory = 0xCC,

	/// <summary>
	/// 車系保養：總耗油量 Data
	/// Default = 0；設置範圍：0 ~889.9 L
	/// 清零；
	/// </summary>
	ClearFuel = 0xCD,



	/// <summary>
	/// ID 100 前避震舒適模式（伸側）
	/// Default = 0x10; 設置範圍：0x00 ~0x30
	/// </summary>
	FrontAbsorber_ComfortableMode_Extend = 0x64,

	/// <summary>
	/// ID 101 前避震舒適模式（壓側）
	/// Default = 0x10; 設置範圍：0x00 ~0x30
	/// </summary>
	FrontAbsorber_ComfortableMode_Compress = 0x65,

	/// <summary>
	/// ID 102 後避震舒適模式（伸側）
	/// Default = 0x10; 設置範圍：0x00 ~0x30
	/// </summary>
	RearAbsorber_ComfortableMode_Extend = 0x66,

	/// <summary>
	/// ID 103 後避震舒適模式（壓側）
	/// Default = 0x10; 設置範圍：0x00 ~0x30
	/// </summary>
	RearAbsorber_ComfortableMode_Compress = 0x67,


	/// <summary>
	/// ID 104 前避震一般模式（伸側）
	/// Default = 0x24; 設置範圍：0x10 ~0x40
	/// </summary>
	FrontAbsorber_NormalMode_Extend = 0x68,

	/// <summary>
	/// ID 105 前避震一般模式（壓側）
	/// Default = 0x24; 設置範圍：0x10 ~0x40
	/// </summary>
	FrontAbsorber_NormalMode_Compress = 0x69,

	/// <summary>
	/// ID 106 後避震一般模式（伸側）
	/// Default = 0x24; 設置範圍：0x10 ~0x40
	/// </summary>
	RearAbsorber_NormalMode_Extend = 0x6A,

	/// <summary>
	/// ID 107 後避震一般模式（壓側）
	/// Default = 0x24; 設置範圍：0x10 ~0x40
	/// </summary>
	RearAbsorber_NormalMode_Compress = 0x6B,


	/// <summary>
	/// ID 108 前避震運動模式（伸側）
	/// Default = 0x28; 設置範圍：0x10 ~0x50
	/// </summary>
	FrontAbsorber_SportMode_Extend = 0x6C,

	/// <summary>
	/// ID 109 前避震運動模式（壓側）
	/// Default = 0x28; 設置範圍：0x10 ~0x50
	/// </summary>
	FrontAbsorber_SportMode_Compress = 0x6D,

	/// <summary>
	/// ID 110 後避震運動模式（伸側）
	/// Default = 0x28; 設置範圍：0x10 ~0x50
	/// </summary>
	RearAbsorber_SportMode_Extend = 0x6E,

	/// <summary>
	/// ID 111 後避震運動模式（壓側）
	/// Default = 0x28; 設置範圍：0x10 ~0x50
	/// </summary>
	RearAbsorber_SportMode_Compress = 0x6F
}
