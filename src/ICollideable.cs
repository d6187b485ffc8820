/// <summary>
/// Handler for the ColliderWithBlot message that BlotLogic broadcasts to objects its sweep hits.
/// </summary>
public interface ICollideable
{
	void ColliderWithBlot(BlotColliderResult param);
}
