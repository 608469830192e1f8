/*
 * Leaderboard screen. On enable it clears the labels, submits the stored best score through
 * HTTPControllerScript and waits for its OnReceived event, to which it is subscribed only while
 * enabled. ReceiveData parses the reply's data array and shows the player's own rank, with an
 * English ordinal, and score. It also fills up to six row items, creating each row once and
 * reusing it afterward.
 */
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;
public class LeaderBoardController : MonoBehaviour
{
    /// <summary>
    /// Loaded on the first enable and kept for later openings.
    /// </summary>
    Object _itemLeadBoardPrefabs;
    GameObject _tempItem;
    LeaderBoardItem[] _myItems = new LeaderBoardItem[6];
    public Text _myScore;
    public Text _myRank;
    int _myBest;

    void OnEnable()
    {
        _myBest = PlayerPrefs.GetInt("BEST_SCORE", 0);
        HTTPControllerScript.OnReceived += ReceiveData;
        if (_itemLeadBoardPrefabs == null)
        {
            Debug.Log("Load item leaderboard");
            _itemLeadBoardPrefabs = Resources.Load("FB/ItemLeaderBoard");
        }
        _myScore.text = string.Empty;
        _myRank.text = string.Empty;
        for (int i = 0; i < _myItems.Length; i++)
        {
            if (_myItems[i] != null)
            {
                _myItems[i].ResetData();
            }
        }
        Debug.Log("Load data");
        StartCoroutine(HTTPControllerScript.SubmitScore(_myBest));
    }
    void OnDisable()
    {
        HTTPControllerScript.OnReceived -= ReceiveData;
    }

    //Ham nay chay khi request score duoc hoan thanh
    void ReceiveData()
    {
        string _data = HTTPControllerScript.data;
        // Drops the first character and the second-to-last one, so the remaining text parses as
        // JSON.
        _data = _data.Remove(0, 1);
        _data = _data.Remove(_data.Length - 2, 1);
        var N = JSONNode.Parse(_data);
        JSONArray _list = N["data"].AsArray;
        foreach (JSONNode item in _list.Childs)
        {
            int id = item["stt"].AsInt;
            if (item["me"].AsBool)
            {
                int _tempSTT = int.Parse(item["stt"].Value);
                // Ordinal suffix: 1 gives 1st and 22 gives 22nd, but 11, 12, 13 and 113 take th.
                int x = _tempSTT % 10;
                if (x == 1 && (_tempSTT % 100 != 11))
                {
                    _myRank.text = item["stt"].Value + "st";
                }
                else if (x == 2 && (_tempSTT % 100 != 12))
                {
                    _myRank.text = item["stt"].Value + "nd";
                }
                else if (x == 3 && (_tempSTT % 100 != 13))
                {
                    _myRank.text = item["stt"].Value + "rd";
                }
                else
                {
                    _myRank.text = item["stt"].Value + "th";
                }
                _myScore.text = item["score"].Value;
                int _score= int.Parse(item["score"].Value);
                // Raises the stored best if the server holds a higher score than this device.
                if (_score > _myBest)
                {
                    PlayerPrefs.SetInt("BEST_SCORE", _score);
                }   
            }
            // Only ranks 1–6 get a row, stored at index rank - 1.
            if (id <= _myItems.Length)
            {
                if (_myItems[id - 1] == null)
                {
                    _tempItem = (GameObject)Instantiate(_itemLeadBoardPrefabs);
                    _tempItem.transform.SetParent(transform);
                    _myItems[id - 1] = _tempItem.GetComponent<LeaderBoardItem>();
                    _myItems[id - 1].SetMyData(id - 1);
                }
                _myItems[id - 1].SetData(item["name"].Value, item["score"].Value);
            }
        }
    }

    public void BackBtn()
    {
        SoundController.instance.PlayMusic(0, false);
        gameObject.SetActive(false);
        MainMenuScript._myScreen = SCREEN.MAIN;
    }
}
