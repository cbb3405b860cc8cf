// Stand-in for the effect asset's MakeScene script: a blank enchant/evolution success effect.
using UnityEngine;

public class MakeScene : MonoBehaviour
{
    public void Success() => Debug.Log("[Effect] success");
}
