/*
 * Declares a transport lifecycle: init, configure, exchange data, and close.
 */
namespace SyviTec.Communication
{
    public interface ICommunication
    {
        void Init();
        void Setting();
        void SendAndReadData();
        void Close();
    }
}
