/*
 * Lays out objects in a grid starting at the screen's upper-left corner, filling each row left to
 * right with columeCount objects. The spacing comes from the screen extents and the paddings.
 */
using UnityEngine;
using System.Linq;
public class GridAligner : MonoBehaviour, IFlexibleUIElement {

	public float leftPadding;
	public float rightPadding;
	public float topPadding;
	public float bottomPadding;
	public int rowCount;
	public int columeCount;

	public GameObject[] alignObjects;

	public void OnUpdateUI()
	{
		UIManager mg = Camera.main.GetComponent<UIManager>();
		// Spacing divides by columeCount - 1 and rowCount - 1, so each needs to be at least 2.
		float horizontalSpacing = (Mathf.Abs(mg.upperLeft.x + leftPadding) +
		                           Mathf.Abs(mg.upperRight.x - rightPadding)) / (columeCount - 1),
		      verticalSpacing = (Mathf.Abs(mg.upperLeft.y - topPadding) +
		                         Mathf.Abs(mg.lowerRight.y + bottomPadding)) / (rowCount - 1);
		for (int i = 0; i < alignObjects.Count(); i++)
		{
			GameObject current = alignObjects[i];
			current.transform.position = new Vector3(leftPadding + mg.upperLeft.x + horizontalSpacing * (i % columeCount), -topPadding + mg.upperLeft.y - verticalSpacing * (i / columeCount));
		}
	}
}
