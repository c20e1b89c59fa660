/*
 * Swaps the active boss for one described by a BossConfig entry. It despawns Boss.Instance through
 * KSpawnPool and spawns the configured prefab at the entry's offset with no rotation.
 */
using UnityEngine;

public class KBossManager : MonoBehaviour {
    public static KBossManager Instance;

    [System.Serializable]
    public class BossConfig
    {
        // 初始化偏移
        public Vector3 initOffset;
        
        public GameObject bossPrefab;  // Boss不一定通过AssetManager加载，所以在这里暴露给外部设置

    }


    public BossConfig[] bossConfigs;

    // 对外部提供一个全局静态实例
	void Awake() {
        Instance = this; 
	}

    // 已有Boss时，替换为某个主题的Boss
    public void SetTheme(int index)
    {
        // Replaces only an existing boss; when there is none, nothing is spawned.
        if(Boss.Instance)
        {
            BossConfig theme = bossConfigs[index];
            KSpawnPool.Despawn<Boss>(Boss.Instance);
            KSpawnPool.Spawn(theme.bossPrefab, theme.initOffset, Quaternion.identity);
        }
    }

    // 根据index删除原来的Boss并且生成新的Boss预制
    public void SetBoss(int index)
    {
        // The config is looked up before the boss check, so an out-of-range index throws before
        // anything is despawned.
        BossConfig boss = bossConfigs[index];
        if (Boss.Instance)
        {
            KSpawnPool.Despawn<Boss>(Boss.Instance);
        }
        KSpawnPool.Spawn(boss.bossPrefab, boss.initOffset, Quaternion.identity);
    }

    // 删除原来的Boss并且生成第一个配置的Boss
    public void SetBoss(string level)
    {
        // level is not used: the first config is always spawned, and an empty bossConfigs array
        // throws.
        BossConfig boss = bossConfigs[0];
        if (Boss.Instance)
        {
            KSpawnPool.Despawn<Boss>(Boss.Instance);
        }
        KSpawnPool.Spawn(boss.bossPrefab, boss.initOffset, Quaternion.identity);
    }
}
