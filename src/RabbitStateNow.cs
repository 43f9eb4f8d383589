/// <summary>
/// Run states for dogs and for the rabbit; only the dog states include MoveIn.
/// </summary>
public enum DogeRunStateNow
{
    Idle,
    MoveIn,
    LineUp,
    CircleUp,
    LineDown,
    CircleDown,
}

public enum RabbitStateNow
{
    Idle,
    LineUp,
    CircleUp,
    LineDown,
    CircleDown,
}
