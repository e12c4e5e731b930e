/*
 * Drives one speech bubble in a conversation. SetText styles the TextMeshPro for the current
 * language and stores the uppercased message hidden, and the Print coroutine then reveals it one
 * character at a time. UpdateMessageBoxForCharacter recolors the text and buttons and swaps the
 * bubble sprites for the assigned character, and the Play methods run named clips on the bubble's
 * Animation. Pause events subscribed in OnEnable set two flags that Print reads: one adds a wait
 * to each reveal step while paused, the other stops a held mouse button from skipping the text.
 */
using System.Collections;
using UnityEngine;
using TMPro;

public class DialogueBubble : MonoBehaviour {

	//===============================================================================
	// Properties
	//===============================================================================

	public Animation animator;

	/// <summary>
	/// Clip names set in the inspector; the Play methods pass them to animator.Play.
	/// </summary>
	[SerializeField] private string _introAnim;
	public string introAnim {
		get{ return _introAnim; }
	}

	[SerializeField] private string _outroAnim;
	public string outroAnim {
		get{ return _outroAnim; }
	}
	
	[SerializeField] private string _messageIntroAnim;
	public string messageIntroAnim {
		get{ return _messageIntroAnim; }
	}
	
	[SerializeField] private string _messageIdleAnim;
	public string messageIdleAnim {
		get{ return _messageIdleAnim; }
	}
	
	[SerializeField] private string _messageOutroAnim;
	public string messageOutroAnim {
		get{ return _messageOutroAnim; }
	}

	public tk2dSprite headSprite;
	public tk2dSprite messageBacking;
	
	[Tooltip("Speed for newly created messages (default: 0.03)")]
	public float printTextDelay = 0.03f;

	public TextMeshPro messageTextMesh;
	/// <summary>
	/// Taken in SetText from whatever the mesh shows at that moment, before Print assigns the new
	/// text.
	/// </summary>
	private Bounds _textBounds;
	/// <summary>
	/// Uppercased message stored by SetText; Print reads its length, so SetText must run before
	/// Print.
	/// </summary>
	private string _formattedText;

	public tk2dSprite nextButton;

	public tk2dSlicedSprite messageRight_Inside;
	public tk2dSlicedSprite messageRight_Outside;
	public tk2dSprite message_HeadBackingLeft;
	public tk2dSprite message_HeadBackingRight;

	/// <summary>
	/// Every sprite here gets the character's next-button sprite in UpdateMessageBoxForCharacter.
	/// </summary>
	public tk2dSprite[] message_ButtonSprites;

	public Transform rightAnchor;
	public Transform leftAnchor;
	
	public AudioClip printTextSound;
	private GameObject loopSoundObject;
	/// <summary>
	/// True between the Pause OnPauseDown and OnPauseUp events; while set, a held mouse button
	/// doesn't skip printing.
	/// </summary>
	private bool otherButtonDown;
	private bool isPaused;


	private ConversationCharacter _character;
	public ConversationCharacter character {
		get {
			return _character;
		}
		set {
			// Assigning the same character does nothing; the setter changes no visuals, so
			// UpdateMessageBoxForCharacter must be called afterwards.
			if (value == _character) { return; }
			
			_character = value;
		}
	}

	//===============================================================================
	// Unity methods
	//===============================================================================

	void Awake () {
		
		// Falls back to an Animation on this GameObject when none was assigned; the Play methods
		// skip silently if both are missing.
		if (animator == null) {
			animator = GetComponent<Animation>();
		}
	}

	//===============================================================================
	// Public methods
	//===============================================================================

	public void SetText (string newText) {

		// Resize auto font size min for korean because its gonna look mad small otherwise
		if (Language.CurrentLanguage () == LanguageCode.KO) {
			// Korean text gets a lower auto-size minimum (80 vs 120) and tighter line spacing (-18
			// vs -1).
			messageTextMesh.fontSizeMin = 80;
			messageTextMesh.lineSpacing = -18;
		}else{
			messageTextMesh.fontSizeMin = 120;
			messageTextMesh.lineSpacing = -1;
		}
				

		// All displayed text is uppercase; the mesh's text itself isn't changed until Print.
		newText = newText.ToUpper();
		
		_textBounds = messageTextMesh.bounds;
		_formattedText = newText;
		
		//setting it to 0 avoids vertex manipulation
		messageTextMesh.maxVisibleCharacters = 0;
	} // end SetText ()
	
	
	/// <summary>
	/// Sets the message box outline + button colors to reflect the current
	/// character.
	/// </summary>
	public void UpdateMessageBoxForCharacter () {
		// Each character is tested separately, and a value other than these six leaves the
		// previous styling in place. Color channels are 0–255 values divided by 255, e.g.
		// Blossom's red 230/255 ≈ 0.90.
		if (character == ConversationCharacter.Blossom) {
			Color blossomColor = new Color(230f/255f, 96f/255f, 69f/255f);
			messageTextMesh.faceColor = blossomColor;
			nextButton.color = blossomColor;
			messageRight_Inside.SetSprite("menu_dia-speech-blossom");
			messageRight_Outside.SetSprite("menu_dia-speech-blossom");
			message_HeadBackingLeft.SetSprite("menu_dia-borders-blossom");
			message_HeadBackingRight.SetSprite("menu_dia-borders-blossom");
			
			foreach (tk2dSprite msgButtonSprite in message_ButtonSprites) {
				msgButtonSprite.SetSprite("menu_dia-speech-next-blossom");
			}
		}
		if (character == ConversationCharacter.Bubbles) {
			Color bubblesColor = new Color(74f/255f, 97f/255f, 170f/255f);
			messageTextMesh.faceColor = bubblesColor;
			nextButton.color = bubblesColor;
			messageRight_Inside.SetSprite("menu_dia-speech-bubbles");
			messageRight_Outside.SetSprite("menu_dia-speech-bubbles");
			message_HeadBackingLeft.SetSprite("menu_dia-borders-bubbles");
			message_HeadBackingRight.SetSprite("menu_dia-borders-bubbles");
			
			foreach (tk2dSprite msgButtonSprite in message_ButtonSprites) {
				msgButtonSprite.SetSprite("menu_dia-speech-next-bubbles");
			}
		}
		if (character == ConversationCharacter.Buttercup) {
			Color buttercupColor = new Color(85f/255f, 135f/255f, 74f/255f);
			messageTextMesh.faceColor = buttercupColor;
			nextButton.color = buttercupColor;
			messageRight_Inside.SetSprite("menu_dia-speech-buttercup");
			messageRight_Outside.SetSprite("menu_dia-speech-buttercup");
			message_HeadBackingLeft.SetSprite("menu_dia-borders-buttercup");
			message_HeadBackingRight.SetSprite("menu_dia-borders-buttercup");
			
			foreach (tk2dSprite msgButtonSprite in message_ButtonSprites) {
				msgButtonSprite.SetSprite("menu_dia-speech-next-buttercup");
			}
		}
		if (character == ConversationCharacter.Professor) {
			Color professorColor = new Color(104f/255f, 143f/255f, 173f/255f);
			messageTextMesh.faceColor = professorColor;
			nextButton.color = professorColor;
			messageRight_Inside.SetSprite("menu_dia-speech-professor");
			messageRight_Outside.SetSprite("menu_dia-speech-professor");
			message_HeadBackingLeft.SetSprite("menu_dia-borders-professor");
			message_HeadBackingRight.SetSprite("menu_dia-borders-professor");
			
			foreach (tk2dSprite msgButtonSprite in message_ButtonSprites) {
				msgButtonSprite.SetSprite("menu_dia-speech-next-professor");
			}
		}
		if (character == ConversationCharacter.Mayor) {
			Color mayorPurpleColor = new Color(155f/255f, 0f/255f, 144f/255f);
			messageTextMesh.faceColor = mayorPurpleColor;
			nextButton.color = mayorPurpleColor;
			messageRight_Inside.SetSprite("menu_dia-speech-mayor");
			messageRight_Outside.SetSprite("menu_dia-speech-mayor");
			message_HeadBackingLeft.SetSprite("menu_dia-borders-mayor");
			message_HeadBackingRight.SetSprite("menu_dia-borders-mayor");
			
			foreach (tk2dSprite msgButtonSprite in message_ButtonSprites) {
				msgButtonSprite.SetSprite("menu_dia-speech-next-mayor");
			}
		}
		if (character == ConversationCharacter.Mojo) {
			Color mojoColor = new Color(147f/255f, 75f/255f, 123f/255f);
			messageTextMesh.faceColor = mojoColor;
			nextButton.color = mojoColor;
			messageRight_Inside.SetSprite("menu_dia-speech-mojo");
			messageRight_Outside.SetSprite("menu_dia-speech-mojo");
			message_HeadBackingLeft.SetSprite("menu_dia-borders-mojo");
			message_HeadBackingRight.SetSprite("menu_dia-borders-mojo");
			
			foreach (tk2dSprite msgButtonSprite in message_ButtonSprites) {
				msgButtonSprite.SetSprite("menu_dia-speech-next-mojo");
			}
		}
	}
	
	public IEnumerator Print () {
		int numChars = _formattedText.Length;
		int index = 0;
		
		// The full text goes into the mesh before revealing, so its layout is set up front and
		// only the visible count changes per step.
		messageTextMesh.text = _formattedText;
	
		//setting it to 0 avoids vertex manipulation
		messageTextMesh.maxVisibleCharacters = 0;
		
		if (loopSoundObject) {
			Destroy (loopSoundObject);
		}

		//typewriter-esque effect
		if (Language.CurrentLanguage () != LanguageCode.AR) {
			while (index < numChars) {
				// When paused, the step waits one extra end-of-frame and then still continues.
				if (isPaused) {
					yield return new WaitForEndOfFrame ();
				}
				
				// Holding mouse button 0 reveals the full text; index = numChars ends the loop
				// after the following wait.
				if (Input.GetMouseButton (0) && !otherButtonDown) {
					messageTextMesh.text = _formattedText;
					index = numChars;
					
					messageTextMesh.maxVisibleCharacters = index;
					
				} else {
					// Otherwise one more character shows per printTextDelay of scaled time: a
					// 40-character message at 0.03 takes at least 1.2 seconds.
					index++;
					messageTextMesh.maxVisibleCharacters = index;
				}
				yield return new WaitForSeconds(printTextDelay);
			}
			
			if (loopSoundObject) {
				Destroy (loopSoundObject);
			}
		}else{
			messageTextMesh.text = _formattedText;
			messageTextMesh.maxVisibleCharacters = numChars;
		}
		
	} // end Print ()

	void OnEnable () {
		// Pause.instance must exist when the bubble is enabled; OnDisable removes the same three
		// handlers so they don't outlive the bubble.
		Pause.instance.OnPause += HandleOnPause;
		Pause.instance.OnPauseDown += HandleOnPauseDown;
		Pause.instance.OnPauseUp += HandleOnPauseUp;
	}

	void OnDisable () {
		Pause.instance.OnPause -= HandleOnPause;
		Pause.instance.OnPauseDown -= HandleOnPauseDown;
		Pause.instance.OnPauseUp -= HandleOnPauseUp;
	}

	void HandleOnPause (bool paused) {
		isPaused = paused;
	}

	void HandleOnPauseDown() {
		otherButtonDown = true;
	}
	
	void HandleOnPauseUp() {
		otherButtonDown = false; 
	}

	/// <summary>
	/// Each Play method starts its clip through Animation.Play, which stops other clips playing in
	/// the same layer.
	/// </summary>
	public void PlayOutro () {
		if (animator) {
			animator.Play (_outroAnim);
		}
	}
	
	public void PlayIntro () {
		if (animator) {
			animator.Play (_introAnim);
		}
	} // end PlayIntro ()
	
	public void PlayMsgIntroAnim () {
		if (animator) {
			animator.Play(_messageIntroAnim);
		}
	} // end PlayMsgIntroAnim ()

	public void PlayMsgIdleAnim () {
		if (animator) {
			animator.Play(_messageIdleAnim);
		}
	} // end PlayMsgIdleAnim ()

	public void PlayMsgOutroAnim () {
		if (animator) {
			animator.Play(_messageOutroAnim);
		}
	} // end PlayMsgOutroAnim ()
	
	/// <summary>
	/// Reports false when there is no Animation, as if every clip had finished.
	/// </summary>
	public bool IsPlaying () {
		if (animator) {
			return animator.isPlaying;
		}
		return false;
	} // end IsPlaying ()
	
} // end DialogueBubble
