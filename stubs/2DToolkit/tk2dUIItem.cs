// Stand-in for 2D Toolkit's UI button. Press() is the host's call: a touch down, up and click on it.
using System;
using UnityEngine;

public class tk2dUIItem : MonoBehaviour
{
	public GameObject sendMessageTarget;
	public string SendMessageOnClickMethodName = "";

	public event Action OnDown;
	public event Action OnUp;
	public event Action OnClick;

	/// <summary>A disabled item or one on an inactive object takes no touch.</summary>
	public void Press()
	{
		if (!isActiveAndEnabled)
		{
			return;
		}
		if (OnDown != null) OnDown();
		if (OnUp != null) OnUp();
		if (OnClick != null) OnClick();
		if (sendMessageTarget != null && SendMessageOnClickMethodName != "")
		{
			sendMessageTarget.SendMessage(SendMessageOnClickMethodName);
		}
	}
}
