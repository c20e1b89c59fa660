/*
 * Sets up the About screen when it wakes: registers itself as the shared NGUIController instance,
 * shows the configured version name, and shows the disclaimer only on one build variant.
 */
using UnityEngine;

public class AboutUIController : NGUIController
{
	public UILabel versionLabel;
    public GameObject disclaimerLabel;
	/// <summary>
	/// Return loads this scene name, so it must be set before Return is called.
	/// </summary>
	public static string incomeScene;

	public override void Awake()
	{
		base.Awake();

		NGUIController.instance = this;
		versionLabel.text = "v " + KConfig.Instance.versionName;
        if (KConfig.Instance.version == KConfig.versionEnum.androidDianxin)
        {
            disclaimerLabel.SetActive(true);
        }
        else
        {
            disclaimerLabel.SetActive(false);
        }
	}

	// Goes back to the scene the About screen was opened from.
	public override void Return()
	{
		Application.LoadLevel(incomeScene);
	}
}
