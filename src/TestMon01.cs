/*
 * Attaches to a GameObject but does nothing in Start or Update.
 */
using UnityEngine;

public class TestMon01 : MonoBehaviour
{

	// Use this for initialization
	void Start()
    {
		
	}
	
	// Update is called once per frame
	void Update()
    {
		
	}
}
