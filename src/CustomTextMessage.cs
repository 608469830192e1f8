/*
 * Sets a label's text on request and deactivates its own game object when told to.
 */
using UnityEngine;
using UnityEngine.UI;

public class CustomTextMessage : MonoBehaviour {

    public Text _myText;

    public void DisableObjectWhenEndOfAnimation()
    {
        this.gameObject.SetActive(false);
    }

    public void SetText(string _txtShow)
    {
        _myText.text = _txtShow;
    }
}
