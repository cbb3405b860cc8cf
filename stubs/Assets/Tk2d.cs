// Stand-in for the 2D Toolkit sprite: a sprite collection given as a list of names, and the
// index of the sprite shown.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
    public string[] _SpriteNames = new string[0];
    public int spriteId { get; private set; }

    public int GetSpriteIdByName(string name) => System.Array.IndexOf(_SpriteNames, name);
    public void SetSprite(int newSpriteId) => spriteId = newSpriteId;
}

public class tk2dSprite : tk2dBaseSprite { }
