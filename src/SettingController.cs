/*
 * Settings panel that restores the music toggle from the MyMusic preference on enable. It listens
 * for Loading.OnCompleted only while enabled and closes itself when loading finishes after Resume
 * sets the loading tag.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingController : MonoBehaviour
{
    private bool isMusic;
    public Toggle _btnMusic;

    private void OnEnable()
    {
        isMusic = PlayerPrefs.GetInt("MyMusic", 1) == 1;
        _btnMusic.isOn = !isMusic;
        SoundController.instance.PlayMusic(1, false);
        Loading.OnCompleted += Loading_OnCompleted;
    }

    private void Loading_OnCompleted()
    {
        gameObject.SetActive(false);
    }

    private void OnDisable()
    {
        Loading.OnCompleted -= Loading_OnCompleted;
    }

    public void Resume()
    {
        SoundController.instance.PlayMusic(1, false);
        GameController.instance._panelLoading.SetActive(true);
        Loading.LOADINGADS = "SETTING";
    }

    public void ViewRank()
    {
        SoundController.instance.PlayMusic(1, false);
        GameController.instance.panelRanking.SetActive(true);
    }

    public void BtnMusic()
    {
        // The toggle is inverted: checked means muted, so isOn true stores 0 and sets the listener
        // volume to 0.
        isMusic = !_btnMusic.isOn;
        PlayerPrefs.SetInt("MyMusic", isMusic ? 1 : 0);
        SoundController.instance.PlayMusic(1, false);
        AudioListener.volume = isMusic ? 1 : 0;
    }

    public void SaveGame()
    {
        GameController.instance.SaveAndExit();
    }
}
