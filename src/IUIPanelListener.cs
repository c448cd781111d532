/// <summary>
/// Callbacks for panel display, with or without data, shut and refresh.
/// </summary>
public interface IUIPanelListener
{
	//UI显示回调
	void OnPanelDisplay ();

    void OnPanelDisplay(object data);

	//UI关闭回调
	void OnPanelShut ();

    void OnPanelRefersh();

}
