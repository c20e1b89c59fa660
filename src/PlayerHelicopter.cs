/*
 * Helicopter player that passes lift input to its KPlayerControllerFlyman, toggles an input
 * effect, and gives an extra updraft when flying low over the terrain. The flyer is looked up in
 * Awake, so the liftInput accessors and Update need it to exist.
 */
using UnityEngine;

public class PlayerHelicopter : KPlayerMajor
{
    public float updraftSpeed;
    public float maxHeightAboveTerrainForInput;
    public ParticleSystem inputFxObj;

    KPlayerControllerFlyman m_flyer;

    public override float liftInput
    {
        get { return m_flyer.liftInput; }
        set
        {
            // The effect is touched only when the value changes: positive plays, zero or negative
            // stops.
            if (inputFxObj != null && m_flyer.liftInput != value)
            {
                if (value > 0)
                {
                    inputFxObj.Play(true);
                }
                else
                {
                    inputFxObj.Stop(true);
                }
            }
            m_flyer.liftInput = value;
        }
    }

    public override void TakeDamage(float speedImpact, KPlayer.DamageFlags damageFlags)
    {
        if (active)
        {
            // If detaching as a mount succeeds, the hit is absorbed with no damage event;
            // speedImpact and damageFlags are not used.
            if (TryDetachAsMount()) { return; }
            RaiseTakeDamageEvent();
        }
    }

    protected override void Awake()
    {
        base.Awake();
        m_flyer = GetComponent<KPlayerControllerFlyman>();
    }

    protected void Start()
    {
    }

    void Update()
    {
        // A limit of zero or less turns the updraft off.
        if (maxHeightAboveTerrainForInput > 0)
        {
            float groundHeight; Vector3 normal;
            if (KTerrain.GetTerrainForLayer(KTerrainLayer.kGame).GetGroundHeightAndNormal(transform.position.x, out groundHeight, out normal))
            {
                var heightAboveTerrain = transform.position.y - groundHeight;
                // Also true below the ground, where the height is negative.
                if (heightAboveTerrain < maxHeightAboveTerrainForInput)
                {
                    var liftFactor = 1f;
                    // For example, speed 10, input 1 and a 0.02 frame add 0.2 upward velocity.
                    m_flyer.velocity += new Vector3(0, updraftSpeed * m_flyer.liftInput * liftFactor * Time.deltaTime, 0);
                }
            }
        }
    }
}
