//EX 0C 0D等號
public enum LiveDataIconItemNames
{
    /// <summary>
    /// Only the first member has a number, so the rest count up by one from it: SPEED is 2, RPM is
    /// 3 and INTAKE_TEMP is 12, and no member is 0.
    /// </summary>
    OIL_TEMPERATURE = 1,    // 油溫
    SPEED,                  // 車速
    RPM,                    // 轉速
    WATER_TEMPERATURE,      // 水溫
    BOOST,                  // 進氣壓
    FUEL_PRESSURE,          // 油壓
    BATTERY,                // 電瓶
    EXHAUST_TEMPERATURE,    // 排溫
    AFR,                    // 空燃比
    OIL_PRESSURE,           // 機油壓
    TROTTLE,                // TP開度
    INTAKE_TEMP,            // IAT進氣溫
}

//EX 00 01 02等號
public enum LiveDataItemsSN
{
    /// <summary>
    /// Every value is explicit and the list is not sorted (Water_Temp, 0x76, comes after 0x1A0).
    /// RPM here is 0x02, not the 3 it has in LiveDataIconItemNames.
    /// </summary>
    VSS = 0x01,
    RPM = 0x02,
    ValveControlStatus = 0x1E,
    Fuel_System_1_Status = 0x73,
    Fuel_System_2_Status = 0x74,
    Short_Term_Fuel_Trim_Bank_1 = 0x77,
    Short_Term_Fuel_Trim_Bank_2 = 0x7B,
    Oxygen_Sensor_Output_Voltage_B1_S1 = 0x90,
    Oxygen_Sensor_Output_Voltage_B2_S1 = 0x98,
    Equivalence_Ratio_lambda_B1_S1 = 0xC6,
    Equivalence_Ratio_lambda_B2_S1 = 0xCE,
    /// <summary>
    /// Decimal values from 3900 to 3904, with no member for 3903.
    /// </summary>
    ODO = 3900,
    FuelConsumption = 3901,
    InstantaneousFuelConsumption = 3902,
    Trip = 3904,
    EngineOilTemperature = 0x141,
    BoostPressureSensor = 0x181,
    ExhaustGasTemperature = 0x1A0,
    Water_Temp = 0x76,
    Fuel_Pressure = 0x7F,
    AFR = 0xB6,
    Trottle = 0x0B,
    Intake_Temp = 0x84,
    Battery = 0xF0
}
