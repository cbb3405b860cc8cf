/*
 * Destroys its own GameObject _DestroyTime seconds after Start.
 */
using UnityEngine;

public class SelfDestroy : MonoBehaviour
{
    public float _DestroyTime = 3.0f;

	void Start ()
    {
        Destroy(this.gameObject, _DestroyTime);
	}
}
