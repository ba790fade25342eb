/*
 * The live-data ids the UI model reads from DataModel.LvValues, by the names the pages use. They are
 * the ids StateMachine requests for those pages (LiveDataItemsSN); the two speed-time values are
 * the ids VdiCommand.StartSpeedTimeCalcCmd requests (0x1388, 0x1389).
 */
namespace TheUI.SRC
{
    public enum Lvtype
    {
        EngineRpm = (int)LiveDataItemsSN.RPM,
        ValveMode = (int)LiveDataItemsSN.ValveControlStatus,
        FuelSystem1Status = (int)LiveDataItemsSN.Fuel_System_1_Status,
        FuelSystem2Status = (int)LiveDataItemsSN.Fuel_System_2_Status,
        /// <summary>Bank 1 mixture sensor, preferred as StateMachine prefers it (lambda B1S1).</summary>
        Sensor1 = (int)LiveDataItemsSN.Equivalence_Ratio_lambda_B1_S1,
        /// <summary>Bank 2 mixture sensor, preferred (lambda B2S1).</summary>
        Sensor2 = (int)LiveDataItemsSN.Equivalence_Ratio_lambda_B2_S1,
        /// <summary>Bank 1 fallback (O2 voltage B1S1).</summary>
        Sensor5 = (int)LiveDataItemsSN.Oxygen_Sensor_Output_Voltage_B1_S1,
        /// <summary>Bank 2 fallback (O2 voltage B2S1).</summary>
        Sensor6 = (int)LiveDataItemsSN.Oxygen_Sensor_Output_Voltage_B2_S1,
        Odometer = (int)LiveDataItemsSN.ODO,
        TripFuelComsusption = (int)LiveDataItemsSN.FuelConsumption,
        InstantaneousFC = (int)LiveDataItemsSN.InstantaneousFuelConsumption,
        AverageFuelEconomyTrip = (int)LiveDataItemsSN.Trip,
        AccelTimeToSpeedValue = 5000,
        DstValueTo100 = 5001
    }
}
