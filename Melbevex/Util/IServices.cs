/*
 * Lifecycle contract pairing a start call with a stop call.
 */
namespace Melbevex.Util
{
    public interface IServices
    {
        void StartService();

        void StopService();
    }
}
