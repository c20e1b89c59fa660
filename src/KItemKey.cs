/*
 * Item that sets a PlayerPrefs flag under key while enabled and deletes it when disabled.
 */
using UnityEngine;

public class KItemKey : KItem
{
    public string key;

    protected override void OnEnable()
    {
        base.OnEnable();
        PlayerPrefs.SetInt(key, 1);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        PlayerPrefs.DeleteKey(key);
    }
}
