using System.Text;
using UnityEngine;
using Xunit;

public class PlayLevelTests : World
{
	[Fact]
	public void DraggingTheBlotsIntoTheHoleFinishesTheLevelAndOpensTheNext()
	{
		Host.AddScene("tutorial-2", null);
		GameController game = null;
		Load("tutorial-1", () => game = BuildLevel(3, 2, 3));
		Host.Run(0.5f);

		DragBlotsIn(game);

		Assert.Equal(3, game.blotCollected);
		Assert.Equal(GameController.State.FinishedPerfect, game.state);
		UserProgress saved = LevelManager.BuildUserProgress(PlayerPrefs.GetString("PROGRESS"));
		Assert.True(saved.GetCategory("categ_1").LevelProgresses[0].isPerfect);
		Assert.True(saved.GetCategory("categ_1").LevelProgresses[1].isOpen);
		Assert.Empty(Host.Errors);
		Tap(new Vector2(0, 0));
		Assert.Equal("tutorial-2", Application.loadedLevelName);
	}
}
