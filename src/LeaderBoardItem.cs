/*
 * One leaderboard row. SetMyData places it by zero-based rank and styles the top three with their
 * own color, tab and rank sprites, while SetData and ResetData only change the name and score.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderBoardItem : MonoBehaviour
{
    public Image _myIcon;
    public Image _myBorder, _myImgRank;
    public Text _myName;
    public Text _myScore, _mySTT;

    Sprite _border, _rank;
    static int StartItemY = 375;
    static int stepItem = 135;

    static Color32[] _textColors = { new Color32(166, 84, 11, 255), new Color32(112, 109, 101, 255), new Color32(120, 54, 10, 255), new Color32(145, 137, 118, 255) };
    
    internal void ResetData()
    {
        _myName.text = string.Empty;
        _myScore.text = string.Empty;
    }

    internal void SetData(string name, string score, string id = "")
    {
        _myName.text = name;
        _myScore.text = score;
    }

    internal void SetMyData(int par)
    {
        transform.localScale = Vector3.one;
        // Rows step down 135 units from y = 375: rank index 0 sits at 375 and index 5 at -300.
        transform.localPosition = new Vector3(0, StartItemY - par * stepItem);
        if (par > 2)
        { 
            _mySTT.color = _textColors[3];
            _mySTT.text = (par + 1) + "th";
        }
        else
        {
            _mySTT.color = _textColors[par];
            // The tab and rank sprites numbered par + 1 are loaded on the first call for this row
            // and reused on later calls.
            if (_border == null)
            {
                _border = Resources.Load<Sprite>("Image/tab" + (par + 1));
                _rank = Resources.Load<Sprite>("Image/rank" + (par + 1));
            }
            _myBorder.sprite = _border;
            _myImgRank.sprite = _rank;
            _myImgRank.SetNativeSize();
            _myImgRank.transform.localPosition = new Vector3(220, -12);
            if (par == 0) _mySTT.text = "1st";
            else if (par == 1) _mySTT.text = "2nd";
            else  _mySTT.text = "3rd";
        }
    }


}
