/// <summary>
/// Portrait plays Puzzle, landscape plays Action (see GameModeManager).
/// </summary>
public enum GameMode {
	Puzzle,
	Action
}
