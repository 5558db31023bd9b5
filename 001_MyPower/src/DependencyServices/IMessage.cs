/*
 * Contract with one void call that takes a message string.
 */
namespace MyPower.DependencyServices
{
    public interface IMessage
    {   
        void SendMessage(string message);
    }
}
