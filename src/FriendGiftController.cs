/*
 * Lists incoming Facebook requests as a pool of reused rows in a scroll view. Enabling the panel
 * hides all rows and arms a check, and the next LateUpdate asks DFB for requests when logged in.
 * ReceivedRequest then fills rows by index, creating new ones from the prefab only when the pool
 * is short. ReSortList closes the gap when a row is answered. BtnAceptAll answers every shown row
 * at once and switches ReSortList to just hiding rows.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class FriendGiftController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. The static AddGift reaches the notify text through it, so it needs an instance
    /// that has awakened.
    /// </summary>
    public static FriendGiftController _instance;
    public GameObject _itemPrefabs;    

    public Transform _itemParents;
    public RectTransform _transformView;
    public Text _myMessage;
    private GameObject _tempObject;

    private bool isCheckRequest;
    private bool isRejectAll;

    /// <summary>
    /// Row i sits at y = startItem - i * stepItem; for example, row 2 is at -65 - 260 = -325.
    /// </summary>
    public static int startItem = -65;
    public static int stepItem = 130;

    private List<ItemFriendGift> _myItems;    
    public GameObject _btnAceptAll;
    public CustomTextMessage _myMessageNotify;

    void Awake()
    {
        _instance = this;
        _myItems = new List<ItemFriendGift>();
    }
    
    void OnEnable()
    {
        isRejectAll = false;
        isCheckRequest = false;
        foreach (ItemFriendGift item in _myItems)
        {
            item.gameObject.SetActive(false);
        }
        _myMessage.text = "Loading...";
        _btnAceptAll.SetActive(false);
    }
	
	void LateUpdate ()
    {
        // Fires once per enable, on the first LateUpdate, so the fetch always follows the reset
        // done in OnEnable.
        if (!isCheckRequest)
        {
            isCheckRequest = true;
			if (Facebook.Unity.FB.IsLoggedIn) {
				DFB.GetMyRequest ();
			} else {
				_myMessage.text = "You must login to facebook!";
			}
        }
		if (Input.GetKeyDown (KeyCode.T)) {
			DFB.GetMyRequest_TEST ();
		}
		if (Input.GetKeyDown (KeyCode.Y)) {
			DFB.GetMyRequest_TEST2 ();
		}
    }
    
    
    public void ReceivedRequest(FBMessage[] data)
    {
        if (data == null || data.Length == 0)
        {
            _myMessage.text = "No message!";
            return;
        }
        _myMessage.text = string.Empty;
        _btnAceptAll.SetActive(true);
        // Content height fits every row: 5 requests give 5 * 130 = 650, with the width fixed at
        // 620.
        _transformView.sizeDelta = new Vector2(620, data.Length * stepItem);
        for (int i = 0; i < data.Length; i++)
        {            
            if (i < _myItems.Count)
            {
                _myItems[i].gameObject.SetActive(true);
                _myItems[i].transform.localPosition = new Vector3(0, startItem - i * stepItem);
            }
            else
            {
                _tempObject = (GameObject)Instantiate(_itemPrefabs);
                _tempObject.transform.SetParent(_itemParents);
                _tempObject.transform.localScale = Vector3.one;                
                _tempObject.transform.localPosition = new Vector3(0, startItem - i * stepItem);
                _myItems.Add(_tempObject.GetComponent<ItemFriendGift>());
            }
            // SetDataRequest hides the row again when the request id is null or empty.
            _myItems[i].SetDataRequest(i, data[i]);
        }
        // Rows past the new count stay in the pool but hidden.
        for (int i = data.Length; i < _myItems.Count; i++)
        {
            _myItems[i].gameObject.SetActive(false);
        }
    }
    
    public static void AddGift()
    {
        UserData.AddDiamond(20);
        // Disabling first makes the next SetActive run the message's OnEnable even when it is
        // already showing.
        if (_instance._myMessageNotify.gameObject.activeSelf)
        {
            _instance._myMessageNotify.gameObject.SetActive(false);
        }
        _instance._myMessageNotify.gameObject.SetActive(true);        
        _instance._myMessageNotify.SetText("You got 20 gems !");
    }

    public void ReSortList(int mySTT)
    {
        if (isRejectAll)
        {
            _myItems[mySTT].gameObject.SetActive(false);
        }
        else
        {
            // Moves every later shown request up one row, then drops the last shown row from the
            // pool, so the list keeps no gaps; rows hidden after a shorter list keep old requests.
            int last = _myItems.FindLastIndex(item => item.gameObject.activeSelf);
            for (int i = mySTT; i < last; i++)
            {
                _myItems[i].SetDataRequest(i, _myItems[i + 1].myInfor);
            }
            _myItems[last].gameObject.SetActive(false);
            _myItems.Remove(_myItems[last]);
        }
    }

    public void BtnAceptAll()
    {
        SoundController.instance.PlayMusic(1, false);
        isRejectAll = true;
        // Only shown rows are answered; hidden pooled rows still hold requests from an earlier list.
        foreach (ItemFriendGift item in _myItems)
        {
            if (item.gameObject.activeSelf) item.ReplyRequest(true);
        }
    }
}
