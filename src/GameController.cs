/*
 * Runs a 10-by-10 block-placing puzzle. It keeps the board as a flat array of color indexes,
 * places pieces on it, and finds full rows and columns. It then clears those lines over ten frames
 * and scores them, and it drives the game's panels, sounds and save/restore. A piece reaches the
 * board through getIndexOfBlock, which turns a drag position into a cell index, and then
 * isAvailablePickDown, which tests the shape's cells and, when asked, writes them through setCell;
 * setCell queues finished lines in countComplete, which Update later animates away and turns into
 * bonus points. SaveMap.ReadRegister must run before ResetMatrix, which restores the board from
 * it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
public class GameController : MonoBehaviour {

    /// <summary>
    /// Set in Awake, so other scripts can use this controller from their own Start or later; a
    /// second controller in the scene would replace the reference.
    /// </summary>
    public static GameController instance;

    /// <summary>
    /// While set, Update skips line clearing and score labels and runs the game-over countdown
    /// instead.
    /// </summary>
    public static bool isEndGame;
    public static bool isHelpMe;
    /// <summary>
    /// Static, so other scripts can read the running score; setCell adds one point per placed cell,
    /// and a finished clear adds the line bonus.
    /// </summary>
    public static int _myScore;
    /// <summary>
    /// Kept as the larger of the session value and the stored BEST_SCORE preference, see RESETGAME
    /// and Update.
    /// </summary>
    public static int _bestScore;

    public GameObject panelOver;
    public GameObject panelGamePage;
    public GameObject panelSetting;
    public GameObject panelRanking;
    public GameObject panelSaveMe;
    public GameObject panelAsk;
    public GameObject _myShop;
    public GameObject _panelLoading;
    public GenerateTemplateBlocks _generates;
    int indexX;
    int indexY;
    int tempIndex;

    public GameObject _cellPrefabs;
    public Text _txtBEST;
    public Text _txtYOUR;

    /// <summary>
    /// Starts at -1, which differs from the starting score of 0, so the first Update writes both
    /// score labels.
    /// </summary>
    int _oldScore = -1;


    /// <summary>
    /// Board geometry in the board's local units: column 0 sits at x = -305, row 0 at y = 417, and
    /// each cell is 68 units further right or further down. getIndexOfBlock and ShowMagicBlock both
    /// use these values and must stay inverses of each other.
    /// </summary>
    int startX = -305;
    int startY = 417;
    int stepUp = 68;


    /// <summary>
    /// False from the moment a placement completes a line until the clear animation in Update ends;
    /// static so other scripts can read it.
    /// </summary>
    public static bool isCompleteEat = true;
    /// <summary>
    /// Frames left before the game-over panel appears; RESETGAME sets it to 30.
    /// </summary>
    int counterOver;

    int numberScoreAdd;
    /// <summary>
    /// Countdown for the line-clear animation. It drops by 2 each frame from 20, so a clear takes
    /// ten frames, and each frame removes one cell from every queued line.
    /// </summary>
    int tempCount = 20;
    int[] bonusComplete = new int[] { 0, 20, 50, 80, 110, 140, 170 };

    /// <summary>
    /// Sprite and matching effect color per color index: a cell value in dataInBlocks selects both,
    /// and 0 means empty, so ResetMatrix and setCell never draw entry 0.
    /// </summary>
    public Sprite[] _myColorBlocks = new Sprite[10];

    /// <summary>
    /// Board contents in row-major order: cell index = row * 10 + column, with row 0 at the top.
    /// Each entry is 0 for empty or the color index of the block there.
    /// </summary>
    int[] dataInBlocks = new int[100];
    /// <summary>
    /// Lines waiting to be cleared: values 0-9 name a column, and values 10-19 name row (value -
    /// 10). Example: 3 is column 3, 15 is row 5.
    /// </summary>
    List<int> countComplete = new List<int>();

    private Color32[] _mycolorEffects = new Color32[10] {
        new Color32(185,195,216,255),
        new Color32(11,75,255,255),
        new Color32(209,188,109,255),
        new Color32(15,22,255,255),
        new Color32(252,215,28,255),
        new Color32(241,88,48,255),
        new Color32(17,218,163,255),
        new Color32(228,80,146,255),
        new Color32(41,219,22,255),
        new Color32(238,58,255,255)
    };


    /// <summary>
    /// Parent object for the grey preview of the dragged piece; ShowMagicBlock moves it to the
    /// snapped cell.
    /// </summary>
    public GameObject MagicBlock;

    GameObject _myMagic;
    /// <summary>
    /// Block id currently built under MagicBlock; -1 means none, so the first preview always builds
    /// a child.
    /// </summary>
    int oldIDBLOCK = -1;

    /// <summary>
    /// BlockSound loads these clips lazily on first use and then reuses them.
    /// </summary>
    AudioClip _audioPickup;
    AudioClip _audioPickdown;
    AudioClip _audioReturn;

    /// <summary>
    /// One source plays every block sound, so starting a new one cuts off any still playing.
    /// </summary>
    public AudioSource _myAudio;
    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start ()
    {
        // Must run before RESETGAME, since ResetMatrix reads SaveMap.isSaveData, mapInGame and
        // curScore.
        SaveMap.ReadRegister();
        // Zeroes the board before ResetMatrix either fills it from a save or zeroes it again.
        CreateMyMatrix();
        RESETGAME();
	}

    /// <summary>
    /// Toggles full screen and waits two frames for the mode change to take effect. It then
    /// reapplies the width and height recorded before the toggle.
    /// </summary>
    IEnumerator WaitForScreenChange(bool fullscreen)
    {
        int width = Screen.width;
        int height = Screen.height;

        Screen.fullScreen = fullscreen;

        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        Screen.SetResolution(width, height, Screen.fullScreen);
    }

    /// <summary>
    /// Waits five seconds, then spawns the two snow particle prefabs from Resources.
    /// </summary>
    IEnumerator createParticle()
    {
        yield return new WaitForSeconds(5f);
        Instantiate(Resources.Load("Particle/ParticleSnow"));
        Instantiate(Resources.Load("Particle/ParticleSnow2"));
    }


    /// <summary>
    /// Starts a round. It syncs the best score with PlayerPrefs, hides the game-over panel and
    /// resets the flags and counters. It then restores either the saved board and score or an empty
    /// board, and finally empties the piece tray.
    /// </summary>
    public void RESETGAME()
    {
        // The higher of the session best and the stored best wins: a higher session value is
        // written out, otherwise the stored value replaces it.
        if(_bestScore > PlayerPrefs.GetInt("BEST_SCORE", 0)) PlayerPrefs.SetInt("BEST_SCORE", _bestScore);
        else _bestScore = PlayerPrefs.GetInt("BEST_SCORE", 0);
        panelOver.SetActive(false);
        isCompleteEat = true;
        isEndGame = false;
        isHelpMe = false;
        // Matches the first-frame test in Update that hides every cell once the game ends.
        counterOver = 30;
        _myScore = 0;
        // Runs after _myScore is zeroed, so a saved game's score replaces the zero.
        ResetMatrix();
        _generates.ClearBlocks();
        GoogleAnalytics.instance.LogScreen("Play game !");
    }

	// Update is called once per frame
	void Update ()
    {
        // The X, P and T keys in turn open the save-me panel, write a screenshot with a random
        // number in its name to the persistent data folder, and set the score five above the best.
        if (Input.GetKeyDown(KeyCode.X))
        {
            isHelpMe = true;
            instance.ShowSaveMe();
        }
        else if (Input.GetKeyDown(KeyCode.P))
        {
            Debug.Log("Chụp ảnh");
            Application.CaptureScreenshot(Application.persistentDataPath + "/Screenshot" + UnityEngine.Random.Range(0,1250).ToString() + ".png");
        }
        else if(Input.GetKeyDown(KeyCode.T))
        {
            _myScore = _bestScore + 5;
        }
        else if(Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape closes the first open panel in this order: ranking, shop, save-me, settings,
            // confirm. Closing save-me restarts the round, the game-over panel reloads scene 0,
            // and with nothing open it opens settings.
            SoundController.instance.PlayMusic(0);
            if (panelRanking.activeSelf) panelRanking.SetActive(false);
            else if (_myShop != null && _myShop.activeSelf) _myShop.SetActive(false);
            else if (panelSaveMe != null && panelSaveMe.activeSelf)
            {
                panelSaveMe.SetActive(false);
                RESETGAME();
            }
            else if (panelSetting.activeSelf) panelSetting.SetActive(false);
            else if (panelAsk.activeSelf) panelAsk.SetActive(false);
            else if (panelOver.activeSelf) SceneManager.LoadScene(0);
            else BtnSetting();
        }

        // Game-over sequence: on the first frame (counter 30) every cell display is hidden, and
        // the panel appears when the counter reaches 0, on the 31st frame. The counter keeps
        // falling after that, and the activeSelf test stops the music and panel from firing again.
        if (isEndGame)
        {
            if(counterOver == 30) CellsManager._instance.DeActiveAll();
            else if (counterOver <= 0 && !panelOver.activeSelf)
            {
                SoundController.instance.PlayMusic(2);
                panelOver.SetActive(true);
            }
            counterOver--;
        }else
        {
            // Runs only while lines are queued; each frame removes one cell from each queued line.
            if(countComplete.Count > 0)
            {
                tempCount -= 2;
                // Because tempCount starts at 20 and steps by 2, this test passes on every
                // animation frame.
                if(tempCount % 2 == 0)
                {
                    for(int i = 0; i < countComplete.Count; i++)
                    {
                        // The step 9 - tempCount/2 runs 0 to 9 as tempCount goes 18 to 0. A column
                        // entry c clears row step of that column, top to bottom; a row entry 10+r
                        // clears column step of that row, left to right. Example: entries 3 and 15
                        // clear cells 3 and 50 on the first frame and 93 and 59 on the tenth.
                        if (countComplete[i] < 10) tempIndex = ((9 - tempCount/2) * 10) + countComplete[i];
                        else tempIndex = ((countComplete[i] - 10) * 10) + (9 - tempCount / 2);
                        // Zeroing the data as each cell disappears keeps the board array and the
                        // display in step during the animation.
                        dataInBlocks[tempIndex] = 0;
                        CellsManager._instance.DeActiveCell(tempIndex);
                    }
                }

                // Reached on the tenth frame, right after the last cell of each queued line is
                // removed.
                if(tempCount == 0)
                {
                    tempCount = 20;
                    // bonusComplete is indexed by how many lines cleared at once, so the array
                    // allows at most six lines in one drop: 1 line gives 20, 2 give 50, 3 give 80.
                    // A seventh entry in countComplete would index past the end.
                    numberScoreAdd = bonusComplete[countComplete.Count];
                    // Example: a drop that fills one row and one column adds bonusComplete[2] =
                    // 50, on top of the one point per cell that setCell already added.
                    _myScore += numberScoreAdd;                  
                    // Picks one of three clear sounds, music ids 3 to 5.
                    SoundController.instance.PlayMusic(UnityEngine.Random.Range(0, 1250) % 3 + 3);
                    countComplete.Clear();
                    // Clearing the list and raising this flag end the animation; tempCount is
                    // already back at 20 for the next clear.
                    isCompleteEat = true;
                }
            }

            // The labels are rewritten only when the score changed since the last frame.
            if (_oldScore != _myScore)
            {
                _oldScore = _myScore;
                _txtYOUR.text = _myScore.ToString();
                // The best score follows the current score upward live, but it reaches PlayerPrefs
                // only through RESETGAME.
                _bestScore = (_bestScore > _myScore) ? _bestScore : _myScore;
                _txtBEST.text = _bestScore.ToString();
            }  
        }
     
    }


    void CreateMyMatrix()
    {
        for (int i = 0; i < 100; i++)
        {
            dataInBlocks[i] = 0;
        }
    }

    /// <summary>
    /// With a save, it copies the saved board, draws each non-empty cell with its sprite and effect
    /// color, and takes the saved score. Without one, it zeroes the data and hides every cell.
    /// </summary>
    void ResetMatrix()
    {
        if(SaveMap.isSaveData)
        {
            for (int i = 0; i < 100; i++)
            {
                dataInBlocks[i] = SaveMap.mapInGame[i];
                if (SaveMap.mapInGame[i] != 0)
                {
                    // The saved value is used directly as the color index, so it must be below 10
                    // to select a sprite and an effect color.
                    CellsManager._instance.ActiveCell(_myColorBlocks[SaveMap.mapInGame[i]], i, _mycolorEffects[SaveMap.mapInGame[i]]);
                }
            }
            _myScore = SaveMap.curScore;
            HelpMeScript.ResetSaveMeSaved();
        }else
        {
            HelpMeScript.ResetSaveMe();
            for (int i = 0; i < 100; i++)
            {
                dataInBlocks[i] = 0;
            }
            CellsManager._instance.DeActiveAll();
        }
    }

    /// <summary>
    /// index is a column 0-9; the column is full when all ten cells index, index+10, ..., index+90
    /// are non-zero.
    /// </summary>
    public bool checkCompleteColumn(int index)
    {
        if (dataInBlocks[index] == 0) return false;
        if (dataInBlocks[index + 10] == 0) return false;
        if (dataInBlocks[index + 20] == 0) return false;
        if (dataInBlocks[index + 30] == 0) return false;
        if (dataInBlocks[index + 40] == 0) return false;
        if (dataInBlocks[index + 50] == 0) return false;
        if (dataInBlocks[index + 60] == 0) return false;
        if (dataInBlocks[index + 70] == 0) return false;
        if (dataInBlocks[index + 80] == 0) return false;
        if (dataInBlocks[index + 90] == 0) return false;
        return true;
    }

    /// <summary>
    /// index is a row 0-9; the row is full when cells index*10 through index*10+9 are all non-zero.
    /// </summary>
    public bool checkCompleteRow(int index)
    {
        if (dataInBlocks[index * 10] == 0) return false;
        if (dataInBlocks[index * 10 + 1] == 0) return false;
        if (dataInBlocks[index * 10 + 2] == 0) return false;
        if (dataInBlocks[index * 10 + 3] == 0) return false;
        if (dataInBlocks[index * 10 + 4] == 0) return false;
        if (dataInBlocks[index * 10 + 5] == 0) return false;
        if (dataInBlocks[index * 10 + 6] == 0) return false;
        if (dataInBlocks[index * 10 + 7] == 0) return false;
        if (dataInBlocks[index * 10 + 8] == 0) return false;
        if (dataInBlocks[index * 10 + 9] == 0) return false;
        return true;
    }

    /// <summary>
    /// Tests whether shape typeBlock fits with its anchor cell at index; when isAction is true, it
    /// also writes indexColor into the shape's cells through setCell. With isAction false it only
    /// answers, so a caller can probe a placement without changing the board. Shape ids outside
    /// 0-30 return false.
    /// </summary>
    public bool isAvailablePickDown(int typeBlock, int index, int indexColor, bool isAction = true)
    {
        // The -1 that getIndexOfBlock returns for an off-board position is turned away here.
        if (index < 0 || index > 99) return false;
        // In each case the row and column tests come before the cell reads, and && stops at the
        // first false one, so no offset reads past the array or wraps onto the next row. Example:
        // shape 1 at index 95 fails index < 90 and never reads cell 105.
        switch (typeBlock)
        {
            case 0:
                if (dataInBlocks[index] == 0)
                {
                    if (isAction) setCell(index, indexColor);
                    return true;
                }
                return false;
            case 1:
                if (index < 90 && dataInBlocks[index] == 0 && dataInBlocks[index + 10] == 0)
                {
                    if (isAction)
                    {
                        setCell(index, indexColor, false);
                        setCell(index + 10, indexColor);
                    }
                    return true;
                }
                return false;
            case 2:
                if (index % 10 != 9 && dataInBlocks[index] == 0 && dataInBlocks[index + 1] == 0)
                {
                    if (isAction)
                    {
                        setCell(index, indexColor, true, false);
                        setCell(index + 1, indexColor);
                    }
                    return true;
                }
                return false;

            case 3:
                // Shape 3 covers the anchor, the cell to its left and the cell below that one.
                // Example: index 45 fills 44, 45 and 54. Column 0 and row 9 are excluded because
                // those cells would wrap or leave the board.
                if (index % 10 != 0 && index / 10 != 9 && dataInBlocks[index] == 0 && dataInBlocks[index + 9] == 0 && dataInBlocks[index - 1] == 0)
                {
                    if (isAction)
                    {
                        setCell(index - 1, indexColor, false, false);
                        setCell(index, indexColor);
                        setCell(index + 9, indexColor);
                    }

                    return true;
                }
                return false;

            case 4:
                if (index % 10 != 0 && index / 10 != 9 && dataInBlocks[index] == 0 && dataInBlocks[index + 10] == 0 && dataInBlocks[index - 1] == 0)
                {
                    if (isAction)
                    {
                        setCell(index, indexColor, false,false);
                        setCell(index - 1, indexColor);
                        setCell(index + 10, indexColor);
                    }

                    return true;
                }
                return false;

            case 5:
                if (index % 10 != 0 && index / 10 != 9 && dataInBlocks[index] == 0 && dataInBlocks[index + 10] == 0 && dataInBlocks[index + 9] == 0)
                {
                    if (isAction)
                    {
                        setCell(index + 10, indexColor, false, false);
                        setCell(index + 9, indexColor);
                        setCell(index, indexColor);
                    }

                    return true;
                }
                return false;

            case 6:
                if (index % 10 != 9 && index / 10 != 9 && dataInBlocks[index] == 0 && dataInBlocks[index + 10] == 0 && dataInBlocks[index + 11] == 0)
                {
                    if (isAction)
                    {
                        setCell(index + 10, indexColor, false, false);
                        setCell(index + 11, indexColor);
                        setCell(index, indexColor);
                    }

                    return true;
                }
                return false;

            case 7:
                if (index % 10 > 1 && dataInBlocks[index] == 0 && dataInBlocks[index - 1] == 0 && dataInBlocks[index - 2] == 0)
                {
                    if (isAction)
                    {
                        setCell(index, indexColor, true, false);
                        setCell(index - 1, indexColor, true, false);
                        setCell(index - 2, indexColor);
                    }

                    return true;
                }
                return false;

            case 8:
                if (index < 80 && dataInBlocks[index] == 0 && dataInBlocks[index + 10] == 0 && dataInBlocks[index + 20] == 0)
                {
                    if (isAction)
                    {
                        setCell(index, indexColor, false);
                        setCell(index + 10, indexColor, false);
                        setCell(index + 20, indexColor);
                    }

                    return true;
                }
                return false;

            case 9:
                // The 2x2 square shows the setCell flag pattern. Columns are checked at index+10
                // and index+11, the last cells placed in each column, and rows at index+1 and
                // index+11, the last in each row. Each of the four lines is therefore tested once,
                // after its cells are filled.
                if (index / 10 != 9 && index % 10 != 9 && dataInBlocks[index] == 0 && dataInBlocks[index + 1] == 0 && dataInBlocks[index + 10] == 0 && dataInBlocks[index + 11] == 0)
                {
                    if (isAction)
                    {
                        setCell(index, indexColor,false, false);
                        setCell(index + 1, indexColor, false);
                        setCell(index + 10, indexColor,true, false);
                        setCell(index + 11, indexColor);
                    }

                    return true;
                }
                return false;

            case 10:
                if (index / 10 != 0 && index % 10 != 0 && index % 10 != 9 && dataInBlocks[index] == 0 && dataInBlocks[index - 1] == 0 && dataInBlocks[index - 10] == 0 && dataInBlocks[index + 1] == 0)
                {
                    if (isAction)
                    {
                        setCell(index, indexColor, false, false);
                        setCell(index - 1, indexColor, true,false);
                        setCell(index - 10, indexColor);
                        setCell(index + 1, indexColor);
                    }

                    return true;
                }
                return false;

            case 11:
                if (index / 10 != 9 && index % 10 != 0 && index % 10 != 9 && dataInBlocks[index] == 0 && dataInBlocks[index - 1] == 0 && dataInBlocks[index + 10] == 0 && dataInBlocks[index + 1] == 0)
                {
                    if (isAction)
                    {
                        setCell(index, indexColor, false, false);
                        setCell(index - 1, indexColor, true,false);
                        setCell(index + 10, indexColor);
                        setCell(index + 1, indexColor);
                    }

                    return true;
                }
                return false;

            case 12:
                if (index / 10 != 9 && index / 10 != 0 && index % 10 != 0 && dataInBlocks[index] == 0 && dataInBlocks[index - 10] == 0 && dataInBlocks[index + 10] == 0 && dataInBlocks[index - 1] == 0)
                {
                    if (isAction)
                    {
                        setCell(index, indexColor, false, false);
                        setCell(index - 10, indexColor, false);
                        setCell(index + 10, indexColor);
                        setCell(index - 1, indexColor);
                    }

                    return true;
                }
                return false;

            case 13:
                if (index / 10 != 9 && index / 10 != 0 && index % 10 != 9 && dataInBlocks[index] == 0 && dataInBlocks[index - 10] == 0 && dataInBlocks[index + 10] == 0 && dataInBlocks[index + 1] == 0)
                {
                    if (isAction)
                    {
                        setCell(index, indexColor, false, false);
                        setCell(index - 10, indexColor, false);
                        setCell(index + 10, indexColor);
                        setCell(index + 1, indexColor);
                    }

                    return true;
                }
                return false;

            case 14:
                if (index / 10 < 7 && dataInBlocks[index] == 0 && dataInBlocks[index + 10] == 0 && dataInBlocks[index + 20] == 0 && dataInBlocks[index + 30] == 0)
                {
                    if (isAction)
                    {
                        setCell(index, indexColor, false);
                        setCell(index + 10, indexColor, false);
                        setCell(index + 20, indexColor, false);
                        setCell(index + 30, indexColor);
                    }

                    return true;
                }
                return false;

            case 15:
                if (index % 10 < 7 && dataInBlocks[index] == 0 && dataInBlocks[index + 1] == 0 && dataInBlocks[index + 2] == 0 && dataInBlocks[index + 3] == 0)
                {
                    if (isAction)
                    {
                        setCell(index, indexColor, true,false);
                        setCell(index + 1, indexColor, true, false);
                        setCell(index + 2, indexColor, true, false);
                        setCell(index + 3, indexColor);
                    }

                    return true;
                }
                return false;

            case 16:
                if (index / 10 != 0 && index % 10 != 0 && index % 10 != 9 && dataInBlocks[index] == 0 && dataInBlocks[index + 1] == 0 && dataInBlocks[index - 1] == 0 && dataInBlocks[index - 11] == 0)
                {
                    if (isAction)
                    {
                        setCell(index, indexColor, true, false);
                        setCell(index + 1, indexColor, true, false);
                        setCell(index - 1, indexColor, false);
                        setCell(index - 11, indexColor);
                    }

                    return true;
                }
                return false;

            case 17:
                if (index / 10 != 0 && index % 10 != 0 && index % 10 != 9 && dataInBlocks[index] == 0 && dataInBlocks[index + 1] == 0 && dataInBlocks[index - 1] == 0 && dataInBlocks[index - 9] == 0)
                {
                    if (isAction)
                    {
                        setCell(index, indexColor, true, false);
                        setCell(index - 1, indexColor, true, false);
                        setCell(index + 1, indexColor, false);
                        setCell(index - 9, indexColor);
                    }

                    return true;
                }
                return false;

            case 18:
                if (index / 10 != 9 && index % 10 != 0 && index % 10 != 9 && dataInBlocks[index] == 0 && dataInBlocks[index + 1] == 0 && dataInBlocks[index - 1] == 0 && dataInBlocks[index + 11] == 0)
                {
                    if (isAction)
                    {
                        setCell(index, indexColor, true, false);
                        setCell(index - 1, indexColor, true, false);
                        setCell(index + 1, indexColor, false);
                        setCell(index + 11, indexColor);
                    }

                    return true;
                }
                return false;

            case 19:
                if (index / 10 != 9 && index % 10 != 0 && index % 10 != 9 && dataInBlocks[index] == 0 && dataInBlocks[index + 1] == 0 && dataInBlocks[index - 1] == 0 && dataInBlocks[index + 9] == 0)
                {
                    if (isAction)
                    {
                        setCell(index, indexColor, true, false);
                        setCell(index + 1, indexColor, true, false);
                        setCell(index - 1, indexColor, false);
                        setCell(index + 9, indexColor);
                    }   

                    return true;
                }
                return false;

            case 20:
                if (index % 10 < 6 && dataInBlocks[index] == 0 && dataInBlocks[index + 1] == 0 && dataInBlocks[index + 2] == 0 && dataInBlocks[index + 3] == 0 && dataInBlocks[index + 4] == 0)
                {
                    if (isAction)
                    {
                        setCell(index, indexColor, true, false);
                        setCell(index + 1, indexColor, true, false);
                        setCell(index + 2, indexColor, true, false);
                        setCell(index + 3, indexColor, true, false);
                        setCell(index + 4, indexColor);
                    }

                    return true;
                }
                return false;

            case 21:
                if (index / 10 < 6 && dataInBlocks[index] == 0 && dataInBlocks[index + 10] == 0 && dataInBlocks[index + 20] == 0 && dataInBlocks[index + 30] == 0 && dataInBlocks[index + 40] == 0)
                {
                    if (isAction)
                    {
                        setCell(index, indexColor, false);
                        setCell(index + 10, indexColor, false);
                        setCell(index + 20, indexColor, false);
                        setCell(index + 30, indexColor, false);
                        setCell(index + 40, indexColor);
                    }

                    return true;
                }
                return false;

            case 22:
                if (index / 10 < 8 && index %10 > 1 && dataInBlocks[index] == 0 && dataInBlocks[index - 1] == 0 && dataInBlocks[index - 2] == 0 && dataInBlocks[index + 10] == 0 && dataInBlocks[index + 20] == 0)
                {
                    if (isAction)
                    {
                        setCell(index, indexColor, false, false);
                        setCell(index - 1, indexColor, true, false);
                        setCell(index - 2, indexColor);
                        setCell(index + 10, indexColor, false);
                        setCell(index + 20, indexColor);
                    }

                    return true;
                }
                return false;

            case 23:
                if (index / 10 < 8 && index % 10 < 8 && dataInBlocks[index] == 0 && dataInBlocks[index + 1] == 0 && dataInBlocks[index + 2] == 0 && dataInBlocks[index + 10] == 0 && dataInBlocks[index + 20] == 0)
                {
                    if (isAction)
                    {
                        setCell(index, indexColor, false, false);
                        setCell(index + 1, indexColor, true,false);
                        setCell(index + 2, indexColor);
                        setCell(index + 10, indexColor, false);
                        setCell(index + 20, indexColor);
                    }

                    return true;
                }
                return false;

            case 24:
                if (index / 10 > 1 && index %10 > 1 && dataInBlocks[index] == 0 && dataInBlocks[index - 1] == 0 && dataInBlocks[index - 2] == 0 && dataInBlocks[index - 10] == 0 && dataInBlocks[index - 20] == 0)
                {
                    if (isAction)
                    {
                        setCell(index, indexColor, false, false);
                        setCell(index - 1, indexColor, true,false);
                        setCell(index - 2, indexColor);
                        setCell(index - 10, indexColor, false);
                        setCell(index - 20, indexColor);
                    }

                    return true;
                }
                return false;

            case 25:
                if (index / 10 > 1 && index %10 < 8 && dataInBlocks[index] == 0 && dataInBlocks[index + 1] == 0 && dataInBlocks[index + 2] == 0 && dataInBlocks[index - 10] == 0 && dataInBlocks[index - 20] == 0)
                {
                    if (isAction)
                    {
                        setCell(index, indexColor, false,false);
                        setCell(index + 1, indexColor, true,false);
                        setCell(index + 2, indexColor);
                        setCell(index - 10, indexColor, false);
                        setCell(index - 20, indexColor);
                    }

                    return true;
                }
                return false;

            case 26:
                if (index / 10 != 9 && index % 10 < 8 && dataInBlocks[index] == 0 && dataInBlocks[index + 1] == 0 && dataInBlocks[index + 11] == 0 && dataInBlocks[index + 12] == 0)
                {
                    if (isAction)
                    {
                        setCell(index, indexColor, true,false);
                        setCell(index + 1, indexColor, false);
                        setCell(index + 11, indexColor, true,false);
                        setCell(index + 12, indexColor);
                    }

                    return true;
                }
                return false;

            case 27:
                if (index / 10 != 9 && index %10 > 1 && dataInBlocks[index] == 0 && dataInBlocks[index - 1] == 0 && dataInBlocks[index + 9] == 0 && dataInBlocks[index + 8] == 0)
                {
                    if (isAction)
                    {
                        setCell(index, indexColor, true,false);
                        setCell(index - 1, indexColor, false);
                        setCell(index + 9, indexColor, true,false);
                        setCell(index + 8, indexColor);
                    }

                    return true;
                }
                return false;

            case 28:
                if (index / 10 < 8 && index % 10 != 9 && dataInBlocks[index] == 0 && dataInBlocks[index + 10] == 0 && dataInBlocks[index + 11] == 0 && dataInBlocks[index + 21] == 0)
                {
                    if (isAction)
                    {
                        setCell(index, indexColor, false);
                        setCell(index + 10, indexColor, true,false);
                        setCell(index + 11, indexColor, false);
                        setCell(index + 21, indexColor);
                    }

                    return true;
                }
                return false;

            case 29:
                if (index / 10 < 8 && index % 10 != 0 && dataInBlocks[index] == 0 && dataInBlocks[index + 10] == 0 && dataInBlocks[index + 9] == 0 && dataInBlocks[index + 19] == 0)
                {
                    if (isAction)
                    {
                        setCell(index, indexColor, false);
                        setCell(index + 10, indexColor, true,false);
                        setCell(index + 9, indexColor, false);
                        setCell(index + 19, indexColor);
                    }

                    return true;
                }
                return false;

            case 30:
                // The 3x3 square needs its anchor in rows 0-7 and columns 0-7. Example: index 77
                // fills 77-79, 87-89 and 97-99, while index 78 fails index % 10 < 8.
                if (index / 10 < 8 && index % 10 < 8 && dataInBlocks[index] == 0 && dataInBlocks[index + 1] == 0 && dataInBlocks[index + 2] == 0
                    && dataInBlocks[index + 10] == 0 && dataInBlocks[index + 11] == 0 && dataInBlocks[index + 12] == 0
                    && dataInBlocks[index + 20] == 0 && dataInBlocks[index + 21] == 0 && dataInBlocks[index + 22] == 0)
                {
                    if (isAction)
                    {
                        setCell(index, indexColor, false, false);
                        setCell(index + 1, indexColor, false, false);
                        setCell(index + 2, indexColor, false);
                        setCell(index + 10, indexColor, false, false);
                        setCell(index + 11, indexColor, false, false);
                        setCell(index + 12, indexColor, false);
                        setCell(index + 20, indexColor, true, false);
                        setCell(index + 21, indexColor, true, false);
                        setCell(index + 22, indexColor);
                    }

                    return true;
                }
                return false;
        }
        
        return false;
    }


    /// <summary>
    /// Writes one cell, updates its display and adds one point. It then queues the cell's column
    /// and row if they are now full. isAvailablePickDown turns checkC or checkR off on a piece's
    /// earlier cells in the same column or row, so a line the piece completes is queued once and
    /// only after all the piece's cells in it are written.
    /// </summary>
    void setCell(int index, int indexColor, bool checkC = true, bool checkR = true)
    {
        dataInBlocks[index] = indexColor;
        if (indexColor == 0) CellsManager._instance.DeActiveCell(index);
        else CellsManager._instance.ActiveCell(_myColorBlocks[indexColor], index, _mycolorEffects[indexColor]);
        _myScore++;
        if (checkC && checkCompleteColumn(index % 10)) countComplete.Add(index % 10);
        if (checkR && checkCompleteRow(index / 10)) countComplete.Add(10 + index / 10);
        // Any queued line holds isCompleteEat false until Update finishes the clear animation.
        if (countComplete.Count != 0) isCompleteEat = false;
    }



    /// <summary>
    /// Converts a drag position to a cell index, or -1 when the anchor lands off the board.
    /// firstCell is the anchor cell's offset inside the piece, scaled like the dragged piece, so
    /// the anchor rather than the piece's origin is snapped.
    /// </summary>
    public int getIndexOfBlock(Vector3 curPosition, Vector3 firstCell)
    {
        curPosition = curPosition + firstCell * BlockScript.ClickScale;

        // Example: x = -169 gives (-169 + 305) / 68 = 2, column 2; y = 281 gives (281 - 417) / -68
        // = 2, row 2; the result is 22. Any position within half a cell of a centre snaps to that
        // cell.
        indexX = (int)Math.Round((curPosition.x - startX) / stepUp);
        if (indexX < 0 || indexX > 9) return -1;

        indexY = (int)Math.Round((curPosition.y - startY) / -stepUp);
        if (indexY < 0 || indexY > 9) return -1;

        return indexY * 10 + indexX;
    }

    /// <summary>
    /// Shows or hides the grey preview of where a dragged piece would land. The preview piece is
    /// rebuilt only when idBlock differs from the last one; otherwise only the parent moves to the
    /// cell at index.
    /// </summary>
    public void ShowMagicBlock(bool isEnable, int idBlock, int index, Vector3 _offset)
    {
        if (isEnable)
        {
            MagicBlock.SetActive(true);

            if(idBlock != oldIDBLOCK)
            {
                // Unity destroys these children at the end of the frame, so the old preview is
                // gone before the next render.
                foreach (Transform child in MagicBlock.transform)
                {
                    Destroy(child.gameObject);    
                }

                _myMagic = Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/Blocks/Block" + idBlock));
                // Marked as a preview, and its collider is switched off so collider hits never
                // reach it.
                _myMagic.GetComponent<BlockScript>().isMagicBlock = true;
                _myMagic.GetComponent<BoxCollider2D>().enabled = false;
                _myMagic.transform.SetParent(MagicBlock.transform);
                _myMagic.transform.localScale = Vector3.one * BlockScript.ClickScale;
                // The offset is subtracted so the piece's anchor cell, not its origin, sits on the
                // target cell.
                _myMagic.transform.localPosition = Vector3.zero - _offset * BlockScript.ClickScale;
                foreach (Transform child in _myMagic.transform)
                {
                    // The grey tint on every child sets the preview apart from the real pieces.
                    child.GetComponent<Image>().color = new Color32(150, 150, 150, 255);
                }
                oldIDBLOCK = idBlock;
            }

            // Inverse of getIndexOfBlock: index 22 puts the preview at (-169, 281).
            MagicBlock.transform.localPosition = new Vector3( startX + (stepUp * (index%10)), startY - (stepUp * (index/10)));
        }
        else
        {
            MagicBlock.SetActive(false);
        }
    }

    public void BtnSetting()
    {
        SoundController.instance.PlayMusic(1);
        panelSetting.SetActive(true);
    }

    public void BtnReplay()
    {
        SoundController.instance.PlayMusic(1);
        panelAsk.SetActive(true);
    }

    /// <summary>
    /// Saves the board, the score and the ids of the three tray pieces; an empty tray slot is saved
    /// as 0.
    /// </summary>
    public void SaveAndExit()
    {
        int[] idBlocks = new int[3];
        if (GenerateTemplateBlocks.blocksInBottoms[0] == null) idBlocks[0] = 0;
        else idBlocks[0] = GenerateTemplateBlocks.blocksInBottoms[0].idBlock;

        if (GenerateTemplateBlocks.blocksInBottoms[1] == null) idBlocks[1] = 0;
        else idBlocks[1] = GenerateTemplateBlocks.blocksInBottoms[1].idBlock;

        if (GenerateTemplateBlocks.blocksInBottoms[2] == null) idBlocks[2] = 0;
        else idBlocks[2] = GenerateTemplateBlocks.blocksInBottoms[2].idBlock;

        SaveMap.SaveData(dataInBlocks, _myScore, idBlocks);
    }

    /// <summary>
    /// Builds the save-me panel from Resources on first use, as a sibling of the game page placed
    /// at z -0.5; later calls only show the existing one. ShowShop follows the same pattern for the
    /// shop.
    /// </summary>
    public void ShowSaveMe()
    {
        if(panelSaveMe == null)
        {
            panelSaveMe = Instantiate(Resources.Load("Prefabs/HelpMe")) as GameObject;
            panelSaveMe.transform.SetParent(panelGamePage.transform.parent);
            panelSaveMe.transform.localScale = Vector3.one;
            panelSaveMe.transform.localPosition = new Vector3(0, 0, -0.5f);
        }else
        {
            panelSaveMe.SetActive(true);
        }
    }

    public void ShowShop()
    {
        if (_myShop == null)
        {
            _myShop = Instantiate(Resources.Load("Prefabs/Shop")) as GameObject;
            _myShop.transform.SetParent(panelGamePage.transform.parent);
            _myShop.transform.localScale = Vector3.one;
            _myShop.transform.localPosition = new Vector3(0, 0, -0.5f);
        }
        else
        {
            _myShop.SetActive(true);
        }
    }

    /// <summary>
    /// Picks one of four rescue clears. Random.Range(0, 1250) yields 0-1249, so remainders 0 and 1
    /// come up 313 times in 1250, and 2 and 3 come up 312 times. The clears change only the board;
    /// the score and countComplete stay as they are.
    /// </summary>
    public void SaveMeSuccessed()
    {
        int temp = UnityEngine.Random.Range(0, 1250) % 4;
        if (temp == 0) SaveMeMethod0();
        else if (temp == 1) SaveMeMethod1();
        else if (temp == 2) SaveMeMethod2();
        else if (temp == 3) SaveMeMethod3();
     
    }

    /// <summary>
    /// Empties cells 0-49, rows 0-4, the top half.
    /// </summary>
    void SaveMeMethod0()
    {
        for (int i = 0; i < 50; i++)
        {
            if (dataInBlocks[i] != 0)
            {
                dataInBlocks[i] = 0;
                CellsManager._instance.DeActiveCell(i);
            }
        }
    }

    /// <summary>
    /// Empties cells 50-99, rows 5-9, the bottom half.
    /// </summary>
    void SaveMeMethod1()
    {
        for (int i = 50; i < 100; i++)
        {
            if (dataInBlocks[i] != 0)
            {
                dataInBlocks[i] = 0;
                CellsManager._instance.DeActiveCell(i);
            }
        }
    }

    /// <summary>
    /// Empties columns 0-4, the left half, in every row.
    /// </summary>
    void SaveMeMethod2()
    {
        for (int i = 0; i < 100; i++)
        {
            if (i % 10 < 5) if (dataInBlocks[i] != 0)
                {
                    dataInBlocks[i] = 0;
                    CellsManager._instance.DeActiveCell(i);
                }
        }
    }

    /// <summary>
    /// Empties columns 5-9, the right half, in every row.
    /// </summary>
    void SaveMeMethod3()
    {
        for (int i = 0; i < 100; i++)
        {
            if (i % 10 > 4) if (dataInBlocks[i] != 0)
                {
                    dataInBlocks[i] = 0;
                    CellsManager._instance.DeActiveCell(i);
                }
        }
    }


    /// <summary>
    /// Plays the pickup sound for 0, the put-down sound for 1 and the return sound for any other
    /// value. Each clip loads from Resources the first time it is needed.
    /// </summary>
    public void BlockSound(int index)
    {
        if(index == 0)
        {
            if (_audioPickup == null)
            {
                _audioPickup = Resources.Load<AudioClip>("Sounds/S_Block_Pickup");
            }
            _myAudio.clip = _audioPickup;
            _myAudio.Play();
        }else if(index == 1)
        {
            if (_audioPickdown == null)
            {
                _audioPickdown = Resources.Load<AudioClip>("Sounds/S_Block_Pickdown");
            }
            _myAudio.clip = _audioPickdown;
            _myAudio.Play();
        }else
        {
            if (_audioReturn == null)
            {
                _audioReturn = Resources.Load<AudioClip>("Sounds/S_Block_Return");
            }
            _myAudio.clip = _audioReturn;
            _myAudio.Play();
        }
    }
}
