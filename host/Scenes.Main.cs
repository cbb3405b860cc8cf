// SceneMain (being written; merged into Scenes.cs when done).
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void SceneMain()
    {
        KeptManager();
    }
}
