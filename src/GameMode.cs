/// <summary>
/// Kinds of round; a Speed round is lost when its time runs out.
/// </summary>
public enum GameMode {
	Regular,
	Speed,
	Arcade
}
