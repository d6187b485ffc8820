/*
 * Loads the MainMenu scene when this button is pressed.
 */
using UnityEngine;

public class CreditsBack : Button {


	override protected void OnButtonPressed () {
		Application.LoadLevel("MainMenu");
	}
}
