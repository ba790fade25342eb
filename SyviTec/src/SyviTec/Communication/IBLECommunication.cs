/*
 * Extends the communication lifecycle with a scan step for BLE transports.
 */
namespace SyviTec.Communication
{
    public interface IBLECommunication : ICommunication
    {
        void Scan();
    }
}
