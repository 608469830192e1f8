/*
 * Manages the tray of three pieces below the board. When no tray piece is left, it creates three
 * new ones, either restored from SaveMap or chosen at random by weighted bands, and places them at
 * x = -220, 0 and 220. The static slot array and counter are shared with the pieces, which report
 * placement through CompleteBlock. Two seconds after each new tray or placement, CheckMe raises
 * isNeedCheck. LateUpdate then waits for GameController to report that clearing has finished, asks
 * every remaining piece whether it fits, and opens the save-me offer when none do.
 */
using UnityEngine;
using System;
using System.Collections;

public class GenerateTemplateBlocks : MonoBehaviour
{
    public static int countAvailablePosi;
    public static bool isNeedCheck;
    public static int countTempBlocks;
    private GameObject blockPrefabs, blockTemp;
    public static BlockScript[] blocksInBottoms;
    public static int indexHide;
    public void ClearBlocks()
    {
        foreach (Transform child in transform)
        {
            Destroy(child.gameObject);
        }
        // Resetting the counter to 0 makes Update build a fresh tray on the next frame unless the
        // game has ended.
        countTempBlocks = 0;
        indexHide = -1;
        blocksInBottoms[0] = null;
        blocksInBottoms[1] = null;
        blocksInBottoms[2] = null;
    }

    void Start()
    {
        countAvailablePosi = 0;
        isNeedCheck = false;
        blocksInBottoms = new BlockScript[3];
        countTempBlocks = 0;
        indexHide = -1;
    }

    void Update()
    {
        if (!GameController.isEndGame && countTempBlocks == 0)
        {
            GenerateBlocks();
        }
    }

    void LateUpdate()
    {
        if (isNeedCheck && GameController.isCompleteEat)
        {
            isNeedCheck = false;
            // Each remaining block's checkAvailable raises this counter once if it fits anywhere;
            // zero means no move is left.
            countAvailablePosi = 0;
            for (int i = 0; i < 3; i++)
            {
                if (blocksInBottoms[i] != null)
                    blocksInBottoms[i].checkAvailable();
            }
            if (countAvailablePosi == 0)
            {
                GameController.isHelpMe = true;
                GameController.instance.ShowSaveMe();
            }
        }
    }

    void GenerateBlocks()
    {
        //Destroy all old blocks
        if (transform.childCount != 0)
        {
            // Destroy is deferred to the end of the frame, so childCount stays constant during the
            // loop and every child is reached.
            for (int i = 0; i < transform.childCount; i++)
            {
                Destroy(transform.GetChild(i).gameObject);
            }
        }

        //Generate three new blocks
        for (int i = 0; i < 3; i++)
        {
            GenerateOneBlock(i);
        }

        StartCoroutine(CheckMe());
    }

    void GenerateOneBlock(int id)
    {
        if (SaveMap.isSaveData)
        {

            // A saved id of 0 marks an empty slot, which stays null and is not counted.
            if (SaveMap.blockIngame[id] != 0)
            {
                blockPrefabs = (GameObject)Resources.Load("Prefabs/Blocks/Block" + SaveMap.blockIngame[id]);
            }
            else
            {
                blockPrefabs = null;
            }
            // After the last slot is restored, CompleteReadData clears the save one second later.
            if (id == 2)
            {
                Debug.Log("Đọc data đã lưu");
                StartCoroutine(CompleteReadData());
            }

        }
        else
        {
            blockPrefabs = (GameObject)Resources.Load("Prefabs/Blocks/Block" + getIndexBlock());
        }

        if (blockPrefabs != null)
        {
            blockTemp = Instantiate(blockPrefabs);
            blockTemp.transform.SetParent(transform);
            blockTemp.transform.localScale = Vector3.one;
            blocksInBottoms[id] = blockTemp.GetComponent<BlockScript>();
            // Slot positions: id 0, 1 and 2 give x = -220, 0 and 220.
            blocksInBottoms[id].CreateMoveForMe(new Vector3(-220 + 220 * id, BlockScript.startY), 21, id);
            countTempBlocks++;
        }
        else
        {
            blocksInBottoms[id] = null;
        }
    }

    public IEnumerator CompleteReadData()
    {
        yield return new WaitForSeconds(1);
        // With isSaveData false, SaveRegister blanks both stored strings, so the restore happens
        // only once.
        SaveMap.isSaveData = false;
        SaveMap.SaveRegister();
    }

    IEnumerator CheckMe()
    {
        yield return new WaitForSeconds(2);
        isNeedCheck = true;
    }

    private int[] _top20 = { 0, 1, 2 };
    private int[] _top25 = { 3, 4, 5, 6, 7, 8 };
    private int[] _top30 = { 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 26, 27, 28, 29 };
    private int[] _top15 = { 20, 21, 22, 23, 24, 25 };
    private int getIndexBlock()
    {
        // The draw 0–1249 modulo 100 gives 0–99, with 0–49 one draw likelier. Bands of 20, 25, 30,
        // 15 and 10 values map to the arrays: for example 57 gives _top30[57 % 15] = _top30[12] =
        // 27, and 93 gives 30.
        int _par = UnityEngine.Random.Range(0, 1250) % 100;
        if (_par < 20)
        {
            return _top20[_par % 3];
        }
        else if (_par >= 20 && _par < 45)
        {
            return _top25[_par % 6];
        }
        else if (_par >= 45 && _par < 75)
        {
            return _top30[_par % 15];
        }
        else if (_par >= 75 && _par < 90)
        {
            return _top15[_par % 6];
        }
        else
        {
            return 30;
        }
    }

    public void CompleteBlock(int index, bool check = true)
    {
        // Called when a piece leaves the tray; at 0, Update generates the next three. Pass check
        // as false to skip the delayed fit test.
        countTempBlocks--;
        indexHide = index;
        blocksInBottoms[index] = null;
        if (check)
            StartCoroutine(CheckMe());
    }

}
