/// <summary>
/// 排閥開11/關使用
/// </summary>
public enum ValveMode
{
	/// <summary>
	/// none
	/// </summary>
	NONE_MODE,
	/// <summary>
	/// 閥門關閉
	/// </summary>
	OFF_MODE,

	/// <summary>
	/// 閥門開啟
	/// </summary>
	ON_MODE,

	/// <summary>
	/// 距離設值
	/// </summary>
	AUTO1_MODE,

	/// <summary>
	/// 轉速設值
	/// </summary>
	AUTO2_MODE,

	/// <summary>
	/// 延遲時間設值
	/// </summary>
	AUTO3_MODE,

	UPDATE,
	HOLD,
	LOWER,
	TEST,
	SOFT_RESET,
}

/// <summary>
/// 排閥常閉/常開設定值
/// </summary>
public enum ValveNormalOpenCloseValue
{
	/// <summary>
	/// 常開
	/// </summary>
	NormalOpen=0,

	/// <summary>
	/// 常關
	/// </summary>
	NormalClose
}
