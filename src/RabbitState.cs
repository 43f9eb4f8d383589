/*
 * Holds the rabbit's current movement state: SetState ends the old state before starting the new
 * one, and StateUpdate forwards each frame to whichever state is current.
 */
using UnityEngine;

public class RabbitStateContext
{
    private IRabbitState RabbitState;

    public void SetState(IRabbitState rabbitState)
    {
        if (RabbitState != null)
        {
            RabbitState.StateEnd();
        }
        RabbitState = rabbitState;
        RabbitState.StateStart();
    }

    public void StateUpdate()
    {
        // SetState must have run at least once before this is called.
        RabbitState.StateUpdate();
    }
}
/// <summary>
/// Base for rabbit states, binding each state object to the rabbit it moves.
/// </summary>
public abstract class IRabbitState
{
    protected Rabbit Rabbit;

    public abstract void StateStart();

    public abstract void StateUpdate();

    public abstract void StateEnd();

    public IRabbitState(Rabbit rabbit)
    {
        Rabbit = rabbit;
    }
}
