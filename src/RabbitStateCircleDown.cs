/*
 * Moves the rabbit along the lower half of a circle of radius 4.6 centred at (0, -2.7), from the
 * left end through the bottom to the right end. When it rises above y = -2.7, it hands over to
 * LineUp. A new object starts at Angle 0, which gives (-4.6, -2.7).
 */
using UnityEngine;

public class RabbitStateCircleDown : IRabbitState
{
    private float Speed;

    private float Angle;

    private Vector3 Target = new Vector3(4.6f, -2.7f);

    private Vector3 Center = new Vector3(0f, -2.7f);

    public RabbitStateCircleDown(Rabbit rabbit)
        : base(rabbit)
    {
    }

    public override void StateStart()
    {
        Rabbit.NowState = RabbitStateNow.CircleDown;
    }

    public override void StateUpdate()
    {
        if (Rabbit.TransformRabbit.position.y > Target.y)
        {
            Rabbit.SetState(RabbitStateNow.LineUp);
        }
        else
        {
            // Gives an angular speed of 2π divided by (25 / Rabbit.Speed); with Speed 10 that is
            // 2π / 2.5 rad/s, so the half circle takes 1.25 s.
            Speed = Mathf.PI * 2 / (5f / Rabbit.Speed * 5f);
            Angle += Speed * Time.deltaTime;
            float x = Center.x + Mathf.Cos(Angle) * -4.6f;
            float y = Center.y + Mathf.Sin(Angle) * -4.6f;
            Rabbit.TransformRabbit.position = Vector3.right * x + Vector3.up * y;
            Vector3 normalized = Vector3.Normalize(Rabbit.TransformRabbit.position - Center);
            // Faces 180° plus the unsigned angle between left and the radius: 180° at the left end
            // and 270° at the bottom.
            Rabbit.TransformRabbit.rotation = Quaternion.Euler(0f, 0f, 180f + Vector3.Angle(Vector3.left, normalized));
        }
    }

    public override void StateEnd()
    {
    }
}
