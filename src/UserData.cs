/*
 * Keeps the gem balance in a static field read from PlayerPrefs on first use; each change is saved
 * and reported to ChangeDiamondEvent subscribers.
 */
using UnityEngine;

public class UserData {

	public delegate void ChangeDiamondAction ();

	public static event ChangeDiamondAction ChangeDiamondEvent
	{
		add { changeDiamondHandlers += value; }
		remove { changeDiamondHandlers -= value; }
	}

    private static ChangeDiamondAction changeDiamondHandlers;
	/// <summary>
	/// -1 means not yet loaded; GetDiamond reads the stored value on first use.
	/// </summary>
	public static int DIAMOND		= -1;

    public static int GetDiamond()
    {
        if (DIAMOND >= 0)
        {
            return DIAMOND;
        }
        DIAMOND = PlayerPrefs.GetInt("DIAMOND", 0);
        return DIAMOND;
    }

    public static int AddDiamond(int number)
    {
        DIAMOND = GetDiamond() + number;
        PlayerPrefs.SetInt("DIAMOND", DIAMOND);
        if (changeDiamondHandlers != null) changeDiamondHandlers.Invoke();
        return DIAMOND;
    }
}
