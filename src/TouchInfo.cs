/// <summary>
/// Public-field holder of touch counters and flags, with ten fingerId slots.
/// </summary>
public class TouchInfo
{
    public int numberHandledTouches;
    public bool swallowsTouches;
    public int touchPriority;
    public bool isInMultiTouchMode;

    public int[] fingerId = new int[10];
}
