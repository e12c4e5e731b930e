using UnityEngine;
using System.Collections;

public enum ConversationCharacter {
	Blossom, Bubbles, Buttercup, Professor, Mayor, Mojo
}

public enum AvatarPosition {
	LEFT, RIGHT
}

/// <summary>
/// Plays a conversation (Resources/Conversations/&lt;id&gt;) in a speech bubble
/// (Resources/Prefabs/GUI/DialogueBubble).
/// </summary>
public static class DialogueSystem {

	public const string CONVERSATIONS_PATH = "Conversations/";
	public const string BUBBLE_PATH = "Prefabs/GUI/DialogueBubble";

	/// <summary>
	/// Waits delay seconds, then shows each item in turn until an end item (which is not shown),
	/// and removes the bubble after its outro. The bubble's typing runs on runner.
	/// </summary>
	public static IEnumerator Play (string conversationId, MonoBehaviour runner, Transform parent, float delay) {
		if (delay > 0f) {
			yield return new WaitForSeconds(delay);
		}

		Conversation conversation = Resources.Load<Conversation>(CONVERSATIONS_PATH + conversationId);
		if (conversation == null) {
			Debug.LogWarning("No conversation " + conversationId);
			yield break;
		}

		GameObject bubbleObject = Object.Instantiate(Resources.Load<GameObject>(BUBBLE_PATH));
		bubbleObject.transform.parent = parent;
		bubbleObject.transform.localPosition = Vector3.zero;
		DialogueBubble bubble = bubbleObject.GetComponent<DialogueBubble>();

		bubble.PlayIntro();
		while (bubble.IsPlaying()) {
			yield return null;
		}

		foreach (ConversationItem item in conversation.items) {
			if (item.isEnd) {
				break;
			}
			bubble.character = item.character;
			bubble.UpdateMessageBoxForCharacter();
			bubble.SetText(string.IsNullOrEmpty(item.key) ? item.message : Language.Get(item.key, "DIALOGUE"));
			bubble.PlayMsgIntroAnim();
			yield return runner.StartCoroutine(bubble.Print());
			bubble.PlayMsgIdleAnim();
			yield return new WaitForSeconds(item.nextItemDelay);
		}

		bubble.PlayOutro();
		while (bubble.IsPlaying()) {
			yield return null;
		}
		Object.Destroy(bubbleObject);
	}
}
