/*
 * Persists an unfinished game in PlayerPrefs: 100 board cells, the score and the ids of three tray
 * pieces, held in static fields. SaveData fills these fields, writes them and reloads scene 0, and
 * ReadRegister restores them. The tray generator consumes isSaveData and then clears it through
 * SaveRegister.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

class SaveMap
{
    public static bool isSaveData;
    public static int[] mapInGame = new int[100];
    public static int curScore;
    public static int[] blockIngame = new int[3];
    public static void SaveData(int[] cell, int curscore, int[] blocks)
    {
        isSaveData = true;
        for (int i = 0; i < 100; i++)
        {
            mapInGame[i] = cell[i];
        }
        curScore = curscore;
        // Keeps a reference to the caller's array itself, not a copy.
        blockIngame = blocks;
        SaveRegister();
    }

    public static void SaveRegister()
    {
        if (isSaveData)
        {
            // Cells are written as "v0;v1;…;v99;". The second string reads like
            // "True;1234;5;0;17;", in that fixed field order.
            System.Text.StringBuilder _tempData = new System.Text.StringBuilder();
            for (int i = 0; i < 100; i++)
            {
                _tempData.Append(mapInGame[i] + ";");
            }
            PlayerPrefs.SetString("SaveData_map", _tempData.ToString());

            _tempData = new System.Text.StringBuilder();
            _tempData.Append(isSaveData.ToString() + ";");
            _tempData.Append(curScore.ToString() + ";");
            _tempData.Append(blockIngame[0].ToString() + ";");
            _tempData.Append(blockIngame[1].ToString() + ";");
            _tempData.Append(blockIngame[2].ToString() + ";");
            PlayerPrefs.SetString("SaveData_tempData", _tempData.ToString());
            Debug.Log("Save game");
            SceneManager.LoadScene(0);
        }
        else
        {
            PlayerPrefs.SetString("SaveData_map", string.Empty);
            PlayerPrefs.SetString("SaveData_tempData", string.Empty);
        }
    }

    public static void ReadRegister()
    {
        string[] _readMap = PlayerPrefs.GetString("SaveData_map", string.Empty).Split(';');
        // A full save yields 101 parts because of the trailing ';'. An empty string yields one
        // part, meaning there is no save.
        if (_readMap.Length < 100)
        {
            isSaveData = false;
            return;
        }
        for (int i = 0; i < 100; i++)
        {
            mapInGame[i] = Convert.ToInt16(_readMap[i]);
        }

        string[] _temp = PlayerPrefs.GetString("SaveData_tempData", string.Empty).Split(';');
        isSaveData = Convert.ToBoolean(_temp[0]);
        curScore = Convert.ToInt32(_temp[1]);
        blockIngame[0] = Convert.ToInt32(_temp[2]);
        blockIngame[1] = Convert.ToInt32(_temp[3]);
        blockIngame[2] = Convert.ToInt32(_temp[4]);
        Debug.Log("Read game");
    }
}
