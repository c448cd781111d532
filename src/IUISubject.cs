/// <summary>
/// Registers and removes observers by string name; exposes a notify call.
/// </summary>
public interface IUISubject
{
    void RegisterUIObserver(string name,IUIObserver uiobserver);
    void RemoveUIObserver(string name);
    void NotifayUIObserver();
}
