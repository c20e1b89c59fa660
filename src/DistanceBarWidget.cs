/*
 * Progress bar for the distance sub-mode. It turns itself off in any other mode or when no game
 * mode exists, and otherwise fills the slider each frame with the distance covered.
 */
using UnityEngine;

public class DistanceBarWidget : MonoBehaviour
{
	public static	DistanceBarWidget		instance;

	public UISlider                         slider;
	public UISprite                         icon;
	public GameObject                       finishFX;

    // Use this for initialization
    void Start()
    {
		instance = this;

		if (KGameMode.Instance != null)
		{
			KGameMode.SubModeType subModeType = KGameMode.Instance.subModeType;

			if (subModeType != KGameMode.SubModeType.Distance)
				gameObject.SetActive(false);
			else
				Init();
		}
		else
			gameObject.SetActive(false);
    }
	
	// Update is called once per frame
	void Update()
	{
		// The 100 added to the requirement keeps the bar short of full at the goal. For example,
		// with 400 required, reaching 400 reads 0.8 and only 500 reads 1.0.
		slider.value = (float)KGameManager.Instance.gameDist / ((float)KGameMode.Instance.requiredDistance + 100);
    }

	private void Init()
	{
		icon.spriteName = KPlayerManager.Instance.majorPlayerKey;
		slider.value = 0;
	}

	public void PlayFX()
	{
		TransformUtils.Instantiate(finishFX, transform);
	}
}
