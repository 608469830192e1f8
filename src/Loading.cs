/*
 * Spins an indicator for one second, then shows an ad through FenvoRoManage, calls the OnCompleted
 * handlers and hides itself. When LOADINGADS is "GAMEOVER", it first sets the game-end flags.
 */
using System;
using UnityEngine;

public class Loading : MonoBehaviour
{
    public Transform _myLoading;
    public static String LOADINGADS = string.Empty;

    public delegate void OnCompleteAds();
    /// <summary>
    /// This field is static, so handlers stay subscribed across instances. Update invokes it
    /// directly, so at least one handler must be attached before the second passes.
    /// </summary>
    private static OnCompleteAds completedHandlers;
    public static event OnCompleteAds OnCompleted
    {
        add
        {
            completedHandlers += value;
        }
        remove
        {
            completedHandlers -= value;
        }
    }

    private float time = 1f;
    private float counterTime;

    void OnEnable()
    {
        counterTime = 0;
    }

    void Update()
    {
        // Turns one degree per frame, so the spin speed follows the frame rate.
        _myLoading.Rotate(0, 0, 1);
        counterTime += Time.deltaTime;
        if (counterTime >= time)
        {
            if (LOADINGADS == "GAMEOVER")
            {
                GameController.isHelpMe = false;
                GameController.isEndGame = true;
            }
            FenvoRoManage.ShowAds(false, true, false);
            completedHandlers();
            gameObject.SetActive(false);
        }
    }
}
