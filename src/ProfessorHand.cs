using UnityEngine;

/// <summary>
/// The professor's pointing hand in the game UI.
/// </summary>
public class ProfessorHand : MonoBehaviour
{
}
