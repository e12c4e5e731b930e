/*
 * Defines the serialized data for a conversation asset: a Conversation ScriptableObject holds an
 * ordered list of ConversationItem entries and a screen-tint flag. Each item carries its type,
 * message, speaker, avatar side, sprite names and audio clip, and choice lists also carry their
 * Choice options. An item's type is fixed when it is constructed and decides whether a choice list
 * is allocated.
 */
using System.Collections.Generic;
using System;

//===============================================================================
// Conversation
//===============================================================================

[Serializable]
public class Conversation : UnityEngine.ScriptableObject {

	//===============================================================================
	// Properties
	//===============================================================================

	public List<ConversationItem> items = new List<ConversationItem>();

	public bool tintScreen = true;
}

[Serializable]
public class ConversationItem {

	//===============================================================================
	// Properties
	//===============================================================================

	[UnityEngine.SerializeField] private ConversationItemType _type;
	
	public ConversationItemType type {
		// Read-only; _type is set only by the constructor or by Unity's deserialization.
		get{ return _type; }
	}
	
	public string id;
	public string message = string.Empty;
	public string key = string.Empty;
	public bool isEnd = false;
	public float nextItemDelay = 3;

	public ConversationCharacter character;
	public AvatarPosition position = AvatarPosition.LEFT;
	public string bodySpriteName;
	public string faceSpriteName;
	public string poseSpriteName;
	public UnityEngine.AudioClip clip;
	public List<Choice> choices;

	public string otherFaceSpriteName;
	public ConversationCharacter otherCharacter;
	
	//===============================================================================
	// Constructor
	//===============================================================================

	public ConversationItem (ConversationItemType type) {
		_type = type;
		
		// Only ChoiceList allocates choices; Dialogue and Info items keep a null list, so check
		// before reading it.
		switch (type) {
		case ConversationItemType.Dialogue:
			break;
		case ConversationItemType.ChoiceList:
			// Three blank choices, matching ChoiceList's constructor.
			choices = new List<Choice>{new Choice(), new Choice(), new Choice()};
			break;
		}

	} // end ConversationItem ()
}

/// <summary>
/// Standalone dialogue line holding a subset of ConversationItem's fields, without a type, id or
/// choices.
/// </summary>
[Serializable]
public class Dialogue {

	//===============================================================================
	// Properties
	//===============================================================================

	public string message = string.Empty;
	public ConversationCharacter character;
	public AvatarPosition position = AvatarPosition.LEFT;
	public string faceSpriteName;
	public string poseSpriteName;
	public UnityEngine.AudioClip clip;
}


public enum ConversationItemType {
	Dialogue,
	ChoiceList,
	Info
}
