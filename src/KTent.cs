/*
 * When the main player first comes within radius plus the player's radius in x and y, the tent
 * scatters a random split of items, shrinks its basket and plays a use effect. Without KItemTent
 * it starts out used and shows the locked look, so it gives nothing.
 */
using UnityEngine;

public class KTent : MonoBehaviour
{
    public float radius;
    public Vector3[] offsets;

    public GameObject lockObj;
    public GameObject unlockObj;

    public GameObject basketObj;
    public GameObject useFxPrefab;

    bool _tentUsed;
    int _addCount;

    void GenerateItems(KGameMode.ItemInfo[] itemInfos, int totalCount)
    {
        int kindCount = itemInfos.Length;
        // The post-decrement sizes the array for every kind, then leaves kindCount one lower, so
        // only the earlier kinds draw random shares.
        int[] counts = new int[kindCount--];

        for (int i = 0; i < kindCount; i++)
        {
            counts[i] = Random.Range(0, totalCount);
            totalCount -= counts[i];
        }

        // The last kind takes the remainder, and kindCount is restored. For example, a total of 10
        // over three kinds might draw 4, then Range(0, 6) might draw 2, leaving 4.
        counts[kindCount++] = totalCount;

        for (int i = 0, j = 0; i < kindCount; i++)
        {
            var itemSet = KAssetManager.GetPrefabByName(itemInfos[i].category);

            for (int k = 0; k < counts[i]; k++)
            {
                // j counts items across all kinds, and items beyond the offsets list land at the
                // tent's origin.
                var off = offsets.Length > j ? offsets[j] : Vector3.zero;
                    
                KSpawnPool.Spawn(itemSet, transform.TransformPoint(off), Quaternion.identity);

                ++j;
            }
        }
    }

    void OnEnable()
    {
        _addCount = KItemTent.Instance ? KItemTent.Instance.addItemCount : 0;
        _tentUsed = !KItemTent.Instance;

        if (lockObj)
            lockObj.SetActive(!KItemTent.Instance);

        if (unlockObj)
        {
            unlockObj.SetActive(KItemTent.Instance);

            // This undoes the previous use's shrink for pooled reuse.
            if (basketObj)
                basketObj.transform.localScale = Vector3.one;
        }
    }

    void Update()
    {
        if (KPlayerMajor.Instance)
        {
            var player = KPlayerMajor.Instance;

            if (player && !_tentUsed)
            {
                var delta = (Vector2)(player.position - transform.position);
                
                if (delta.magnitude < (radius + player.radius))
                {
                    _tentUsed = true;

                    if (KGameMode.Instance)
                    {
                        var itemInfos = KGameMode.Instance.itemInfos;

                        if (itemInfos.Length > 0)
                        {
                            GenerateItems(itemInfos, _addCount);
                        }
                    }

                    if (basketObj)
                        iTween.ScaleTo(basketObj, new Vector3(0.1f, 0.1f, 0.1f), 0.6f);

                    if (useFxPrefab)
                        TransformUtils.Instantiate(useFxPrefab, transform);
                }
            }
        }
    }
}
