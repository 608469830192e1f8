/*
 * Game-over panel that fills the score and best-score labels from GameController's static values
 * each time it is enabled. Its button handlers each play audio index 1, then restart the game,
 * share a store link built from the bundle id, call the rating action, or show the ranking panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOverController : MonoBehaviour
{

    public Text _txtScore;
    public Text _txtBest;

    private void OnEnable()
    {
        _txtScore.text = GameController._myScore.ToString();
        _txtBest.text = GameController._bestScore.ToString();
    }

    public void PlayAgain()
    {
        SoundController.instance.PlayMusic(1, false);
        GameController.instance.RESETGAME();
    }

    public void ShareMe()
    {
        SoundController.instance.PlayMusic(1, false);
        StartCoroutine(FenvoRoManage.SharePicture("Block Legend", "Puzzle ", "https://play.google.com/store/apps/details?id=" + Application.bundleIdentifier));
    }

    public void VoteMe()
    {
        SoundController.instance.PlayMusic(1, false);
        FenvoRoManage.VoteMe(Application.bundleIdentifier);
    }

    public void ViewLeaderBoard()
    {
        SoundController.instance.PlayMusic(1, false);
        GameController.instance.panelRanking.SetActive(true);
    }
}
