/*
 * Runs Program.Main with stdin replaced by a script of commands and stdout captured in a
 * StringWriter, then checks the printed scene changes, object states, audio state and
 * unknown-input echo; a stage name that is not a member of Stage makes Main return 1.
 */
using System;
using System.IO;
using Xunit;

public class StartTests : PlayTest
{
	[Fact]
	public void TheStartPlaysInputLinesAndPrintsWhatWouldBeSeenAndHeard()
	{
		// The real console streams are kept so the finally block restores them even if Main
		// throws.
		TextReader stdin = Console.In;
		TextWriter stdout = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetIn(new StringReader(string.Join("\n",
			"swipe GameController/Board/DeathBall down", "wait 1", "show GameController/Board/BlueEnemy",
			"tilt 1 0 0", "wait 0.5", "show GameUI/InGame/PauseButtonGroup/PauseButton",
			"key 0", "show GameUI/InGame/AbilityBars/EverythingNiceBar/Bar/Fill",
			"tap GameUI/InGame/PauseButtonGroup/PauseButton", "show GameUI/PauseMenu/StageText",
			"tap GameUI/PauseMenu/MusicButton", "tap GameUI/PauseMenu/SfxButton", "tap GameUI/PauseMenu/Exit", "show ChapterSelect/Stage2/Lock", "fly away")));
		Console.SetOut(output);
		int exitCode;
		try
		{
			// The argument names the starting stage by its Stage member name, here stage 1-3.
			exitCode = Program.Main(new[] { "ID_01_03" });
		}
		finally
		{
			Console.SetIn(stdin);
			Console.SetOut(stdout);
		}
		string printed = output.ToString();

		Assert.Equal(0, exitCode);
		Assert.Contains("scene: Stage_1-3", printed);
		Assert.Contains("BlueEnemy: active, state Dizzy, clip Transition, grid (2, 3)", printed);
		Assert.Contains("PauseButton: active, sprite \"gui_pause-button-sugar\"", printed);
		Assert.Contains("Fill: active, sprite \"\", colour RGBA(1.000, 1.000, 1.000, 1.000), scale (1.0, 1.0, 1.0)", printed);
		Assert.Contains("StageText: active, text \"STAGE 3\"", printed);
		Assert.Contains("audio: music muted at 0.4, sfx muted at 1; playing music_action (Music)", printed);
		Assert.Contains("scene: ChapterSelect", printed);
		Assert.Contains("Stage2/Lock: active", printed);
		// An unrecognized line is echoed back and the run goes on to a normal exit code of 0.
		Assert.Contains("Unknown input: fly away", printed);
		// "ID_9" is not a Stage member, so Main returns 1.
		Assert.Equal(1, Program.Main(new[] { "ID_9" }));
	}
}
