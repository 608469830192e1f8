/*
 * Confirmation popup: OK restarts the game through the GameController, Cancel only closes the
 * popup, and both play click sound index 1.
 */
using UnityEngine;

public class PopupAskScript : MonoBehaviour {

    public void OKBtnClicked()
    {
        GameController.instance.RESETGAME();
        SoundController.instance.PlayMusic(1, false);
        this.gameObject.SetActive(false);

    }

    public void CancelBtnClicked()
    {
        this.gameObject.SetActive(false);
        SoundController.instance.PlayMusic(1, false);
    }
}
