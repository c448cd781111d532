/// <summary>
/// Single Refresh callback for objects registered with an IUISubject.
/// </summary>
public interface IUIObserver
{
    void Refresh();
}
