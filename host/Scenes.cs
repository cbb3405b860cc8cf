// What the missing scene and prefab files would hold: for each scene, its objects and
// components, inspector values and array lengths, and the prefabs' components. Art is blank.
// Fields left unset here get what a loaded scene would leave in them (see StandIn).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    public static void Register()
    {
        StandIn.Scenes[ManagerGame.SCENE_INTRO] = SceneIntro;
        StandIn.Scenes[ManagerGame.SCENE_LOADING] = SceneLoading;
        StandIn.Scenes[ManagerGame.SCENE_MAIN] = SceneMain;
        StandIn.Scenes[ManagerGame.SCENE_BATTLE] = SceneStageBattle;
        StandIn.Scenes[ManagerGame.SCENE_STAGE_BOSS] = SceneStageBoss;
        StandIn.Scenes[ManagerGame.SCENE_PVP_BATTLE] = ScenePvpBattle;
        StandIn.Scenes["ScenePvpLounge"] = ScenePvpLounge;
        StandIn.Scenes[ManagerGame.SCENE_PVE_DRAGON] = ScenePveDragon;
        StandIn.Scenes["SceneTest01"] = SceneTest01;
        StandIn.Scenes["SceneTest02"] = SceneTest02;
        StandIn.Scenes["SceneTest03"] = SceneTest03;
        StandIn.Scenes["SceneTest04"] = SceneTest04;
    }

    // ----- helpers -----
    static GameObject Obj(string name, GameObject parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        if (!active) go.SetActive(false);
        return go;
    }

    static T Add<T>(GameObject go, Action<T> set = null) where T : Component
    {
        var c = go.AddComponent<T>();
        set?.Invoke(c);
        return c;
    }

    static T Child<T>(GameObject parent, string name, Action<T> set = null, bool active = true) where T : Component
        => Add(Obj(name, parent, active), set);

    static GameObject Prefab(string name, params Type[] components)
    {
        var go = StandIn.Prefab(name);
        foreach (var t in components) go.AddComponent(t);
        return go;
    }

    static T Art<T>(string name) where T : UnityEngine.Object, new() => new T { name = name };

    static T[] Many<T>(int n, Func<int, T> make) => Enumerable.Range(0, n).Select(make).ToArray();

    // The ids of the item table (ITEM_DB): kinds by 1001.. numbers.
    static readonly string[] ItemKinds = { "W_S_01", "W_M_01", "W_A_01", "D_C_01", "D_C_02", "D_C_03", "D_C_04", "D_C_05" };
    static readonly int[] ItemKindCounts = { 20, 18, 20, 20, 20, 20, 20, 20 };
    static IEnumerable<string> ItemIds()
        => ItemKinds.SelectMany((k, i) => Enumerable.Range(1, ItemKindCounts[i]).Select(n => k + "_" + (1000 + n)));

    // ----- the object kept across scenes -----
    // ManagerGame keeps its object with DontDestroyOnLoad; every scene holds it, and the first one
    // loaded keeps it (a later copy would destroy itself at once, so it is built only when missing).
    static void KeptManager()
    {
        if (ManagerGame.instance != null) return;
        var go = Obj("ManagerGame");
        Add<ManagerGame>(go, m => m._SoundEffects = new AudioClip[5]);
        Add<AudioSource>(go);
        Add<AudioSource>(go);
        Add<PlayCooltimeMN>(go);
        Add<ServerApiMN>(go);
        var ok = Prefab("DialogOk", typeof(DialogOk));
        var yesNo = Prefab("DialogYesNo", typeof(DialogYesNoQuit));
        Add<ManageDialog>(go, d => { d._PF_DIALOG_OK = ok; d._PF_DIALOG_YES_NO = yesNo; });
    }

    // ----- SceneIntro -----
    static void SceneIntro()
    {
        KeptManager();
        Child<DotTweenMN>(null, "DotTweenMN");
        var item = Prefab("IntroItem", typeof(AnimIntroItem));
        Add<tk2dSprite>(item, s => s._SpriteNames = ItemIds().ToArray());
        Child<SceneIntroMN>(null, "SceneIntroMN", s => s._PF_ITEM = item);
    }

    // ----- SceneLoading -----
    static void SceneLoading()
    {
        KeptManager();
        Child<SceneLoadingMN>(null, "SceneLoadingMN");
    }
}
