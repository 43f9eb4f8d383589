/*
 * Moves the rabbit along the upper half of a circle of radius 4.6 centred at (0, 3.2), from the
 * right end over the top to the left end. When it drops below y = 3.2, it hands over to LineDown.
 * Only the y value of Target is compared.
 */
using UnityEngine;

public class RabbitStateCircleUp : IRabbitState
{
    private float Speed;

    private float Angle;

    private Vector3 Target = new Vector3(-4.6f, 3.2f);

    private Vector3 Center = new Vector3(0f, 3.2f);

    public RabbitStateCircleUp(Rabbit rabbit)
        : base(rabbit)
    {
    }

    public override void StateStart()
    {
        Rabbit.NowState = RabbitStateNow.CircleUp;
    }

    public override void StateUpdate()
    {
        if (Rabbit.TransformRabbit.position.y < Target.y)
        {
            Rabbit.SetState(RabbitStateNow.LineDown);
        }
        else
        {
            // Gives the same angular speed as CircleDown: with Speed 10, π radians take 1.25 s.
            Speed = Mathf.PI * 2 / (5f / Rabbit.Speed * 5f);
            Angle += Speed * Time.deltaTime;
            float x = Center.x + Mathf.Cos(Angle) * 4.6f;
            float y = Center.y + Mathf.Sin(Angle) * 4.6f;
            Rabbit.TransformRabbit.position = Vector3.right * x + Vector3.up * y;
            Vector3 normalized = Vector3.Normalize(Rabbit.TransformRabbit.position - Center);
            // Vector3.Angle is unsigned, so the facing runs 0° at the right end, 90° at the top
            // and 180° at the left end.
            Rabbit.TransformRabbit.rotation = Quaternion.Euler(0f, 0f, Vector3.Angle(Vector3.right, normalized));
        }
    }

    public override void StateEnd()
    {
    }
}
