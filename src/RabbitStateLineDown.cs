/*
 * Moves the rabbit straight toward (-4.6, -2.7), the start of the lower circle, at Speed units per
 * second while facing 180°, then switches to CircleDown on arrival.
 */
using UnityEngine;

public class RabbitStateLineDown : IRabbitState
{
    private Vector3 Target = new Vector3(-4.6f, -2.7f);

    public RabbitStateLineDown(Rabbit rabbit)
        : base(rabbit)
    {
    }

    public override void StateStart()
    {
        Rabbit.NowState = RabbitStateNow.LineDown;
    }

    public override void StateUpdate()
    {
        // MoveTowards lands exactly on the target once the remaining distance fits in one step,
        // and Unity's Vector3 equality also accepts tiny differences.
        if (Rabbit.transform.position == Target)
        {
            Rabbit.SetState(RabbitStateNow.CircleDown);
        }
        else
        {
            Rabbit.TransformRabbit.position = Vector3.MoveTowards(Rabbit.TransformRabbit.position, Target, Rabbit.Speed * Time.deltaTime);
            Rabbit.TransformRabbit.rotation = Quaternion.Euler(0f, 0f, 180f);
        }
    }

    public override void StateEnd()
    {
    }
}
