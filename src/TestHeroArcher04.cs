using UnityEngine;

public class TestHeroArcher04 : MonoBehaviour
{
    #region INIT

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    #endregion
}
