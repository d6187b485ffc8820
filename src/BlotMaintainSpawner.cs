/*
 * Keeps a fixed number of blots alive around this object. Awake loads the "Blot" resource and
 * spawns maintainBlotsCount of them, and the Check coroutine then refills the list every
 * spawnDelay seconds. Each blot is placed at a random point within spawnRadius of the spawner,
 * parented to it and given blotsColor. The gizmo methods draw that spawn circle in the editor.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BlotMaintainSpawner : MonoBehaviour
{
	private Object blotPrefab;

	public int maintainBlotsCount = 3;

	public LogicColor blotsColor = LogicColor.Green;

	public float spawnRadius = 0.3f;

	public float spawnDelay = 2.5f;

	private List<BlotLogic> blotList = new List<BlotLogic>();

	private int blotCounter = 1;

	private void Awake()
	{
		blotPrefab = Resources.Load("Blot");
		for (int i = 0; i < maintainBlotsCount; i++)
		{
			blotList.Add(SpawnBlot(blotsColor, spawnRadius));
		}
		StartCoroutine("Check");
	}

	private BlotLogic SpawnBlot(LogicColor color, float radius, string name)
	{
		GameObject blot = Object.Instantiate(blotPrefab, Utils.ToVector2(transform.position) + Random.insideUnitCircle * spawnRadius, Quaternion.identity) as GameObject;
		blot.name = name;
		blot.transform.parent = transform;
		BlotLogic blotLogic = blot.GetComponent<BlotLogic>();
		blotLogic.color = blotsColor;
		return blotLogic;
	}

	private BlotLogic SpawnBlot(LogicColor color, float radius)
	{
		// Names come out like "GreenBlot #1". The post-increment starts numbering at 1 and never
		// reuses a number within one spawner.
		return SpawnBlot(color, radius, color + "Blot #" + blotCounter++);
	}

	private IEnumerator Check()
	{
		yield return new WaitForSeconds(spawnDelay);
		while (true)
		{
			// A destroyed Unity object compares equal to null, so this drops blots destroyed since
			// the last pass. For example, a count of 3 with one destroyed leaves 2 entries, and
			// one replacement is spawned.
			blotList = blotList.Where((BlotLogic b) => b != null).ToList();
			int i = blotList.Count;
			while (i < maintainBlotsCount)
			{
				blotList.Add(SpawnBlot(blotsColor, spawnRadius));
				i++;
			}
			yield return new WaitForSeconds(spawnDelay);
		}
	}

	private void DrawCircleGizmo(Color color)
	{
		Gizmos.color = color;
		GL.PushMatrix();
		GL.MultMatrix(transform.localToWorldMatrix);
		Gizmos.DrawWireSphere(transform.position, spawnRadius);
		GL.PopMatrix();
	}

	private void OnDrawGizmosSelected()
	{
		DrawCircleGizmo(LogicColorUtils.ColorToShapeColor(blotsColor));
	}

	private void OnDrawGizmos()
	{
		DrawCircleGizmo(LogicColorUtils.ColorToParticleColor(blotsColor));
	}
}
