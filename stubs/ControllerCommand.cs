// Stand-in for the command framework that StartUpCommand and SocketCommand come from: a command
// with a virtual Execute, and the message it is given.
public interface IMessage
{
}

public class ControllerCommand
{
    public virtual void Execute(IMessage message)
    {
    }
}
