/*
 * Controller command for socket connections; its Execute override has an empty body.
 */
using UnityEngine;

/// <summary>
/// 网络连接指令
/// </summary>
public class SocketCommand : ControllerCommand {

    public override void Execute(IMessage message) {
       
    }
}
