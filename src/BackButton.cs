/*
 * Leaves the current level when pressed, replacing the base click sound, and sets `_Phase` to 1 on
 * its own material copy.
 */
using UnityEngine;

public class BackButton : Button {

	protected override void OnButtonPressed() {
		GameController.Instance.LeaveLevel();
	}

	public override void Awake()
	{
		base.Awake();
		renderer.material.SetFloat("_Phase", 1);
	}

	public override void OnDestroy()
	{
		// Reading `renderer.material` gives this object its own material instance, so it is
		// destroyed here along with the button.
		DestroyImmediate(renderer.material);
		base.OnDestroy();
	}
}
