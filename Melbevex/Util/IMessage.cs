/*
 * Platform alert service offering long and short messages, resolved through DependencyService.
 */
namespace Melbevex.Util
{
    public interface IMessage
    {
        void LongAlert(string message);

        void ShortAlert(string message);
    }
}
