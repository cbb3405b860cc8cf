// Stand-in for the effect asset's scripts on the heroes' bullet and skill prefabs: a projectile
// flies straight ahead, or to the target FireProjectile names, from where Init(Transform) puts
// it; a strike lands on the point Init(Vector3) names. Hits come from their trigger colliders.
using UnityEngine;

public class EffectProjectile : MonoBehaviour
{
    public float _Speed = 30f;
    Transform _Target;

    public void Init(Transform from) => transform.position = from.position;
    public void FireProjectile(Transform target) => _Target = target;

    void FixedUpdate()
    {
        if (_Target != null) transform.position = Vector3.MoveTowards(transform.position, _Target.position, _Speed * Time.fixedDeltaTime);
        else transform.Translate(Vector3.forward * _Speed * Time.fixedDeltaTime);
    }
}

public class EffectStrike : MonoBehaviour
{
    public void Init(Vector3 point) => transform.position = point;
}
