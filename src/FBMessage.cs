/*
 * Holds one request message: its id, the asker's id and name, the text, an extra data string and
 * the creation time, all set together by SetData.
 */
using UnityEngine;
using UnityEngine.UI;

public class FBMessage
{
    public string idRequest;
    public string idAsker;
    public string nameAsker;
    public string message;
    public string data;

    public string createdTime;


    public void SetData(string id, string asker, string name, string mess, string data, string time)
    {
        this.idRequest = id;
        this.idAsker = asker;
        this.nameAsker = name;
        this.message = mess;
        this.data = data;
        this.createdTime = time;
    }
}
