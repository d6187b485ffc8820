/*
 * Spawns blotsCount blots of one color when the scene starts and parents them to this object. It
 * also draws the spawn circle as an editor gizmo, using the shape color when selected and the
 * particle color otherwise.
 */
using UnityEngine;

public class BlotSpawner : MonoBehaviour {
	public int blotsCount = 3;
	public LogicColor blotsColor = LogicColor.Green;
	public float spawnRadius = 0.3f;

	private void Start () {
		Object blotsRes = Resources.Load("Blot");
		for (int i = 0; i < blotsCount; ++i) {
			// Each blot lands at a random point inside a circle of spawnRadius around this
			// object's 2D position. With blotsCount 0, no blots are made.
			GameObject goBlot = Instantiate(blotsRes, Utils.ToVector2(transform.position) + Random.insideUnitCircle * spawnRadius, Quaternion.identity) as GameObject;
			goBlot.name = blotsColor + "Blot #" + i;
			goBlot.transform.parent = transform;
			BlotLogic blotLogic = goBlot.GetComponent<BlotLogic>();
			blotLogic.color = blotsColor;
		}
	}
	
	private void DrawCircleGizmo(Color color) {
		Gizmos.color = color;
		GL.PushMatrix();
		GL.MultMatrix(transform.localToWorldMatrix);
		Gizmos.DrawWireSphere(transform.position, spawnRadius);
		GL.PopMatrix();
	}

	private void OnDrawGizmosSelected() {
		DrawCircleGizmo(LogicColorUtils.ColorToShapeColor(blotsColor));
	}
	
	private void OnDrawGizmos() {
		DrawCircleGizmo(LogicColorUtils.ColorToParticleColor(blotsColor));
	}
}
