/*
 * Loading screen that shows a random guide picture, sets the player model walking and starts
 * loading the selected level asynchronously. Each frame it moves the progress bar and the model's
 * x position halfway toward the current load progress.
 */
using UnityEngine;
using System;

public class KLoading : MonoBehaviour
{
    public float objX;
    public UnityEngine.GameObject playerModel;
    public UISlider progressBar;
    public UITexture guide;
    public Texture []guideArr;

    float originX;
    Animator player;
    AsyncOperation loadAsync;
	void Start()
	{
        int num = UnityEngine.Random.Range(0,guideArr.Length);
        guide.mainTexture = guideArr[num];
		player = playerModel.GetComponentInChildren<Animator> ();
		p = playerModel.transform.localPosition;

		player.SetInteger(KPlayer.majorStateHash, (int)(KPlayer.PlayerState.Walk));
		originX = playerModel.transform.localPosition.x;
        if (KAssetManager.Instance)
        {
            KAssetManager.Instance.LoadAsset();
        }

        StartCoroutine(loadScene());
	}
    /// <summary>
    /// Target position for the model; only x changes, so y and z stay at their start values.
    /// </summary>
    Vector3 p;
    System.Collections.IEnumerator loadScene()
    {
        loadAsync = KLaunch.LoadLevelAsync(KLevelManager.Instance.loadLevel.levelName);
        yield return loadAsync;
    }

	void Update()
    {      
        if (loadAsync != null)
        {
			// x runs from the start position to objX with progress; with originX 0, objX 10 and
			// progress 0.4 the target is 4, and each frame closes half the remaining gap.
			p.x = (float)((objX - originX) * loadAsync.progress + originX);          
            progressBar.value = Mathf.Lerp(progressBar.value, loadAsync.progress, 0.5f);
			playerModel.transform.localPosition = Vector3.Lerp(playerModel.transform.localPosition, p, 0.5f);
        }
		else
        {
			// 暂时加假值显示效果
			p.x = (float)((objX - originX) * (float)Time.realtimeSinceStartup/50.0f + originX);     
            progressBar.value = Mathf.Lerp(progressBar.value, (float)Time.realtimeSinceStartup/50, 0.5f);
			playerModel.transform.localPosition = Vector3.Lerp(playerModel.transform.localPosition, p, 0.5f);
		}
    }
}
