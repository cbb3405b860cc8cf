/*
 * Hands out prefab instances through a scene singleton set in Awake. Despite the pool naming, each
 * Get method creates a fresh copy with GameObject.Instantiate, so no instance is ever reused.
 * RemoveObject is the matching release call: it moves the object far away, puts it under the
 * "InitialPooledObjects" holder if Start found one, deactivates it and destroys it. Callers should
 * use RemoveObject rather than Destroy so these steps happen in that order.
 */
using UnityEngine;

 
public class ObjectPoolMN : MonoBehaviour
{
	public static ObjectPoolMN instance = null; 

    [Header("- HUD -")]
    public GameObject _PF_HUD;

	[Header("- EFFECT -")]
    public GameObject _PF_EFF_LEVEL_UP;
    public GameObject _PF_EFF_GOLD;
    public GameObject _PF_EFF_DAMAGE_POINT;
    public GameObject _PF_EFF_DAMAGE_POINT_PVP;
    public GameObject _PF_EFF_DAMAGE_CRITICAL;
    public GameObject _PF_EFF_DAMAGE;
    public GameObject _PF_EFF_DAMAGE_ALLY;

	[Header("- SKILL -")]
    public GameObject _PF_SKILL_LIGHT_HEAL;

    [Header("- BULLET -")]
	public GameObject _PF_BULLET_ARROW;
    public GameObject _PF_BULLET_BLACK_ARROW;
    public GameObject _PF_BUULET_FIRE_ARROW;
    public GameObject _PF_BULLET_ENEMY_ARROW_01;
    public GameObject _PF_BUULET_STORM_HAMMER;

    [Header("- Item -")]
    public GameObject _PF_ITEM;
    
	private GameObject _PooledObjectFolder;


	void Awake()
    {
        instance = this;
    }
 
    void Start()
    { 
        // GameObject.Find returns null when no active object has this name, and SetParentTransform
        // then skips reparenting.
        _PooledObjectFolder = GameObject.Find("InitialPooledObjects");
    }

	void SetParentTransform(GameObject gameObjectRef)
    {
        if (_PooledObjectFolder != null)
        {
            gameObjectRef.transform.parent = _PooledObjectFolder.transform;
        }   
    }

    public GameObject Get_PF_HUD() 
    {
		// Each call returns a new instance at the prefab's own position and with no parent.
		return GameObject.Instantiate (_PF_HUD);
    }

    public GameObject Get_PF_EFF_LEVEL_UP() 
    {
        return GameObject.Instantiate (_PF_EFF_LEVEL_UP);
    }

    public GameObject GET_PF_EFF_GOLD() 
    {
		return GameObject.Instantiate (_PF_EFF_GOLD);
    }

    public GameObject GET_PF_EFF_DAMAGE() 
    {
		return GameObject.Instantiate (_PF_EFF_DAMAGE);
    }

    public GameObject GET_PF_EFF_DAMAGE_ALLY() 
    {
		return GameObject.Instantiate (_PF_EFF_DAMAGE_ALLY);
    }

    public GameObject GET_PF_SKILL_LIGHT_HEAL() 
    {
		return GameObject.Instantiate (_PF_SKILL_LIGHT_HEAL);
    }


	public GameObject GET_PF_BULLET_BLACK_ARROW() 
    {
		return GameObject.Instantiate (_PF_BULLET_BLACK_ARROW);
    }

	public GameObject GET_PF_BULLET_ARROW() 
    {
		return GameObject.Instantiate (_PF_BULLET_ARROW);
    }

    public GameObject GET_PF_BULLET_ENEMY_ARROW_01() 
    {
		return GameObject.Instantiate (_PF_BULLET_ENEMY_ARROW_01);
    }

	public GameObject GET_PF_ITEM() 
    {
		return GameObject.Instantiate (_PF_ITEM);
    }
		
	// THIS IS OUR CUSTOM "DESTROY" FUNCTION
    public void RemoveObject(GameObject obj)
    {
        // Destroy takes effect only at the end of the frame, so the object is moved, reparented
        // and deactivated for whatever still runs this frame.
        obj.transform.position = new Vector3(999, 999, 999);
        SetParentTransform(obj);
        obj.SetActive(false);
        Destroy(obj);
    }



}
