/*
 * Loads a level and checks touch routing through its effects. Tapping the menu button pauses the
 * game, the sound button works while paused, and an empty tap resumes. The game follows only its
 * first finger, and a touch that began on the game does not press the menu button when it ends
 * there.
 */
using UnityEngine;
using Xunit;

public class TouchDispatcherTests : World
{
	// Delegates of a level: buttons (priority 0, swallowing), the in-game menu (10, swallowing)
	// and the game (6000, not swallowing, one finger).
	[Fact]
	public void TouchesGoByPriorityToTheirClaimantsAndStopAtASwallower()
	{
		GameController game = null;
		Load("tutorial-1", () => game = BuildLevel(0, 1, 1));
		Host.Run(0.2f);
		Vector2 menuButton = new Vector2(-5, 9), soundButton = new Vector2(-3, 0);

		Tap(menuButton);
		Assert.Equal(0f, Time.timeScale);
		Tap(soundButton);
		Assert.False(SoundManager.Instance.IsSoundEnable());
		Assert.Equal(0f, Time.timeScale);
		Tap(Vector2.zero);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(game.mainPoint == null);

		Touch(TouchPhase.Began, Vector2.zero);
		// A second finger begins while the first is held; mainPoint stays at the first finger's
		// position at the origin.
		Host.SetTouches(new Touch(0, Camera.main.WorldToScreenPoint(Vector2.zero), TouchPhase.Stationary),
			new Touch(1, Camera.main.WorldToScreenPoint(new Vector2(2, -2)), TouchPhase.Began));
		Host.Step();
		Assert.Equal(Vector3.zero, game.mainPoint.transform.position);
		// This touch began on the game, which does not swallow it, yet ending over the menu button
		// leaves timeScale at 1.
		Touch(TouchPhase.Moved, menuButton);
		Touch(TouchPhase.Ended, menuButton);
		Assert.Equal(1f, Time.timeScale);

		Assert.Empty(Host.Errors);
	}
}
