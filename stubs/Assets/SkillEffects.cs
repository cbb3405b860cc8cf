// Stand-in for the effect asset's scripts on the heroes' bullet and skill prefabs: blank effects
// that take where they start (Init) and what they fly at (FireProjectile). The engine stand-in has
// no trigger contacts, so a hit is a typed contact (README, "A stage battle").
using UnityEngine;

public class EffectProjectile : MonoBehaviour
{
    public void Init(Transform from) => transform.position = from.position;
    public void FireProjectile(Transform target) { }
}

public class EffectStrike : MonoBehaviour
{
    public void Init(Vector3 point) => transform.position = point;
}
