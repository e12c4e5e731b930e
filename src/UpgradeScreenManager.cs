using UnityEngine;

/// <summary>
/// The upgrade screen, loaded on top of the results.
/// </summary>
public class UpgradeScreenManager : MonoBehaviour
{
	/// <summary>
	/// The grade of the stage just finished, handed over by the results screen.
	/// </summary>
	public static string gradeString = "D";

	/// <summary>
	/// The next button: the results screen goes on to the next stage, the chapter select or the title.
	/// </summary>
	public void OnClickNext()
	{
		ResultScreen.instance.GoToNextLevel(true);
	}
}
