/// <summary>
/// Notified with the Shape that changed.
/// </summary>
public interface IShapeChangeHandler
{
	void OnShapeChanged(Shape shape);
}
