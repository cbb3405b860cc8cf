/*
 * String-keyed publish/subscribe bus with two channels: listeners without an argument
 * (StartListening/StopListening/TriggerEvent) and listeners taking one object (the *Pm1 methods).
 * Triggering calls a copy of the listener list, so a listener may stop listening while it runs.
 * Unknown keys are harmless: a trigger with no listener does nothing, and so does stopping one.
 */
using System.Collections.Generic;
using UnityEngine.Events;

public static class EventManager
{
    // 사운드
    public static string KEY_SOUND_BTN_CLICK = "KEY_SOUND_BTN_CLICK";
    public static string KEY_SOUND_USE_GOLD = "KEY_SOUND_USE_GOLD";

    // 마을
    public static string KEY_VILLAGE_HERO_INFO_UPDATE = "KEY_VILLAGE_HERO_INFO_UPDATE";

    // 전투
    public static string KEY_ENEMY_GENERATE = "KEY_ENEMY_GENERATE";
    public static string KEY_ENEMY_DIE_CHECK = "KEY_ENEMY_DIE_CHECK";
    public static string KEY_ENEMY_PROFILE_DISPLAY = "KEY_ENEMY_PROFILE_DISPLAY";
    public static string KEY_HERO_ADD_EXP = "KEY_HERO_ADD_EXP";
    public static string KEY_HERO_DIE = "KEY_HERO_DIE";
    public static string KEY_HERO_PROFILE_UPDATE = "KEY_HERO_PROFILE_UPDATE";
    public static string KEY_BATTLE_HERO_SKILL_HEAL = "KEY_BATTLE_HERO_SKILL_HEAL";
    public static string KEY_PLAYER_1_SKILL_01 = "KEY_PLAYER_1_SKILL_01";

    // 서버 API 결과 (응답 문자열)
    public static string KEY_GIFTBOX_CHECK_API_RESULT = "KEY_GIFTBOX_CHECK_API_RESULT";
    public static string KEY_GIFTBOX_LIST_API_RESULT = "KEY_GIFTBOX_LIST_API_RESULT";
    public static string KEY_GIFTBOX_USE_API_RESULT = "KEY_GIFTBOX_USE_API_RESULT";
    public static string KEY_NICKNAME_DUPLE_API_RESULT = "KEY_NICKNAME_DUPLE_API_RESULT";
    public static string KEY_PVE_BONUS_GET_API_RESULT = "KEY_PVE_BONUS_GET_API_RESULT";
    public static string KEY_PVE_DRAGON_API_RESULT = "KEY_PVE_DRAGON_API_RESULT";
    public static string KEY_PVP_BATTLE_API_RESULT = "KEY_PVP_BATTLE_API_RESULT";
    public static string KEY_PVP_BONUS_GET_API_RESULT = "KEY_PVP_BONUS_GET_API_RESULT";
    public static string KEY_PVP_LOUNGE_API_RESULT = "KEY_PVP_LOUNGE_API_RESULT";
    public static string KEY_PVP_MATCHING_API_RESULT = "KEY_PVP_MATCHING_API_RESULT";
    public static string KEY_WAREHOUSE_SERVER_CHECK_API_RESULT = "KEY_WAREHOUSE_SERVER_CHECK_API_RESULT";

    private static Dictionary<string, List<UnityAction>> _Events = new Dictionary<string, List<UnityAction>>();
    private static Dictionary<string, List<UnityAction<object>>> _EventsPm1 = new Dictionary<string, List<UnityAction<object>>>();

    #region 파라미터 없음

    public static void StartListening(string eventName, UnityAction listener)
    {
        List<UnityAction> list;
        if (!_Events.TryGetValue(eventName, out list))
        {
            list = new List<UnityAction>();
            _Events.Add(eventName, list);
        }
        list.Add(listener);
    }

    public static void StopListening(string eventName, UnityAction listener)
    {
        List<UnityAction> list;
        if (_Events.TryGetValue(eventName, out list))
        {
            list.Remove(listener);
        }
    }

    public static void TriggerEvent(string eventName)
    {
        List<UnityAction> list;
        if (!_Events.TryGetValue(eventName, out list)) return;

        UnityAction[] listeners = list.ToArray();
        for (int i = 0; i < listeners.Length; i++)
        {
            listeners[i]();
        }
    }

    #endregion

    #region 파라미터 1개

    public static void StartListeningPm1(string eventName, UnityAction<object> listener)
    {
        List<UnityAction<object>> list;
        if (!_EventsPm1.TryGetValue(eventName, out list))
        {
            list = new List<UnityAction<object>>();
            _EventsPm1.Add(eventName, list);
        }
        list.Add(listener);
    }

    public static void StopListeningPm1(string eventName, UnityAction<object> listener)
    {
        List<UnityAction<object>> list;
        if (_EventsPm1.TryGetValue(eventName, out list))
        {
            list.Remove(listener);
        }
    }

    public static void TriggerEventPm1(string eventName, object param)
    {
        List<UnityAction<object>> list;
        if (!_EventsPm1.TryGetValue(eventName, out list)) return;

        UnityAction<object>[] listeners = list.ToArray();
        for (int i = 0; i < listeners.Length; i++)
        {
            listeners[i](param);
        }
    }

    #endregion
}
