/// <summary>
/// Observer side of speed changes: Notify gets true for a speed-up and false otherwise.
/// </summary>
public interface ISpeedObserver
{
    void Notify(bool isSpeedUp);
}
