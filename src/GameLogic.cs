/*
 * Runs a stacking round. Each PauseBox call stops the moving box and compares its edges with the
 * previous box. It then ends the round, snaps a near-perfect drop, or trims the overhang into cut
 * pieces before AddBox spawns the next box higher up. Every drop plays the next note of a randomly
 * chosen melody and spawns a note object. Static fields are shared with other scripts, and Start
 * resets them.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class GameLogic : MonoBehaviour
{
    public Transform BackGround;
    public Transform note;
    public Transform note2;

    public Transform startMovingBox;
    public Transform MovingBox;
    public Transform cutBox;
    /// <summary>
    /// Used as a tween duration in seconds, not a speed: a 15-unit move takes 6.3 s, about 2.4
    /// units per second.
    /// </summary>
    public static float boxSpeed = 6.3f;
    public Transform BoxParent;

    public Transform gameOver1;
    public Transform gameOver2;
    public Transform Camera;

    public Transform systemMsg;

    public Transform ui;

    public Text txtScore;

    public Button newPlayerTip;


    

    public AudioClip pauseSound1;
    public AudioClip pauseSound2;
    public AudioClip pauseSound3;
    public AudioClip pauseSound4;
    public AudioClip pauseSound5;
    public AudioClip pauseSound6;
    public AudioClip pauseSound7;
    public AudioClip pauseSound8;
    public AudioClip pauseSound9;
    public AudioClip pauseSound10;
    public AudioClip pauseSound11;
    public AudioClip pauseSound12;
    public AudioClip pauseSound13;
    public AudioClip pauseSound14;

    public AudioSource boxSound;

    /// <summary>
    /// One melody per row; each entry is a 1-based index into pauseSound, so 1 plays pauseSound1.
    /// </summary>
    private int[][] Musicscore = { new int[] { 1, 1, 5, 5, 6, 6, 5, 4, 4, 3, 3, 2, 2, 1,

                                               5, 5, 4, 4, 3, 3, 2, 5, 5, 4, 4, 3, 3, 2,

                                               1, 1, 5, 5, 6, 6, 5, 4, 4, 3, 3, 2, 2, 1
                                                },
                                   new int[] { 10,10,11,12,12,11,10,9,8,8,9,10,10,9,9,

                                               10,10,11,12,12,11,10,9,8,8,9,10,9,8,8,

                                               9,9,10,8,9,10,11,10,8,9,10,11,10,9,8,9,

                                               5,10,10,11,12,12,11,10,9,8,8,9,10,9,8,8, },

                                   new int[] { 8,9,10,8,8,9,10,8,10,11,12,10,11,12,12,

                                               13,12,11,10 ,8,12,13,12,11,10,8,9,5,8,9,

                                               5,8,},

                                   new int[] { 6,7,8 ,8,8,8,7,10,10,13,13,13,12,11,

                                               12,8,8,11,11,11,11,10,7,10,9,9,8,7,8 ,8,7,8,

                                               8 ,8, 8, 7,10,10,13,13,13,12,11,12,8,8,11,11,

                                               11,11,10,9,7,8 ,6},

                                   new int[] {  12,10,11,12,10,11,12,5,6,7,8,9,10,11,10,

                                      8,9,10,3,4,5,6,5,4,5,3,4,5,4,6,5,4,3,2,3,

                                      2,1,2,3,4, 5,6 },
                                      
                                   new int[] {  3,4, 5,6,8,7, 5,3,3, 3,7,6,2,3,4,6, 5,4,3,2,4,3,

                                      3,4, 5,6,8,7, 5,3,3, 3,7,6,2,3,4,6,5,4,3,2,

                                      4,3,3, 4, 5,6,4, 2   , 5,5,5 ,7,6,2,3,4,6,5,

                                      4,3,2,1
                                   }};

    private float noteMinX = -2;
    private float noteMaxX = 2;
    private float noteY = 5.5f;
    private float noteZ = 9.6f;

    /// <summary>
    /// Total overhang below this width counts as a perfect drop and is snapped rather than trimmed.
    /// </summary>
    private float perfectOff = 0.07f;

    /// <summary>
    /// Index into startPosX and the BoxStart direction table; BoxStart flips it each time a box
    /// starts.
    /// </summary>
    public static int LeftorRight;

    private Transform gameOver;



    /// <summary>
    /// Position, scale and world width of the top settled box, the reference the next drop is
    /// measured against.
    /// </summary>
    private Transform lastBox;
    private float lastX;
    private float lastScale;
    private float lastSize;
    private float addY = 0.65f;
    /// <summary>
    /// Growth factor for the fourth and later consecutive perfect drops.
    /// </summary>
    private float addScale = 1.03f;
    private float minSize = 0.02f;


    private int[] curMusicscore;
    
    private int cueNote;
    private AudioClip[] pauseSound;
    
    /// <summary>
    /// True from a drop until AddBox spawns the next box, and left true after GameOver; BoxEnter
    /// and ADScript read it.
    /// </summary>
    public static bool Paused;
    private int perfectCount;


    public static int boxCount;

    private float downTime = 1.5f;


    float[] startPosX = { -2.7f, 2.7f };

    /// <summary>
    /// Replaced by the first box's width and x scale when it drops; a world width converts to a
    /// scale as width / boxSize * boxScale.
    /// </summary>
    float boxSize = 3.26f;
    float boxScale = 1;

    bool IsContinued;


    /// <summary>
    /// Start sets this false and a successful share sets it true; GameContinue consumes it.
    /// </summary>
    public static bool canContinue = true;
    public void PauseBox()
    {
        Paused = true;
        MovingBox.DOPause();

        float curX = MovingBox.position.x;
        float sizeX = MovingBox.gameObject.GetComponent<Renderer>().bounds.size.x;
        // Edge differences with the last box: gapOneX below 0 means the moving box sticks out on
        // the left, gapAnotherX above 0 on the right.
        float gapOneX = curX - sizeX * 0.5f - (lastX - lastSize * 0.5f);
        float gapAnotherX = curX + sizeX * 0.5f - (lastX + lastSize * 0.5f);
        float gapLeft;
        float gapRight;
        if (gapOneX > 0)
        {
            gapLeft = 0;
        }
        else
        {
            gapLeft = -gapOneX;
        }
        if (gapAnotherX < 0)
        {
            gapRight = 0;
        }
        else
        {
            gapRight = gapAnotherX;
        }

        // Total width hanging past the last box. Example: the last box spans -1..1 and the moving
        // box spans -0.5..1.5, so gapLeft is 0, gapRight is 0.5, and the total is 0.5.
        float overlaps = gapLeft + gapRight;

        // The first drop has nothing below to compare with, so it is never trimmed and instead
        // records the reference width and scale.
        if (MovingBox == startMovingBox)
        {
            PlaySound();
            AddNote(1);
            boxSize = startMovingBox.gameObject.GetComponent<Renderer>().bounds.size.x;
            boxScale = MovingBox.localScale.x;
        }
        else
        {
            // Overhang equal to the full width means no contact with the box below.
            if (overlaps >= sizeX)
            {
                GameOver();
                return;

            }
            else if (overlaps < perfectOff || curX == lastX)
            {
                PlaySound();
                ChangeColor();
                AddNote(2);
                // perfectCount is raised after this test, so growth starts on the fourth perfect
                // drop in a row, and it is capped at the starting scale.
                if (perfectCount >= 3)
                {
                    float newScale = sizeX / boxSize * boxScale * addScale;
                    if (newScale > boxScale)
                    {
                        newScale = boxScale;
                    }
                    MovingBox.localScale = new Vector3(newScale, MovingBox.localScale.y, MovingBox.localScale.z);
                }

                perfectCount++;
                // Snapping to lastX drops the small overhang, so the stack keeps the same width.
                MovingBox.position = new Vector3(lastX, MovingBox.position.y, MovingBox.position.z);
            }
            else
            {
                PlaySound();
                AddNote(1);
                perfectCount = 0;
                // Continuing the example with boxSize 3.26 and boxScale 1: a 2-wide box with 0.5
                // of overhang keeps 1.5, so its scale becomes 1.5 / 3.26 ≈ 0.46.
                float newScale = (sizeX - overlaps) / boxSize * boxScale;
                // Ends the round when the trimmed width is too thin to stand on.
                if (sizeX - overlaps < minSize)
                {
                    GameOver();
                    return;
                }

                MovingBox.localScale = new Vector3(newScale, MovingBox.localScale.y, MovingBox.localScale.z);

                // Left overhang: the cut piece takes the left part and the box shifts right by
                // half of it.
                if (gapOneX < 0)
                {
                    gapOneX = -gapOneX;
                    Transform CutPartLeft = Instantiate(cutBox, new Vector3(curX - sizeX * 0.5f + gapOneX * 0.5f, MovingBox.position.y, MovingBox.position.z), MovingBox.rotation) as Transform;
                    CutPartLeft.localScale = new Vector3(gapOneX / boxSize * boxScale, MovingBox.localScale.y, MovingBox.localScale.z);
                    MovingBox.position = new Vector3(curX + gapOneX * 0.5f, MovingBox.position.y, MovingBox.position.z);

                }
                // In the example, the right piece sits at 1.25 with width 0.5, and the box moves
                // from 0.5 to 0.25, spanning -0.5..1.
                if (gapAnotherX > 0)
                {
                    Transform CutPartRight = Instantiate(cutBox, new Vector3(curX + sizeX * 0.5f - gapAnotherX * 0.5f, MovingBox.position.y, MovingBox.position.z), MovingBox.rotation) as Transform;
                    CutPartRight.localScale = new Vector3(gapAnotherX / boxSize * boxScale, MovingBox.localScale.y, MovingBox.localScale.z);
                    MovingBox.position = new Vector3(curX - gapAnotherX * 0.5f, MovingBox.position.y, MovingBox.position.z);

                }
            }
        }
        // These must be recorded before AddBox, which sizes the new box from lastScale.
        lastX = MovingBox.position.x;
        lastScale = MovingBox.localScale.x;
        lastSize = MovingBox.gameObject.GetComponent<Renderer>().bounds.size.x;
        lastBox = MovingBox;

        AddBox();

        boxCount++;
        RefreshScore();
        // MovingBox is now the new box, so the camera follows once the stack rises above y 0.
        if(MovingBox.position.y>0)
        {
            CameraUp();
        }
    }

    private void AddBox()
    {
        // Clones startMovingBox one addY step above the dropped box, on the side chosen by
        // LeftorRight, and gives it the dropped box's trimmed x scale.
        Transform newMovingBox = Instantiate(startMovingBox, new Vector3(startPosX[LeftorRight], MovingBox.position.y + addY, MovingBox.position.z), MovingBox.rotation) as Transform;
        MovingBox = newMovingBox;
        MovingBox.localScale = new Vector3(lastScale, MovingBox.localScale.y, MovingBox.localScale.z);

        MovingBox.SetParent(BoxParent);

        Paused = false;

    }


    private void ChangeColor()
    {
        Transform bg = BackGround.FindChild("bg1_1");
        Transform bg2 = BackGround.FindChild("bg1_2");
        Transform light1 = BackGround.FindChild("light1");
        Transform light2 = BackGround.FindChild("light2");

        bg.gameObject.SetActive(false);
        bg2.gameObject.SetActive(true);

        light1.gameObject.SetActive(true);
        light2.gameObject.SetActive(true);

        // Perfect-drop flash: RevertColor restores the background after 0.5 s, and each perfect
        // drop schedules its own revert.
        Invoke("RevertColor", 0.5f);


    }

    private void RevertColor()
    {
        Transform bg = BackGround.FindChild("bg1_1");
        Transform bg2 = BackGround.FindChild("bg1_2");
        Transform light1 = BackGround.FindChild("light1");
        Transform light2 = BackGround.FindChild("light2");

        bg.gameObject.SetActive(true);
        bg2.gameObject.SetActive(false);

        light1.gameObject.SetActive(false);
        light2.gameObject.SetActive(false);
    }

    private void RefreshScore()
    {

        txtScore.text = boxCount.ToString();
        
    }

    private void RecordScore()
    {
        // PlayerPrefs.GetInt returns 0 when "best" is missing, so the first round ending with at
        // least one box sets a record.
        int oldScore = PlayerPrefs.GetInt("best");
        if (oldScore < boxCount)
        {
            PlayerPrefs.SetInt("best", boxCount);
            PlayerPrefs.Save();
            gameOver.FindChild("text_newrecord").gameObject.GetComponent<Text>().text = "New Record：" + boxCount.ToString();
            gameOver.FindChild("text_newrecord").gameObject.SetActive(true);
        }

    }

    private void PlaySound()
    {
        // Notes are 1-based, hence the -1.
        boxSound.PlayOneShot(pauseSound[curMusicscore[cueNote]-1]);
        cueNote++;
        if(cueNote>=curMusicscore.Length)
        {
            cueNote=0;
        }
    }

    private void GameOver()
    {
        gameOver = gameOver2;

        gameOver.gameObject.SetActive(true);
        RecordScore();
        Camera.DOLocalMoveY(0, downTime);
        BackGround.DOLocalMoveY(0, downTime); 
    }


    public void GameContinue()
    {
        if (canContinue)
        {
            canContinue = false;
            Paused = false;
            // Both the waiting box and the top box are set to 65% of the starting scale, whatever
            // their trimmed widths, and the top box's values are re-read for PauseBox.
            MovingBox.localScale = new Vector3(boxScale * 0.65f, MovingBox.localScale.y, MovingBox.localScale.z);
            // PauseBox paused the waiting box's tween; a new +15 x move over boxSpeed sets it
            // moving again.
            MovingBox.DOBlendableMoveBy(new Vector3(15, 0, 0), boxSpeed);
            lastBox.localScale = new Vector3(boxScale * 0.65f, MovingBox.localScale.y, MovingBox.localScale.z);
            lastX = lastBox.position.x;
            lastScale = lastBox.localScale.x;
            lastSize = lastBox.gameObject.GetComponent<Renderer>().bounds.size.x;
            gameOver.gameObject.SetActive(false);
            if (MovingBox.position.y > 0)
            {

                Camera.DOLocalMoveY(MovingBox.position.y, 0.7f);
                BackGround.DOLocalMoveY(MovingBox.position.y, 0.7f);
            }
            IsContinued = true;
            
                
            
        }
        else
        {
            SystemMsg("After share can continue, brick will be bigger");
        }
        
    }


    private void SystemMsg(string msg)
    {
        Transform smsg = Instantiate(systemMsg, new Vector3(0, 0, 0), systemMsg.rotation) as Transform;

        smsg.SetParent(ui, false);
        smsg.gameObject.GetComponent<Text>().text = msg;
    }

    private void CameraUp()
    {

        Camera.DOLocalMoveY(MovingBox.position.y, 0.6f);
        BackGround.DOLocalMoveY(MovingBox.position.y, 0.6f);
    }

    /// <summary>
    /// Type 1, used for the first and trimmed drops, moves a note from above the background down to
    /// its y over 1.5 s; any other type places note2 at the background's position.
    /// </summary>
    private void AddNote(int notetype)
    {
        float noteX;
        if(notetype==1)
        {
            noteX = Random.Range(noteMinX, noteMaxX);
            Transform Notes = Instantiate(note, new Vector3(noteX, BackGround.position.y + noteY, noteZ), Quaternion.Euler(new Vector3(0, 0, 0))) as Transform;
            Notes.DOLocalMoveY(BackGround.position.y, 1.5f);
        }
        else
        {
            Instantiate(note2, new Vector3(BackGround.position.x, BackGround.position.y, noteZ), Quaternion.Euler(new Vector3(0, 0, 0)));
        }
        
        
        
    }

    private void NewPlayersTip()
    {
        int oldScore = PlayerPrefs.GetInt("best");
        // Shows the tip when no best score is stored or it was cleared to 0.
        if(oldScore<=0)
        {
            newPlayerTip.gameObject.SetActive(true);
        }
    }


	public void Close_NewPlayers()
	{
		newPlayerTip.gameObject.SetActive(false);
	}


    // Use this for initialization
    void Start ()
    {

        pauseSound = new AudioClip[] { pauseSound1, pauseSound2, pauseSound3,
                                       pauseSound4, pauseSound5, pauseSound6,
                                       pauseSound7, pauseSound8, pauseSound9,
                                       pauseSound10, pauseSound11, pauseSound12,
                                       pauseSound13, pauseSound14
        };


        // Static fields survive a scene reload, so each round resets them here.
        Paused = false;
        int randomScore = Random.Range(0, Musicscore.Length);
        curMusicscore = Musicscore[randomScore];

        cueNote = 0;
        boxCount = 0;

        canContinue = false;
        IsContinued = false;
        NewPlayersTip();

    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
