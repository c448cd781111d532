/// <summary>
/// Callback receiving the UIKey whose item parent was clicked.
/// </summary>
public interface IUIKeyBoardEventListner
{
    void OnItemParentClick(UIKey key);
}
