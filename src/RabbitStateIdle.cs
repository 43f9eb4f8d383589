/// <summary>
/// Only marks the rabbit as Idle; its update does nothing, so the rabbit stays in place until
/// another state is set.
/// </summary>
public class RabbitStateIdle : IRabbitState
{
    public RabbitStateIdle(Rabbit rabbit)
        : base(rabbit)
    {
    }

    public override void StateStart()
    {
        Rabbit.NowState = RabbitStateNow.Idle;
    }

    public override void StateUpdate()
    {
    }

    public override void StateEnd()
    {
    }
}
