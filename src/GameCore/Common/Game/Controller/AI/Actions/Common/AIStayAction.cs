/*
 * Idle action: its Check always passes, and it never finishes until replaced.
 */
namespace GameCore.Common.Game.Controller.AI.Actions.Common
{
    public class AIStayAction : AIBaseAction
    {
        
    }
}
