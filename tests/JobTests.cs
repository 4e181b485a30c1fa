using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// One short test a job of the game, each run from the start (or the scene where the job
    /// starts) through the example host.
    /// </summary>
    public class JobTests
    {
        [Fact]
        public void Job01_Launch_ShowsSplashThenLoadsTitle()
        {
            var run = GameRun.Play("", "wait 1", "look", "wait 1.5", "look");
            Assert.Contains("scene: START", run.Look(1));
            Assert.Contains("ui: UI_START_SCENE", run.Look(1));
            Assert.Contains("scene: TITLE", run.Look(2));
            Assert.DoesNotContain("Exception", run.Output);
        }
    }
}
