/*
 * Controller command for game start-up; its Execute override has an empty body.
 */
using UnityEngine;

/// <summary>
/// 启动游戏
/// </summary>
public class StartUpCommand : ControllerCommand {
    public override void Execute(IMessage message) {

    }
}
