/// <summary>
/// A UI element with one refresh hook, OnUpdateUI, which takes no arguments.
/// </summary>
public interface IFlexibleUIElement
{
	void OnUpdateUI();
}
