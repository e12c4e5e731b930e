/*
 * Checks the dialogue bubble. It appears after the delay given to DialogueSystem.Play, types the
 * uppercased localized line a few letters at a time, shows the whole line while a touch is held,
 * and prints Arabic whole.
 */
using UnityEngine;
using Xunit;

public class DialogueTests : PlayTest
{
	[Fact]
	public void TheBubbleTypesALetterAtATimeUnlessTheTouchIsHeld()
	{
		LoadStage(Stage.ID_01_01);
		GameUI.instance.StartCoroutine(DialogueSystem.Play("TUTORIAL_MAYOR_FIRSTSTICKER", GameUI.instance, GameUI.instance.transform, 0.5f));
		Run(0.4f);
		// 0.4 s is 24 frames, which is still inside the 0.5 s delay.
		Assert.Null(GameUI.instance.GetComponentInChildren<DialogueBubble>());

		Run(1.2f);
		TMPro.TextMeshPro text = GameUI.instance.GetComponentInChildren<DialogueBubble>().messageTextMesh;
		string line = Language.Get("TUTORIAL_MAYOR_FIRSTSTICKER_1", "DIALOGUE").ToUpper();
		Assert.Equal(line, text.text);
		Assert.InRange(text.maxVisibleCharacters, 2, 10);
		Assert.Equal(new Color(155f / 255f, 0f, 144f / 255f), text.faceColor);

		Input.SetMouseButton(0, true);
		Run(0.1f);
		Assert.Equal(line.Length, text.maxVisibleCharacters);

		// Arabic is not typed out: the whole message shows at once.
		Input.SetMouseButton(0, false);
		Language.SetLanguage(LanguageCode.AR);
		// The finally block switches back to English even when an assertion fails.
		try
		{
			DialogueBubble bubble = GameUI.instance.GetComponentInChildren<DialogueBubble>();
			bubble.StartCoroutine(bubble.Print());
			Run(FRAME);
			Assert.Equal(text.text.Length, text.maxVisibleCharacters);
		}
		finally
		{
			Language.SetLanguage(LanguageCode.EN);
		}
	}
}
