/*
 * Moves the rabbit straight toward (4.6, 3.2), the start of the upper circle, at Speed units per
 * second with no rotation. On arrival it switches to CircleUp, closing the loop LineUp, CircleUp,
 * LineDown, CircleDown.
 */
using UnityEngine;

public class RabbitStateLineUp : IRabbitState
{
    private Vector3 Target = new Vector3(4.6f, 3.2f);

    public RabbitStateLineUp(Rabbit rabbit)
        : base(rabbit)
    {
    }

    public override void StateStart()
    {
        Rabbit.NowState = RabbitStateNow.LineUp;
    }

    public override void StateUpdate()
    {
        if (Rabbit.transform.position == Target)
        {
            Rabbit.SetState(RabbitStateNow.CircleUp);
        }
        else
        {
            Rabbit.TransformRabbit.position = Vector3.MoveTowards(Rabbit.TransformRabbit.position, Target, Rabbit.Speed * Time.deltaTime);
            Rabbit.TransformRabbit.rotation = Quaternion.identity;
        }
    }

    public override void StateEnd()
    {
    }
}
