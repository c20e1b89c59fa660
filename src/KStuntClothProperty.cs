/*
 * Waits until the main player exists, then applies its clothes bonuses once. It copies
 * extraScoreIncrease into clothScoreCombo, scales the runner's jump impulses and top speed, and
 * widens the magnet's collect radius.
 */
using UnityEngine;

public class KStuntClothProperty : KStunt
{
    public static KStuntClothProperty Instance;
    bool _findProtagonist = false;
    void Start()
    {
        // Start also publishes this component as the shared Instance.
        Instance = this;
    }

        void Update()
        {
            // The flag makes the bonuses one-shot, so the multipliers don't compound on every
            // frame.
            if (_findProtagonist == false)
            {
                KPlayerMajor mainPlayer = KPlayerManager.mainPlayer;
                if (mainPlayer != null)
                {
                    clothScoreCombo = mainPlayer.playerCloth.clothesInfo.extraScoreIncrease;

                    KPlayerControllerRunner playerControllerRunner = mainPlayer.GetComponent<KPlayerControllerRunner>();

                    if (playerControllerRunner)
                    {
                        // The scaling is multiplicative; for example, jumpIncrease 0.1 turns an
                        // impulse of 10 into 11.
                        playerControllerRunner.jumpImpulseMin = playerControllerRunner.jumpImpulseMin * (1.0f + mainPlayer.playerCloth.clothesInfo.jumpIncrease);
                        playerControllerRunner.jumpImpulseMax = playerControllerRunner.jumpImpulseMax * (1.0f + mainPlayer.playerCloth.clothesInfo.jumpIncrease);
                        playerControllerRunner.speedMax = playerControllerRunner.speedMax * (1.0f + mainPlayer.playerCloth.clothesInfo.speedMaxIncrease);
                        // The magnet radius only grows when a runner controller is found.
                        KFuncMagnet.Instance.collectRadius += mainPlayer.playerCloth.clothesInfo.attractRadiusIncrease;
                    }
                    _findProtagonist = true;
                }
            }
        }
}
