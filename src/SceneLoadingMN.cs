/*
 * Starts loading the scene named in ManagerGame right away. After a one-second delay, a coroutine
 * moves a slider with the load progress up to 0.9, then steps it on toward 1.0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SceneLoadingMN : MonoBehaviour
{
    public Slider slider;

    private bool IsDone = false;
    private float fTime = 0;


    private AsyncOperation async_operation;


    private void Start()
    {
        string next_scene_name = ManagerGame.instance.GetNextSceneName();
        async_operation = SceneManager.LoadSceneAsync(next_scene_name);

        Invoke("DelayStart", 1.0f);
    }

    void DelayStart()
    {
        string next_scene_name = ManagerGame.instance.GetNextSceneName();
        StartCoroutine(StartLoad(next_scene_name));
    }

    public IEnumerator StartLoad(string strSceneName)
    {
        if (!IsDone)
        {
            // IsDone makes any later StartLoad calls on this object do nothing.
            IsDone = true;

            while (async_operation.progress < 0.9f)
            {
                slider.value = async_operation.progress;
                yield return true;
            }

            float loopTime = async_operation.progress;

            // From about 0.9 the value rises 0.01 every 0.01 seconds, about ten steps. The slider
            // never moves backward.
            while (loopTime <= 1.0f)
            {
                loopTime += 0.01f;
                if (slider.value < loopTime)
                {
                    slider.value = loopTime;
                }
                yield return new WaitForSeconds(0.01f); //진행바의 진짜 속도..
            }


        }
    }
}
