/*
 * Spawns an effect and a model with golden materials as children. Then, for lifeDuration seconds,
 * it marks every KGoblin within radius of its position as died, and after that it despawns itself.
 * OnEnable resets the timer each time the pooled object is reused. The animator is set up in both
 * places: on the first enable Start has not yet created the model, so only Start's call takes
 * effect, while later re-enables rely on OnEnable.
 */
using UnityEngine;

public class GoblinDestroy : MonoBehaviour
{
    public float prefabSpeed = 4;
    public float radius;
    public float lifeDuration;
    public GameObject prefab;
    public Material goldenMaterial;
    public Vector3 scale;
    public GameObject fx;
    public Vector3 offset;

    float _lifeTimer;

    Animator animator;

    void OnEnable()
    {
        _lifeTimer = lifeDuration;

        SetAnimator();
    }

    void Start()
    {
        TransformUtils.Instantiate(fx, transform);

        var obj = TransformUtils.Instantiate(prefab, transform);

        animator = obj.GetComponent<Animator>();

        SetAnimator();

        obj.transform.localScale = scale;
        obj.transform.localPosition = offset;

        var clothes = obj.GetComponentsInChildren<Renderer>();

        foreach (Renderer clothe in clothes)
            clothe.material = goldenMaterial;
    }

    void FixedUpdate()
    {
        // Inside FixedUpdate, Time.deltaTime reports the fixed timestep.
        _lifeTimer -= Time.deltaTime;

        if (_lifeTimer <= 0)
        {
            KSpawnPool.Despawn(gameObject);
        }

        foreach (KGoblin goblin in KGoblin.allMonsters)
        {
            if (goblin.ContainPoint(transform.position, radius))
            {
                goblin.died = true;
            }
        }
    }

    void SetAnimator()
    {
        if (animator)
        {
            animator.SetInteger(KPlayer.majorStateHash, 1);

            animator.speed = prefabSpeed;
        }
    }
}
