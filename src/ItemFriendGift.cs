/*
 * Shows one request row and answers it through DFB. A "SendLife" request has its accept button
 * hidden, and accepting it only deletes the request. Any other request is answered by sending to
 * the askers, and CompleteSendLife then deletes the request.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using System;

public class ItemFriendGift : MonoBehaviour
{
    public int mySTT;
    public Image _myIcon;
    public Text _myName, _myMessage,_myTime;
    public FBMessage myInfor;
    public GameObject BtnAcept;

    /// <summary>
    /// Resets the row on every enable and gives myInfor a new FBMessage with a fixed createdTime,
    /// so it is not null before SetDataRequest.
    /// </summary>
    void OnEnable()
    {        
        _myIcon.sprite = null;
        _myName.text = string.Empty;
        myInfor = new FBMessage();
        myInfor.createdTime = "2016-01-27T09:03:32+0000";
        _myTime.text = string.Empty;
    }    
    
    public void SetImg(Sprite img)
    {
        _myIcon.sprite = img;
    }
    
    public void SetDataRequest(int _mySTT, FBMessage _message)
    {
        // An empty or null id hides the row and leaves its earlier data and index untouched.
        if (_message.idRequest == null || _message.idRequest.Equals(string.Empty))
        {
            gameObject.SetActive(false);
        }
        else
        {
            mySTT = _mySTT;
            myInfor = _message;

            _myName.text = myInfor.nameAsker;
            _myTime.text = DFB.CheckTime(myInfor.createdTime);
            if (_message.data.Equals("SendLife"))
            {
                BtnAcept.SetActive(false);
                _myMessage.text = "Send a gift for you";
            }
            else
            {
                BtnAcept.SetActive(true);
                _myMessage.text = "Ask you for a gift";
            }
            // A request id of "0" skips loading the picture.
            if (!myInfor.idRequest.Equals("0"))
            {
                StartCoroutine(DFB.LoadPictureEnumeratorByID(myInfor.idAsker, _myIcon));
            }
        }
    }

    public void ReplyRequest(bool agree)
    {
        if (agree)
        {
            SoundController.instance.PlayMusic(1, false);
            if (myInfor.data.Equals("SendLife"))
            {
                DFB.FBDeleteRequest(myInfor.idRequest, this, true, mySTT);
            }
            else
            {
                // idAsker may hold several ids separated by ';', and empty parts are dropped, so
                // "12;;34" gives two ids.
                string[] tempS = myInfor.idAsker.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                DFB.FBSendLife(tempS, this);       
            }      
        }
        else
        {
            DFB.FBDeleteRequest(myInfor.idRequest, this, false, mySTT);
        }
    }

    public void CompleteSendLife()
    {
        // Answers with false, which deletes the request after the send completes.
        ReplyRequest(false);
    }
}
