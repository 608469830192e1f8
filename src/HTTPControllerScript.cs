using System.Collections;
using UnityEngine;

/// <summary>
/// Talks to the leaderboard server, whose address the start sets in url.
/// </summary>
public class HTTPControllerScript
{
    public static string url;
    public static string data;

    public delegate void OnReceivedData();
    public static event OnReceivedData OnReceived;

    /// <summary>
    /// Posts the player's name and best; the server answers the ranked list, kept in data.
    /// </summary>
    public static IEnumerator SubmitScore(int best)
    {
        WWWForm form = new WWWForm();
        form.AddField("name", PlayerPrefs.GetString("NameOfMe", "guest"));
        form.AddField("score", best);
        WWW www = new WWW(url, form);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogError(www.error);
            yield break;
        }
        data = www.text;
        if (OnReceived != null) OnReceived();
    }
}
