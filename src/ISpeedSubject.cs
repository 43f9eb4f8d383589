/// <summary>
/// Subject side: ISpeedObserver instances register here for speed notifications and unregister here
/// to stop them.
/// </summary>
public interface ISpeedSubject
{
    void Register(ISpeedObserver observer);
    void UnRegister(ISpeedObserver observer);
}
