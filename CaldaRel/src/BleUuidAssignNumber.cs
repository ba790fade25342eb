public enum BleUuidAssignNumber
{
    // Device Information Service (DIS)
    DIS_SerialNumberCh = 0x2A25,
    DIS_FirmwareRevisionCh = 0x2A26,
    DIS_SoftwareRevisionCh = 0x2A28,
}
