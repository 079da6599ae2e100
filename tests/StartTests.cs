using Xunit;

public class StartTests {
  [Fact]
  public void StartShowsTheTitle() {
    string prefs = Play.Start();
    string output = Play.Do("wait 6", "show");
    Assert.Contains("[audio] theme", output);
    Assert.Contains("\"Patchworks 2/4\"", output);
    Assert.Contains("ButtonPlay", output);
    Assert.Contains("ButtonOptions", output);
    Assert.Contains("ButtonAchievements", output);
    Assert.Contains("ButtonPlayer", output);
    Assert.Contains("\"0/4\"", output);
    Assert.DoesNotContain("ButtonJigsaw", output);
    Assert.DoesNotContain("Error", output);
  }
}
