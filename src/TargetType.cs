/// <summary>
/// The goal ids (Level.goals, the goal sprites) that GameUI and GameScene count. GameUI names the
/// element colours 1 to 5 Yellow, Green, Red, Blue and Purple; each of these values is the goal
/// that Util.colorToGoal gives that colour.
/// </summary>
public enum TargetType
{
    RED = 1,
    GREEN = 2,
    PURPLE = 3,
    BLUE = 4,
    YELLOW = 5,
    KILL = Constants.GOAL_MONSTOR,
    ROCK = Constants.GOAL_BOMB,
    STEP = 10
}
