/*
 * Runs a one-blot level with a killer placed across the blot's path, then checks the death, the
 * counters, the first-blood achievement and the removal of the blot. Each case first stores saved
 * progress with a given death count, so the achievement is expected only when no blot had died
 * before.
 */
using System;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class BlotTests : World
{
	// A blot led from its spawner through a killer across its way at y = -4.
	[Theory]
	[InlineData("DeadZone", 0)]
	[InlineData("Saw", 4)]
	[InlineData("SpikeSide", 0)]
	public void AKillerKillsABlotThatReachesItAndTheBlotIsRemoved(string killer, int deadBefore)
	{
		// Seeds the saved progress as Base64 of the built progress bytes under the PROGRESS key.
		PlayerPrefs.SetString("PROGRESS", Convert.ToBase64String(LevelManager.BuildUserProgressBytes(new UserProgress { deadBlots = deadBefore })));
		GameController game = null;
		Load("tutorial-1", () =>
		{
			game = BuildLevel(1, 1, 1);
			GameObject go = killer == "SpikeSide" ? ObstacleTests.Line<SpikeSide>(new Vector3(0, -4, 0), new Vector2(-3, 0), new Vector2(3, 0)) : Make(killer, new Vector3(0, -4, 0));
			if (killer == "DeadZone")
			{
				BoxCollider2D box = go.AddComponent<BoxCollider2D>();
				(box.size, box.isTrigger) = (new Vector2(6, 0.5f), true);
				go.AddComponent<DeadZone>();
			}
			else if (killer == "Saw")
			{
				CircleCollider2D circle = go.AddComponent<CircleCollider2D>();
				(circle.radius, circle.isTrigger) = (0.5f, true);
				go.AddComponent<Saw>().SpriteXform = Make("Sprite", go.transform.position, go.transform).transform;
			}
		});
		Host.Run(0.2f);
		BlotLogic blot = game.blots[0];

		Touch(TouchPhase.Began, new Vector2(0, -2.5f));
		// The single touch above is all that leads the blot; the loop is capped at 300 steps, so a
		// blot that never dies fails the assertion instead of hanging.
		for (int i = 0; i < 300 && blot.state != BlotLogic.BlotState.Dead; i++)
			Host.Step();

		Assert.Equal(BlotLogic.BlotState.Dead, blot.state);
		Assert.Equal(Vector2.zero, blot.rigidbody2D.velocity);
		Assert.Equal(1, game.blotDead);
		Assert.Equal(deadBefore + 1, LevelManager.Instance.GetUserProgress().deadBlots);
		// Only the case with no earlier deaths reports first blood; with 4 earlier deaths it stays
		// unreported.
		Assert.Equal(deadBefore == 0, ((PlayGamesPlatform)Social.Active).ReportedProgress.ContainsKey("ACHIEVEMENT_ID_FIRST_BLOOD"));
		Assert.Contains(GA_Queue.Events, e => e.Name == "Blot Dead:tutorial-1");
		Host.Run(0.2f);
		// Unity's overloaded == makes a destroyed component equal null, so this checks the blot's
		// object was destroyed.
		Assert.True(blot == null);
		Assert.Empty(game.blots);
		Assert.Empty(Host.Errors);
	}
}
