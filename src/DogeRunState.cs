/*
 * Runs each dog around a closed track as a state machine. DogeRunStateContext holds one state,
 * ends the old one before starting the next, and forwards StateUpdate from DogeRun.UpdateDo.
 * MoveIn walks to (4.6, 3.2). From there CircleUp arcs over the top to (-4.6, 3.2), LineDown drops
 * to (-4.6, -2.7), CircleDown arcs under the bottom to (4.6, -2.7), and LineUp climbs back to
 * repeat the loop. Each state switches itself through DogeRun.SetState, and each constructor
 * writes DogeRun.Now.
 */
using UnityEngine;
using DG.Tweening;

public class DogeRunStateContext
{
    private IDogeRunState DogeRunState;

    public DogeRunStateContext() { }

    /// <summary>
    /// The old state's StateEnd runs before the new state's StateStart; MoveIn uses its end step to
    /// apply the current speed.
    /// </summary>
    public void SetState(IDogeRunState dogeRunState)
    {
        if (DogeRunState != null)
        {
            // States switch from inside their own StateUpdate, so StateEnd and the next StateStart
            // run nested in that call. Each shown update makes the switch its last step.
            DogeRunState.StateEnd();
        }
        DogeRunState = dogeRunState;

        DogeRunState.StateStart();
    }

    public void StateUpdate()
    {
        // Assumes SetState has already run; with no state yet, this dereferences null.
        DogeRunState.StateUpdate();
    }
}

/// <summary>
/// Base for the states; holds the owning dog that each state moves and switches.
/// </summary>
public abstract class IDogeRunState
{
    protected DogeRun DogeRun;

    public abstract void StateStart();
    public abstract void StateUpdate();
    public abstract void StateEnd();

    public IDogeRunState(DogeRun dogeRun)
    {
        DogeRun = dogeRun;
    }
}

#region Idle
public class DogeRunStateIdle : IDogeRunState
{
    public DogeRunStateIdle(DogeRun dogeRun) : base(dogeRun)
    {
        // Now is set at construction, so it already names the new state while the old state's
        // StateEnd runs.
        DogeRun.Now = DogeRunStateNow.Idle;
    }

    public override void StateStart()
    {

    }

    public override void StateUpdate()
    {

    }

    public override void StateEnd()
    {

    }
}
#endregion

#region MoveIn
public class DogeRunStateMoveIn : IDogeRunState
{
    private Vector3 Target = new Vector3(4.6f, 3.2f);
    /// <summary>
    /// The entry walk moves at a fixed 5 units per second, unaffected by boosts, toward the right
    /// end of the top arc.
    /// </summary>
    private float MoveInSpeed = 5;
    public DogeRunStateMoveIn(DogeRun dogeRun) : base(dogeRun)
    {
        DogeRun.Now = DogeRunStateNow.MoveIn;
    }

    public override void StateStart()
    {

    }

    public override void StateUpdate()
    {
        // MoveTowards lands exactly on Target once it is within one step, so this equality check
        // ends the walk instead of the dog overshooting.
        if (DogeRun.transform.position == Target)
        { 
            DogeRun.SetState(DogeRunStateNow.CircleUp);
        }
        else
        {
            DogeRun.TransformDogeRun.position = Vector3.MoveTowards(DogeRun.TransformDogeRun.position, Target, MoveInSpeed * Time.deltaTime);
            DogeRun.TransformDogeRun.rotation = Quaternion.identity;
        }
    }

    public override void StateEnd()
    {
        DogeRun.CheckSpeedUp();
    }
}
#endregion

#region LineUp
public class DogeRunStateLineUp : IDogeRunState
{
    private Vector3 Target = new Vector3(4.6f, 3.2f);

    public DogeRunStateLineUp(DogeRun dogeRun) : base(dogeRun)
    {
        DogeRun.Now = DogeRunStateNow.LineUp;
    }

    public override void StateStart()
    {

    }

    public override void StateUpdate()
    {
        if (DogeRun.transform.position == Target)
        {
            DogeRun.SetState(DogeRunStateNow.CircleUp);
        }
        else
        {
            // Uses the boosted DogeRun.Speed, unlike MoveIn, so click and speed-up boosts show on
            // the straights.
            DogeRun.TransformDogeRun.position = Vector3.MoveTowards(DogeRun.TransformDogeRun.position, Target, DogeRun.Speed * Time.deltaTime);
            DogeRun.TransformDogeRun.rotation = Quaternion.identity;
        }
    }

    public override void StateEnd()
    {

    }
}
#endregion

#region CircleUp
public class DogeRunStateCircleUp : IDogeRunState
{
    private float Speed;
    private float Angle;
    private Vector3 Target = new Vector3(-4.6f, 3.2f);
    private Vector3 Center = new Vector3(0,3.2f);
    private float Radius = 4.6f;

    public DogeRunStateCircleUp(DogeRun dogeRun) : base(dogeRun)
    {
        DogeRun.Now = DogeRunStateNow.CircleUp;
    }

    public override void StateStart()
    {

    }

    public override void StateUpdate()
    {
        // The arc ends as soon as y dips below 3.2, just past the left end. LineDown then absorbs
        // the small leftover offset on its way to (-4.6, -2.7).
        if (DogeRun.TransformDogeRun.position.y < Target.y)
        {
            DogeRun.SetState(DogeRunStateNow.LineDown);
        }
        else
        {
            RotateAround();
        }
    }

    private void RotateAround() 
    {
        //角度 = 弧得 / 半徑
        float _Radian = DogeRun.Speed * Time.deltaTime / Radius;
        DogeRun.TransformDogeRun.RotateAround(Center, DogeRun.TransformDogeRun.forward, Mathf.Rad2Deg * _Radian);
    }

    private void RunAroundCenter()
    {
        Speed = Mathf.PI * 2 / (5.5f / DogeRun.Speed * 5.5f);

        Angle = Angle + Speed * Time.deltaTime;

        float x = Center.x + Mathf.Cos(Angle) * Radius;
        float y = Center.y + Mathf.Sin(Angle) * Radius;
        DogeRun.TransformDogeRun.position = Vector3.right * x + Vector3.up * y;

        Vector3 _Dir = Vector3.Normalize(DogeRun.TransformDogeRun.position - Center);
        float _Angle = Vector3.Angle(Vector3.right, _Dir);
        DogeRun.TransformDogeRun.rotation = Quaternion.Euler(0, 0, _Angle);
    }

    public override void StateEnd()
    {

    }
}
#endregion 

#region LineDown
public class DogeRunStateLineDown : IDogeRunState
{
    private Vector3 Target = new Vector3(-4.6f, -2.7f);

    public DogeRunStateLineDown(DogeRun dogeRun) : base(dogeRun)
    {
        DogeRun.Now = DogeRunStateNow.LineDown;
    }

    public override void StateStart()
    {
    }

    public override void StateUpdate()
    {
        if (DogeRun.transform.position == Target)
        {
            DogeRun.SetState(DogeRunStateNow.CircleDown);
        }
        else
        {
            DogeRun.TransformDogeRun.position = Vector3.MoveTowards(DogeRun.TransformDogeRun.position, Target, DogeRun.Speed * Time.deltaTime);
            // Faces the dog down the left straight; LineUp resets the rotation to identity for the
            // climb.
            DogeRun.TransformDogeRun.rotation = Quaternion.Euler(0, 0, 180);
        }
    }

    public override void StateEnd()
    {
    }
}
#endregion

#region CircleDown
public class DogeRunStateCircleDown : IDogeRunState
{
    private float Speed;
    private float Angle;
    private Vector3 Target = new Vector3(4.6f, -2.7f);
    private Vector3 Center = new Vector3 (0, -2.7f); 
    private float Radius = 4.6f;

    public DogeRunStateCircleDown(DogeRun dogeRun) : base(dogeRun)
    {
        DogeRun.Now = DogeRunStateNow.CircleDown;
    }

    public override void StateStart()
    {

    }

    public override void StateUpdate()
    {
        // Mirror of CircleUp: ends once y rises above -2.7, just past the right end, and hands
        // over to LineUp.
        if (DogeRun.TransformDogeRun.position.y > Target.y)
        {
            DogeRun.SetState(DogeRunStateNow.LineUp);
        }
        else
        {
            RotateAround();
        }
    }

    private void RotateAround()
    {
        //角度 = 弧得 / 半徑
        float _Radian = DogeRun.Speed * Time.deltaTime / Radius;
        DogeRun.TransformDogeRun.RotateAround(Center, DogeRun.TransformDogeRun.forward, Mathf.Rad2Deg * _Radian);
    }

    private void RunAroundCenter()
    {
        Speed = Mathf.PI * 2 / (5.5f / DogeRun.Speed * 5.5f);

        Angle = Angle + Speed * Time.deltaTime;

        float x = Center.x + Mathf.Cos(Angle) * -Radius;
        float y = Center.y + Mathf.Sin(Angle) * -Radius;
        DogeRun.TransformDogeRun.position = Vector3.right * x + Vector3.up * y;

        Vector3 _Dir = Vector3.Normalize(DogeRun.TransformDogeRun.position - Center);
        float _Angle = Vector3.Angle(Vector3.left, _Dir);    //判斷兩個vector間夾的角度
        DogeRun.TransformDogeRun.rotation = Quaternion.Euler(0,0, 180 + _Angle);
    }

    public override void StateEnd()
    {

    }
}
#endregion 
