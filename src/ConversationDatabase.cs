/*
 * Holds choice data: a ChoiceList starts with three blank Choice entries, and each Choice carries
 * its text, the character it benefits, XP and harmony rewards, a next id and two face sprite
 * names.
 */
using System.Collections.Generic;
using System;

//===============================================================================
// Nested types
//===============================================================================

[Serializable]
public class ChoiceList {
	public List<Choice> choices;
	
	public ChoiceList () {
		choices = new List<Choice>{new Choice(), new Choice(), new Choice()};
	}
	
}

[Serializable]
public class Choice {
	public string text;
	public ConversationCharacter benefits;
	public int xpReward;
	public int harmonyReward;
	public string nextId;
	
	public string leftFaceSprite;
	public string rightFaceSprite;

}
