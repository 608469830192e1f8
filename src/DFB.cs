using System;
using System.Collections;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using SimpleJSON;

/// <summary>
/// The game's Facebook helper: login, the player's gift requests, and the replies to them.
/// </summary>
public class DFB
{
    private static bool _isLoginWaiting;

    public static void FBInit()
    {
        if (!FB.IsInitialized)
        {
            FB.Init(() =>
            {
                if (_isLoginWaiting) FBLogin();
            });
        }
    }

    public static void FBLogin()
    {
        // Before Init has completed there is no login dialog to show: the login waits for Init.
        _isLoginWaiting = !FB.IsInitialized;
        if (FB.IsInitialized)
        {
            FB.LogInWithReadPermissions(new string[] { "public_profile", "user_friends" }, result =>
            {
                if (!string.IsNullOrEmpty(result.Error)) Debug.LogError(result.Error);
            });
        }
    }

    /// <summary>
    /// Lets the menu open the treasure screen on its friend tab when requests wait.
    /// </summary>
    public static void CheckRequest()
    {
        if (!FB.IsLoggedIn) return;
        FB.API("/me/apprequests", HttpMethod.GET, result =>
        {
            if (string.IsNullOrEmpty(result.Error) && JSONNode.Parse(result.RawResult)["data"].Count > 0)
            {
                MainMenuScript.isHaveMessage = true;
            }
        });
    }

    public static void GetMyRequest()
    {
        FB.API("/me/apprequests", HttpMethod.GET, result =>
        {
            if (!string.IsNullOrEmpty(result.Error))
            {
                Debug.LogError(result.Error);
                FriendGiftController._instance.ReceivedRequest(null);
                return;
            }
            JSONArray list = JSONNode.Parse(result.RawResult)["data"].AsArray;
            FBMessage[] data = new FBMessage[list.Count];
            int i = 0;
            foreach (JSONNode item in list.Childs)
            {
                data[i] = new FBMessage();
                data[i].SetData(item["id"].Value, item["from"]["id"].Value, item["from"]["name"].Value, item["message"].Value, item["data"].Value, item["created_time"].Value);
                i++;
            }
            FriendGiftController._instance.ReceivedRequest(data);
        });
    }

    /// <summary>
    /// Sample requests without Facebook: two asking for a gift and one sending one.
    /// </summary>
    public static void GetMyRequest_TEST()
    {
        FriendGiftController._instance.ReceivedRequest(new FBMessage[] {
            Sample("Test friend 1", "AskLife"), Sample("Test friend 2", "AskLife"), Sample("Test friend 3", "SendLife") });
    }

    /// <summary>
    /// One sample request sending a gift.
    /// </summary>
    public static void GetMyRequest_TEST2()
    {
        FriendGiftController._instance.ReceivedRequest(new FBMessage[] { Sample("Test friend 4", "SendLife") });
    }

    private static FBMessage Sample(string name, string data)
    {
        FBMessage message = new FBMessage();
        // Request id "0" marks a sample, whose picture is not loaded.
        message.SetData("0", "0", name, data, data, DateTime.UtcNow.AddHours(-2).ToString("yyyy-MM-dd'T'HH:mm:ss'+0000'"));
        return message;
    }

    public static void AskFromFriends()
    {
        FB.AppRequest("Please send me a gift !", null, "AskLife", "Ask for a gift", result =>
        {
            if (!string.IsNullOrEmpty(result.Error)) Debug.LogError(result.Error);
        });
    }

    public static void FBSendLife(string[] askerIds, ItemFriendGift item)
    {
        FB.AppRequest("Here is a gift for you !", askerIds, "SendLife", "Send a gift", result =>
        {
            if (!string.IsNullOrEmpty(result.Error))
            {
                Debug.LogError(result.Error);
                return;
            }
            item.CompleteSendLife();
        });
    }

    /// <summary>
    /// isReceived is true when a sent gift is collected; mySTT is the row to take out of the list.
    /// </summary>
    public static void FBDeleteRequest(string idRequest, ItemFriendGift item, bool isReceived, int mySTT)
    {
        FB.API("/" + idRequest, HttpMethod.DELETE, result =>
        {
            // A sample request is not on Facebook; its row goes all the same.
            if (!string.IsNullOrEmpty(result.Error)) Debug.LogError(result.Error);
            if (isReceived) FriendGiftController.AddGift();
            FriendGiftController._instance.ReSortList(mySTT);
        });
    }

    /// <summary>
    /// How long ago a request was made, from its created time ("2016-01-27T09:03:32+0000").
    /// </summary>
    public static string CheckTime(string createdTime)
    {
        DateTime created = DateTime.ParseExact(createdTime, "yyyy-MM-dd'T'HH:mm:ss'+0000'", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
        TimeSpan ago = DateTime.UtcNow - created;
        if (ago.TotalDays >= 1) return (int)ago.TotalDays + " days ago";
        if (ago.TotalHours >= 1) return (int)ago.TotalHours + " hours ago";
        return (int)ago.TotalMinutes + " minutes ago";
    }

    public static IEnumerator LoadPictureEnumeratorByID(string id, Image image)
    {
        Texture2D texture = null;
        bool isDone = false;
        FB.API("/" + id + "/picture?type=square", HttpMethod.GET, result =>
        {
            texture = result.Texture;
            isDone = true;
        });
        while (!isDone)
        {
            yield return null;
        }
        if (texture != null)
        {
            image.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        }
    }
}
