using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameBoardController : MonoBehaviour {


    //This is BOTH the controller AND the gameboard.java equivalent of the game, 
    //since the grid data is stored within the script itself.

    public static GameBoardController gameboardController; // static singleton

    //For things that we need to interface directly with. We pull a script from the object we're attached to.
    GameBoardPiece_spawner spawner_comp;

    //The camera and other references for the scene.
    public Camera theCam;
    public Canvas theCanvas;
    public GameBoardSounds theSounds;
    public Text theGameOver;


    //Shuffles. You earn shuffles by scoring points.
    public Text Shuffle_Text; //the number of shuffles you have
    int Shuffle_earningProgress; //How close are you to the next shuffle?
    public int Shuffle_count = 1; //How many shuffles are in stock?
    public int Shuffle_capacity = 2; //The max # of shuffles you can have.

    public Slider Shuffle_slider; //the visual indicator for your point progress towards the next shuffle.
    List<GameBoardPiece> Shuffle_FlashPieces = new List<GameBoardPiece>(); //The pieces that form a possible combo, flashed as a hint.
    float Shuffle_FlashCountdown = 10f; //The time it takes for the shuffle helper routine to work.
    public int Shuffle_goal = 1000; //The points needed to get the next shuffle.
    int Shuffle_earnedShuffles = 1; //The total earned shuffles.

    /// <summary>
    /// end of shuffle vars
    /// </summary>

    //The width and height of the game board. Default is 5x8.
    public int width = 5;
    public int height = 8;

    //The game board grid. Used when we move blocks and check where shapes are. 
    //We store the blocks so we have even file access to everything when we need to manually manipulate blocks from here.
    //for everything else, we can use the spawner functions for it.
    public static GameBoardPiece[,] theGrid;

    //The player's interaction with the game board.
    GameBoardPiece swapPiece1;
    GameBoardPiece swapPiece2;
    bool isKillingPieces; //Is the board currently killing pieces?
    //Wave crap
    public struct PingWave
    {
        public float radius;
        public float maxRadius;
        public Vector3 point;
    }

    //The pop pulses.
    List<PingWave> animate_waves = new List<PingWave>();
    public float animate_pingSpeed = 10f;
    public float animate_pingRadiusMax = 50f;
    //Manage combos
    public static List<GameBoardPiece> scan_comboPieces = new List<GameBoardPiece>(); //Combo pieces. 
    List<GameBoardPiece> noDupes = new List<GameBoardPiece>(); //This is for when we're manually clearing the board, to avoid duplicating pieces.
    List<List<GameBoardPiece>> scan_vertCombos = new List<List<GameBoardPiece>>(); //stores all vertical combos on the board.
    List<List<GameBoardPiece>> scan_horCombos = new List<List<GameBoardPiece>>(); //stores all horizontal combos on the board.
    List<List<GameBoardPiece>> intersectingCombos = new List<List<GameBoardPiece>>(); //This stores all pieces that form an X on the board.
    List<List<GameBoardPiece>> lineCombos = new List<List<GameBoardPiece>>(); //This one is for line combos, or when we destroy 4 pieces in a horizontal/vertical line.
    List<List<GameBoardPiece>> genocideCombos = new List<List<GameBoardPiece>>(); //Gets all pieces that share the same color as the first piece in their combo.

    ///
    ///Ending of combo vars
    /// 

    //Score and multiplier vars
    public int score_total; //Total score
    public int score_pointsPerBlock = 50; //points per block destroyed
    public int score_pointsPer4Combo = 450; //Extra points for destroying 4 blocks in a row
    public int score_pointsPerIntersect = 900; //Extra points for intersecting combos
    public int score_pointsPer5Combo = 1500; //Extra points for destroying 5 or more blocks in a row.
    int score_multiplier=1; //Multiplier that is used to make a combo higher than the last one.

    //Text outputs on the score and highest scored player.
    public Text score_text;

    //point particles. 
    public GameObject score_pointsText_pfb;

    //the particles for effect
    public ParticleSystem FX_LineDelete;
    public ParticleSystem FX_pieceDelete;

    void Awake()
    {
        // Whichever instance runs Awake last becomes the static reference.
        gameboardController = this;
    }

    // Use this for initialization
    void Start () {
        score_text.text = "0"; //Resets the score text.
        Shuffle_Text.text = Shuffle_count.ToString();
        Shuffle_slider.maxValue = Shuffle_earnedShuffles*Shuffle_goal;
        Shuffle_slider.value = 0;
        spawner_comp = GetComponent<GameBoardPiece_spawner>();
    }
	
	// Update is called once per frame
	void Update () {

        // Input and hints are ignored while pieces are being cleared.
        if (isKillingPieces)
            return;

        //R E S E T
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ClearBoard(true);
        }

        //S H U F F L E  H E L P E R
        if (Shuffle_FlashCountdown <= 0)
        {
            if (Shuffle_FlashPieces.Count > 0)
            {
                foreach (GameBoardPiece p in Shuffle_FlashPieces)
                {
                    p.Pop();
                }
                // Once the countdown expires the hint repeats every 2 seconds until a click resets
                // it.
                Shuffle_FlashCountdown = 2f;
            }
        }
        else
        {
            Shuffle_FlashCountdown -= Time.deltaTime;
        }

        //P L A C E  H O L D E R

        if (Input.GetMouseButtonDown(0) && GameBoardPiece.allMovingPieces.Count==0)
        {
            // Any click pushes the next hint back to 15 seconds.
            Shuffle_FlashCountdown = 15f;
            Vector3 temp = theCam.ScreenToWorldPoint(Input.mousePosition);
            foreach (GameBoardPiece p in GameBoardPiece.allPieces)
            {
                if (p.GetComponent<SpriteRenderer>().bounds.Contains(new Vector3(temp.x, temp.y, 0)))
                {
                    swapPiece1 = p;
                    break;
                }
            }
        }

        // A release while pieces move follows no press that was taken, so the swap under way
        // keeps its pieces.
        if (Input.GetMouseButtonUp(0) && swapPiece1 != null && GameBoardPiece.allMovingPieces.Count==0)
        {
            Vector3 swapPiece2Spot = theCam.ScreenToWorldPoint(Input.mousePosition) - swapPiece1.GetComponent<SpriteRenderer>().bounds.center;
            swapPiece2Spot.z = 0;
            // Comparing the square roots of the squares compares the absolute x and y offsets. The
            // smaller axis is zeroed so a drag only ever aims at the orthogonal neighbour along
            // the dominant axis.
            if (Mathf.Sqrt(swapPiece2Spot.x * swapPiece2Spot.x) > Mathf.Sqrt(swapPiece2Spot.y * swapPiece2Spot.y))
                swapPiece2Spot.y = 0;
            else
                swapPiece2Spot.x = 0;
            swapPiece2Spot.Normalize();
            // After normalising, the target is exactly one piece width from the first piece's
            // centre, scaled by the board's x scale. For example, pieceSize 1 at scale 0.5 gives
            // 0.5 world units.
            swapPiece2Spot = swapPiece1.GetComponent<SpriteRenderer>().bounds.center + (swapPiece2Spot * (spawner_comp.pieceSize * transform.localScale.x));
            foreach (GameBoardPiece p in GameBoardPiece.allPieces)
            {
                if (p.GetComponent<SpriteRenderer>().bounds.Contains(new Vector3(swapPiece2Spot.x, swapPiece2Spot.y, 0)))
                {
                    swapPiece2 = p;
                    break;
                }
            }
            // Releasing on the same piece, or on an edge with no neighbour found, cancels the
            // selection.
            if (swapPiece1 == swapPiece2 || swapPiece2 == null)
            {
                swapPiece1 = null;
                swapPiece2 = null;
            }else if(swapPiece2!=null)
                Swap(swapPiece1, swapPiece2);
        }
        
    }

    void LateUpdate()
    {
        float distcalc = Time.deltaTime * animate_pingSpeed;
        float distance = 0;
        for (int i =0;i< animate_waves.Count; i++)
        {
            PingWave tempwave = animate_waves[i];
            foreach (GameBoardPiece p in GameBoardPiece.allPieces) {
                distance = Vector3.Distance(p.GetComponent<SpriteRenderer>().bounds.center, tempwave.point);
                // Each frame the wave pops only pieces inside the thin shell it sweeps, from
                // radius to radius plus this frame's step. Each piece is therefore popped once per
                // wave. For example, speed 10 at deltaTime 0.02 gives a shell 0.2 units wide.
                if (distance >= tempwave.radius && distance - tempwave.radius <= distcalc)
                {
                    p.Pop();
                }
            }
            tempwave.radius += distcalc;
            if (tempwave.radius >= tempwave.maxRadius)
            {
                // Removing at i shifts later waves down, so i is stepped back to avoid skipping
                // the next one.
                animate_waves.Remove(animate_waves[i]);
                i--;
            }
            else
            {
                // PingWave is a struct, so the grown radius must be written back into the list or
                // it is lost.
                animate_waves[i] = tempwave;
            }
        }

    }

    public void AllPiecesAreDoneMoving()
    {
        SetTheGrid();

        // A non-null swapPiece2 means these moves came from a player swap. If that swap made no
        // combo, it is swapped back, and the move back ends here again with both swap fields
        // already cleared at the bottom.
        if (swapPiece2 != null)
        {
            //update some data
            ScanForComboPieces();
            if (scan_comboPieces.Count <= 0)
            {
                // Swap also resets score_multiplier to 1, so a failed swap ends any running chain.
                Swap(swapPiece1, swapPiece2);
                theSounds.Play_wrong();
            }
            else
            {
                StartCoroutine(KillTheComboPieces());
            }
        }
        else
        {
            //check for potential swaps
            ScanForComboPieces();
            if (scan_comboPieces.Count > 0)
            {
                StartCoroutine(KillTheComboPieces());
            }
            else
            {
                //Check if there's any combos possible.
                if (!ScanForPossibleCombo())
                {
                    // Reaching this point means the board is settled, has no combo and has no
                    // possible move. A shuffle is spent if one is left, otherwise the game ends.
                    if (Shuffle_count > 0)
                        ClearBoard();
                    else
                        ClearBoard(true);
                }
                else
                {
                    theSounds.Play_Landing();
                }
            }
        }
        // Cleared on every settle so that only the move directly after a player swap is judged as
        // a swap.
        swapPiece1 = null;
        swapPiece2 = null;
    }

    //Call GAME OVER when we call the clear command and we have no shuffles left.
    IEnumerator GameOver(float delay)
    {
        //Save the player's score.
        SaveDataGameComponent.SetValue("current score", score_total.ToString());

        //Delay the game over endgame sequence so the player can see what happened.
        yield return new WaitForSeconds(delay);
        GameController.instance.GameOver();
    }

    /// <summary>
    /// Puts a wave in the ping.
    /// <param name="point">The location of the epicenter.</param>
    /// </summary>
    public void AddWave(Vector3 point)
    {
        PingWave newwave;
        newwave.radius = 0;
        newwave.maxRadius = animate_pingRadiusMax;
        newwave.point = point;
        animate_waves.Add(newwave);
    }
    /// <summary>
    /// Creates a particle burst after x time.
    /// </summary>
    /// <param name="point">Where we are</param>
    /// <param name="delay">when it goes</param>
    IEnumerator PieceSparkle(Vector3 point, float delay)
    {
        yield return new WaitForSeconds(delay);
        ParticleSystem burst = Instantiate(FX_pieceDelete);
        ParticleSystem.MainModule main = burst.main;
        if (!GameThemeController.isBlack)
            main.startColor = GameThemeController.comp.shared_Black;
        burst.transform.position = point;
        burst.transform.localScale *= transform.localScale.x;
        // Each burst is destroyed after 4 seconds.
        Destroy(burst.gameObject, 4);
    }
    /// <summary>
    /// Spawns the line delete particle effect.
    /// </summary>
    /// <param name="point">Where it spawns</param>
    /// <param name="rotation">Its rotation around the z axis</param>
    void LineDeleteEffect(Vector3 point, float rotation)
    {
        ParticleSystem LineParticle = Instantiate(FX_LineDelete);
        ParticleSystem.MainModule main = LineParticle.main;
        if (!GameThemeController.isBlack)
            main.startColor = GameThemeController.comp.shared_Black;
        LineParticle.transform.position = point;
        LineParticle.transform.eulerAngles = new Vector3(0, 0, rotation);
        LineParticle.transform.localScale *= transform.localScale.x;
        Destroy(LineParticle.gameObject, 4);
    }
    /// <summary>
    /// Sets the grid to be sure the x,y coords are accurate in the static "theGrid" array.
    /// </summary>
    public void SetTheGrid()
    {
        foreach (GameBoardPiece p in GameBoardPiece.allPieces)
        {
            // Requires theGrid to be allocated at width by height, and every piece's x and y to
            // lie inside it. Pieces are written at their logical coordinates, so this must run
            // after any Swap and before any scan.
            theGrid[p.x, p.y] = p;
        }
    }
    /// <summary>
    /// Searches for combo pieces and updates its lists.
    /// </summary>
    public void ScanForComboPieces()
    {
        scan_comboPieces.Clear();
        scan_horCombos.Clear();
        scan_vertCombos.Clear();
        List<GameBoardPiece> combo = new List<GameBoardPiece>();

        for (int x = 0; x < width; x++)
        {
            combo.Clear();
            // The loop stops one short because each step compares y with y + 1. When a pair does
            // not match, the run built so far is kept if it reached three, then reset.
            for (int y = 0; y < height-1; y++)
            {
                if (theGrid[x, y].pieceColor == theGrid[x, y + 1].pieceColor)
                {
                    if (!combo.Contains(theGrid[x, y]))
                        combo.Add(theGrid[x, y]);
                    if (!combo.Contains(theGrid[x,y+1]))
                        combo.Add(theGrid[x,y+1]);
                }
                else
                {
                    if (combo.Count >= 3) {
                        // A piece in both a vertical and a horizontal run is added twice to
                        // scan_comboPieces. KillTheComboPieces relies on that duplicate to find
                        // intersections.
                        scan_comboPieces.AddRange(combo);
                        scan_vertCombos.Add(new List<GameBoardPiece>(combo));
                    }
                    combo.Clear();
                }
                // The last pair in a column has no following mismatch to close its run, so the run
                // is kept or reset here instead.
                if(y==height-2)
                {
                    if (combo.Count >= 3)
                    {
                        scan_comboPieces.AddRange(combo);
                        scan_vertCombos.Add(new List<GameBoardPiece>(combo));
                    }
                    combo.Clear();
                }
            }
        }
        for (int y = 0; y < height; y++)
        {
            combo.Clear();
            for (int x = 0; x < width - 1; x++)
            {
                if (theGrid[x, y].pieceColor == theGrid[x + 1, y].pieceColor)
                {
                    if (!combo.Contains(theGrid[x, y]))
                        combo.Add(theGrid[x, y]);
                    if (!combo.Contains(theGrid[x + 1, y]))
                        combo.Add(theGrid[x + 1, y]);
                }
                else
                {
                    if (combo.Count >= 3)
                    {
                        scan_comboPieces.AddRange(combo);
                        scan_horCombos.Add(new List<GameBoardPiece>(combo));
                    }
                    combo.Clear();
                }
                // Same end-of-row handling as the column scan above.
                if (x == width-2)
                {
                    if (combo.Count >= 3)
                    {
                        scan_comboPieces.AddRange(combo);
                        scan_horCombos.Add(new List<GameBoardPiece>(combo));
                    }
                    combo.Clear();
                }
            }
        }
    }
    /// <summary>
    /// searches for possible combo situations.
    /// </summary>
    bool ScanForPossibleCombo()
    {
        Shuffle_FlashPieces.Clear();//fresh slate
        Color[] colorList = spawner_comp.colors; // colors to test
        List<GameBoardPiece>[] tempScanGrid = new List<GameBoardPiece>[colorList.Length];// populate the colorList array of list<gameboardpiece>()
        for (int i = 0; i < tempScanGrid.Length; i++)
        {
            tempScanGrid[i] = new List<GameBoardPiece>();
        }
        for (int j = 0; j < GameBoardPiece.allPieces.Count; j++)
        {
            for (int i = 0; i < tempScanGrid.Length; i++)
            {
                tempScanGrid[i].Clear();
            }
            GameBoardPiece piece1 = GameBoardPiece.allPieces[j];
            // For each piece, the cell next to it in each direction is grouped by colour, along
            // with the cell beyond it if that one has the same colour. A colour that gathers three
            // or more cells around one piece counts as a possible move. The search stops at the
            // first such piece and keeps its cells as the hint.
            if (piece1.y + 1 < height)
            { // We're making sure we're not checking beyond the height. 
                for (int i = 0; i < tempScanGrid.Length; i++)
                { //test position one space above this piece to see if we have a match that forms a shape.
                    if (theGrid[piece1.x, piece1.y + 1].pieceColor == colorList[i])
                    {
                        tempScanGrid[i].Add(theGrid[piece1.x, piece1.y + 1]); //if it is a match, add it to our temp
                        if (piece1.y + 2 < height && theGrid[piece1.x, piece1.y + 1].pieceColor == theGrid[piece1.x, piece1.y + 2].pieceColor)  // here, we check one more space ahead.
                            tempScanGrid[i].Add(theGrid[piece1.x, piece1.y + 2]); //if it is a match, we're golden.
                        // A cell has only one colour, so the colour search stops at the first
                        // match.
                        break;
                    }
                }
            }
            if (piece1.y - 1 >= 0)
            { // making sure that the game board doesn't pull a null thing. same as above, but in reverse.
                for (int i = 0; i < tempScanGrid.Length; i++)
                {
                    if (theGrid[piece1.x, piece1.y - 1].pieceColor == colorList[i])
                    {
                        tempScanGrid[i].Add(theGrid[piece1.x, piece1.y - 1]);
                        if (piece1.y - 2 >= 0 && theGrid[piece1.x, piece1.y - 1].pieceColor == theGrid[piece1.x, piece1.y - 2].pieceColor)  // here, we check one more space ahead.
                            tempScanGrid[i].Add(theGrid[piece1.x, piece1.y - 2]); //if it is a match, we're golden.
                        break;
                    }
                }
            }
            if (piece1.x - 1 >= 0)
            {
                for (int i = 0; i < tempScanGrid.Length; i++)
                {
                    if (theGrid[piece1.x - 1, piece1.y].pieceColor == colorList[i])
                    {
                        tempScanGrid[i].Add(theGrid[piece1.x - 1, piece1.y]);
                        if (piece1.x - 2 >= 0 && theGrid[piece1.x - 1, piece1.y].pieceColor == theGrid[piece1.x - 2, piece1.y].pieceColor)  // here, we check one more space ahead.
                            tempScanGrid[i].Add(theGrid[piece1.x - 2, piece1.y]); //if it is a match, we're golden.
                        break;
                    }
                }
            }
            if (piece1.x + 1 < width)
            {
                for (int i = 0; i < tempScanGrid.Length; i++)
                {
                    if (theGrid[piece1.x + 1, piece1.y].pieceColor == colorList[i])
                    {
                        tempScanGrid[i].Add(theGrid[piece1.x + 1, piece1.y]);
                        if (piece1.x + 2 < width && theGrid[piece1.x + 1, piece1.y].pieceColor == theGrid[piece1.x + 2, piece1.y].pieceColor)  // here, we check one more space ahead.
                            tempScanGrid[i].Add(theGrid[piece1.x + 2, piece1.y]); //if it is a match, we're golden.
                        break;
                    }
                }
            }

            //making sure we have pieces in the temp variable before actually adding them to the grid.
            for (int i = 0; i < tempScanGrid.Length; i++)
            {
                // Three or more cells of one colour around a single piece is the test for a
                // possible move, and those cells become the hint flashed by Update.
                if (tempScanGrid[i].Count >= 3)
                {
                    foreach (GameBoardPiece p in tempScanGrid[i])
                    {
                        Shuffle_FlashPieces.Add(p);
                    }
                    return true;
                }
            }

        }
        
        return false; //No possible combo on the board.
    }

    /// <summary>
    /// Randomizes our values in a float array.
    /// </summary>
    public void ShuffleArray(float[] array)
    {

        for (int i = array.Length - 1; i > 0; i--)
        {
            // Each slot is swapped with a slot at the same or a lower index. The array keeps the
            // same values and only their order changes.
            int j = Random.Range(0, i + 1);

            // Swap 
            float temp = array[i];
            array[i] = array[j];
            array[j] = temp;
        }

    }

    /// <summary>
    /// Removes every piece on the board. (if isGameOver is true, ends the game.)
    /// </summary>
    public void ClearBoard(bool isGameOver=false)
    {
        if (!isGameOver)
        {
            // A voluntary shuffle is refused when none are left or while pieces are moving or
            // being cleared. The game-over path skips these checks and spends no shuffle.
            if (Shuffle_count <= 0 || GameBoardPiece.allMovingPieces.Count > 0 || isKillingPieces)
                return;
            Shuffle_FlashCountdown = 15f;
            Shuffle_count--;
            Shuffle_Text.text = Shuffle_count.ToString();
        }

        isKillingPieces = true;

        //Sort the blocks closest to the shuffle sprite to farthest away, and set a timer for them based off distance and speed. 

        
        Vector3 mainPoint = spawner_comp.gameBoard_uiRep.position;
        mainPoint.z = 0;
        // The longer board side times 0.75 and the board scale, used as the distance that maps to
        // the full pop time. A 5x8 board with pieceSize 1 at scale 1 gives 8 * 0.75 = 6.
        float maxDistance = spawner_comp.pieceSize*width;
        if (maxDistance < spawner_comp.pieceSize * height)
            maxDistance = spawner_comp.pieceSize * height;
        maxDistance *= 0.75f;
        maxDistance *= transform.localScale.x;

        float timetopop = 1f;
        float dist=0;
        float timetoDie = 0;
        
        float[] noiseTime = new float[GameBoardPiece.allPieces.Count];
        float noiseDelay = 0.075f;
        for (int i = 0; i< noiseTime.Length;i++)
        {
            // Staggers are 0, 0.075, 0.15 and so on, one per piece. Shuffling them gives each
            // piece a random extra delay instead of one that follows list order. With 40 pieces
            // the largest is 39 * 0.075 = 2.925 s.
            noiseTime[i] = i * noiseDelay;
        }
        ShuffleArray(noiseTime);//Make the odds more random.

        for (int i = 0; i < noiseTime.Length; i++)
        {
            GameBoardPiece piece = GameBoardPiece.allPieces[i];
            dist = Vector3.Distance(piece.transform.position, mainPoint);
            
            // Maps distance from the shuffle point, 0 to maxDistance, onto 0 to timetopop. With
            // maxDistance 6, a piece 3 away gets 0.5.
            timetoDie = BLINDED_Math.Value_from_another_Scope(dist, 0, maxDistance, 0, timetopop);           
                
            piece.StartCoroutine(piece.Decay(timetoDie, noiseTime[i] + 0.5f + (timetopop - timetoDie)));
            // The sparkle fires at timetoDie plus the same delay handed to Decay, so it lines up
            // with that piece's decay. It is drawn one unit toward the camera so it shows in
            // front.
            StartCoroutine(PieceSparkle(piece.spr_renderer.bounds.center - Vector3.forward, timetoDie + noiseTime[i] + 0.5f + (timetopop - timetoDie)));
                
        }

        if (isGameOver) {
            // Waits out the longest stagger plus slack before ending the game. For 40 pieces this
            // is 1 + 40 * 0.075 + 3 = 7 s.
            StartCoroutine(GameOver(timetopop + (noiseTime.Length * noiseDelay)+3f));
            theGameOver.enabled = true; //unhides it
        }
        else
        {
            //If we still have shuffles, then play the board resinstantiation process after the animation has finished.
            StartCoroutine(clearBoardPart2(timetopop + (noiseTime.Length * noiseDelay)+1));
            
        }

    }

    /// <summary>
    /// Waits until the delay is done, then resinstantiates the back ground with new pieces and the fading animation.
    /// </summary>
    IEnumerator clearBoardPart2(float delay)
    {
        yield return new WaitForSeconds(delay);
        List<GameBoardPiece> pieces = new List<GameBoardPiece>();
        //Collect pieces
        SetTheGrid();
        for (int x = 0; x < width; x++)
            for (int y = 0; y < height; y++)
                pieces.Add(theGrid[x, y]);
        spawner_comp.ReplaceThesePieces(pieces);
        // Input and hints resume only once the new pieces have been requested.
        isKillingPieces = false;
    }
    /// <summary>
    /// swaps pieces within the grid on demand. 
    /// </summary>
    public void Swap(GameBoardPiece piece1, GameBoardPiece piece2)
    {
        // Every swap, player-made or automatic, starts the combo chain over at a multiplier of 1.
        score_multiplier = 1;
        // Only the logical coordinates are exchanged here. theGrid is not touched until SetTheGrid
        // runs after the pieces finish moving.
        int tempCoord = piece1.x;
        int tempCoord2 = piece1.y;

        piece1.x = piece2.x;
        piece1.y = piece2.y;

        piece2.x = tempCoord;
        piece2.y = tempCoord2;
    }

    /// <summary>
    /// Sorts the found combos, pops all their pieces and replaces them with new ones.
    /// </summary>
    IEnumerator KillTheComboPieces()
    {
        //Prevent the game from doing anything until we're done popping all pieces.
        isKillingPieces = true;

        //Go through our list of potential combos
        noDupes.Clear();
        intersectingCombos.Clear();
        lineCombos.Clear();
        genocideCombos.Clear();
        // taggin pieces and sorting pieces into various arrays
        for (int i = 0; i < scan_comboPieces.Count; i++)
        {
            GameBoardPiece piece = scan_comboPieces[i];
            piece.enabled = false;
            // A piece seen twice is part of both a vertical and a horizontal run, which makes it
            // an X intersection.
            if (!noDupes.Contains(piece))
            { //Get rid of any dups that are in the list.
                noDupes.Add(piece);
            }
            else
            {//Since it is a dup, it is an intersecting piece.
                List<GameBoardPiece> intersection = new List<GameBoardPiece>(); //Collect tall the intersecting pieces.
                intersection.Add(piece); //Add our original to the array
                // Each intersection takes four consecutive lists. Index i holds the centre and the
                // cells above it, i+1 the cells below, i+2 the cells to the right and i+3 the
                // cells to the left. Loops over intersectingCombos must step by 4.
                intersectingCombos.Add(intersection); //Add it to our total list of intersecting combos.
                intersectingCombos.Add(new List<GameBoardPiece>()); //We need to store more of the pieces that would be caught in this check.
                intersectingCombos.Add(new List<GameBoardPiece>());
                intersectingCombos.Add(new List<GameBoardPiece>());
            }
        }
        // noDupes is reused from here on as the set of pieces already claimed. Claims go in this
        // order: intersections, 4-lines, 5+ colour clears, then plain runs. Each piece is scored
        // and killed once, and replaced once at the end.
        noDupes.Clear();
        //Go through our list of intersecting pieces and check for their full length.
        for (int i = 0; i < intersectingCombos.Count; i += 4)
        {
            GameBoardPiece p = intersectingCombos[i][0];

            if (!noDupes.Contains(p))
                noDupes.Add(p);
            // An intersection clears its whole column and row out to the board edges, not just the
            // matched runs.
            for (int j = p.y + 1; j < height; j++)
            {
                if (!noDupes.Contains(theGrid[p.x, j]))
                {
                    noDupes.Add(theGrid[p.x, j]);
                    intersectingCombos[i].Add(theGrid[p.x, j]);
                }
            }
            for (int j = p.y - 1; j >= 0; j--)
            {
                if (!noDupes.Contains(theGrid[p.x, j]))
                {
                    noDupes.Add(theGrid[p.x, j]);
                    intersectingCombos[i + 1].Add(theGrid[p.x, j]);
                }
            }
            for (int j = p.x + 1; j < width; j++)
            {
                if (!noDupes.Contains(theGrid[j, p.y]))
                {
                    noDupes.Add(theGrid[j, p.y]);
                    intersectingCombos[i + 2].Add(theGrid[j, p.y]);
                }
            }
            for (int j = p.x - 1; j >= 0; j--)
            {
                if (!noDupes.Contains(theGrid[j, p.y]))
                {
                    noDupes.Add(theGrid[j, p.y]);
                    intersectingCombos[i + 3].Add(theGrid[j, p.y]);
                }
            }

        }

        //Check for possible line combos.
        for (int i = 0; i < scan_vertCombos.Count; i++)
        {
            List<GameBoardPiece> vertical = scan_vertCombos[i];
            // A run of exactly four clears its entire column, apart from pieces already claimed.
            if (vertical.Count == 4) // if it's 4, then we have a special line combo
            { 
                List<GameBoardPiece> lineCombo = new List<GameBoardPiece>();
                for (int j = 0; j < height; j++)
                {
                    if (!noDupes.Contains(theGrid[vertical[0].x, j]))
                    {
                        noDupes.Add(theGrid[vertical[0].x, j]);
                        lineCombo.Add(theGrid[vertical[0].x, j]);
                    }
                }
                lineCombos.Add(lineCombo);
            }
            else if (vertical.Count >= 5) // if it is 5 or more, then we have a genocide combo
            {
                List<GameBoardPiece> killingCombo = new List<GameBoardPiece>();
                foreach (GameBoardPiece p in vertical)
                {
                    if (!noDupes.Contains(p))
                    {
                        noDupes.Add(p);
                        killingCombo.Add(p);
                    }
                }
                // A run of five or more also claims every unclaimed piece on the board with the
                // same colour as its first piece.
                SeekAndAdd(vertical[0].pieceColor, killingCombo);
            }
        }

        for (int i = 0; i < scan_horCombos.Count; i++)
        {
            List<GameBoardPiece> horizontal = scan_horCombos[i];
            if (horizontal.Count == 4) // if it's 4, then we have a special line combo
            {
                List<GameBoardPiece> lineCombo = new List<GameBoardPiece>();
                for (int j = 0; j < width; j++)
                {
                    if (!noDupes.Contains(theGrid[j, horizontal[0].y]))
                    {
                        noDupes.Add(theGrid[j, horizontal[0].y]);
                        lineCombo.Add(theGrid[j, horizontal[0].y]);
                    }
                }
                lineCombos.Add(lineCombo);
            }
            else if (horizontal.Count >= 5) // if it is 5 or more, then we have a genocide combo
            {//find all pieces that match the starting piece
                List<GameBoardPiece> killingCombo = new List<GameBoardPiece>();
                foreach(GameBoardPiece p in horizontal)
                {
                    if (!noDupes.Contains(p))
                    {
                        noDupes.Add(p);
                        killingCombo.Add(p);
                    }
                }
                SeekAndAdd(horizontal[0].pieceColor, killingCombo);
            }
        }

        //Get the normal vertical and horizontal combos
        List<List<GameBoardPiece>> leftOverCombos = new List<List<GameBoardPiece>>();
        for(int i = 0; i < scan_vertCombos.Count; i++)
        {
            List<GameBoardPiece> vertical = scan_vertCombos[i];
            // Runs are never shorter than three, so this only takes runs of exactly three. Any
            // pieces an earlier combo already claimed are dropped.
            if (vertical.Count <= 3)
            {
                List<GameBoardPiece> lineCombo = new List<GameBoardPiece>();
                for (int j = 0; j < vertical.Count; j++)
                {
                    if (!noDupes.Contains(vertical[j]))
                    {
                        noDupes.Add(vertical[j]);
                        lineCombo.Add(vertical[j]);
                    }
                }
                // A run whose pieces were all claimed by a bigger combo scores nothing on its own.
                if (lineCombo.Count > 0)
                    leftOverCombos.Add(lineCombo);
            }
        }
        for (int i = 0; i < scan_horCombos.Count; i++)
        {
            List<GameBoardPiece> horizontal = scan_horCombos[i];
            if (horizontal.Count <= 3)
            {
                List<GameBoardPiece> lineCombo = new List<GameBoardPiece>();
                for (int j = 0; j < horizontal.Count; j++)
                {
                    if (!noDupes.Contains(horizontal[j]))
                    {
                        noDupes.Add(horizontal[j]);
                        lineCombo.Add(horizontal[j]);
                    }
                }
                if (lineCombo.Count > 0)
                    leftOverCombos.Add(lineCombo);
            }
        }

        //Play a sound once pieces are swapped around.
        if (intersectingCombos.Count > 0 || lineCombos.Count > 0 || genocideCombos.Count > 0)
        {
            theSounds.Play_powerup();
        }else
            theSounds.Play_right();

        //First, we destroy the small combos
        //Then, the lartge combos that are long, intersecting, or genocidal
        float gridSize = spawner_comp.pieceSize; //Size of a puice on the grid
        float comboDelay = 0.105f; //Delay between each block popping.
        Vector3 startingPoint = Vector3.zero;
        Vector3 endPoint = Vector3.zero;
        Vector3 dir = Vector3.zero; //direction
        Vector3 centerPoint = Vector3.zero; //These three are for pings
        float maxdeathTime = 0.1f; //The longest time in our death delay queue.
        float tempDeathTime = 0;
        //RUSHED VERSION
        for (int i = 0; i < leftOverCombos.Count; i++)
        {
            List<GameBoardPiece> p = leftOverCombos[i];
            if (p.Count > 0)
            {
                startingPoint = p[0].GetComponent<SpriteRenderer>().bounds.center;
                endPoint = p[p.Count - 1].GetComponent<SpriteRenderer>().bounds.center;
                dir = endPoint - startingPoint;
                centerPoint = startingPoint + dir.normalized * (Vector3.Distance(startingPoint, endPoint) * 0.5f);
                //Add points before we do animations in case something happens.
                AddPoints(score_pointsPerBlock*p.Count*score_multiplier,centerPoint);
                score_multiplier++;
                for (int j = 0; j < p.Count; j++)
                {
                    // The delay is the distance from the run's centre measured in piece widths,
                    // times 1.5 of comboDelay. A piece two widths away waits 2 * 0.1575 = 0.315 s.
                    tempDeathTime = (Vector3.Distance(centerPoint, p[j].spr_renderer.bounds.center) / (gridSize * transform.localScale.x)) * (comboDelay*1.5f);
                    // The longest delay of any combo sets how long to wait before replacing the
                    // pieces.
                    if (maxdeathTime < tempDeathTime)
                    {
                        maxdeathTime = tempDeathTime;
                    }
                    p[j].Die(tempDeathTime);
                }
                AddWave(centerPoint);
            }
        }
        for (int i = 0; i < intersectingCombos.Count; i += 4)
        {
            List<GameBoardPiece> intersect = intersectingCombos[i];
            List<GameBoardPiece> part1 = intersectingCombos[i + 1];
            List<GameBoardPiece> part2 = intersectingCombos[i + 2];
            List<GameBoardPiece> part3 = intersectingCombos[i + 3];
            centerPoint = intersect[0].spr_renderer.bounds.center;
            AddPoints(score_pointsPerIntersect*score_multiplier,centerPoint);
            // The two line effects at 0 and 90 degrees mark the cleared column and row.
            LineDeleteEffect(centerPoint- Vector3.forward,0);
            LineDeleteEffect(centerPoint - Vector3.forward, 90);
            score_multiplier++;

            for (int j = 0; j < intersect.Count; j++)
            {
                // Special combos use comboDelay unscaled, so their pops spread faster than plain
                // runs.
                tempDeathTime = (Vector3.Distance(centerPoint, intersect[j].spr_renderer.bounds.center) / (gridSize * transform.localScale.x)) * (comboDelay);
                intersect[j].Die(tempDeathTime);
                if (maxdeathTime < tempDeathTime)
                {
                    maxdeathTime = tempDeathTime;
                }
            }
            for (int j = 0; j < part1.Count; j++)
            {
                tempDeathTime = (Vector3.Distance(centerPoint, part1[j].spr_renderer.bounds.center) / (gridSize * transform.localScale.x)) * (comboDelay);
                part1[j].Die(tempDeathTime);
                if (maxdeathTime < tempDeathTime)
                {
                    maxdeathTime = tempDeathTime;
                }
            }
            for (int j = 0; j < part2.Count; j++)
            {
                tempDeathTime = (Vector3.Distance(centerPoint, part2[j].spr_renderer.bounds.center) / (gridSize * transform.localScale.x)) * (comboDelay);
                part2[j].Die(tempDeathTime);
                if (maxdeathTime < tempDeathTime)
                {
                    maxdeathTime = tempDeathTime;
                }
            }
            for (int j = 0; j < part3.Count; j++)
            {
                tempDeathTime = (Vector3.Distance(centerPoint, part3[j].spr_renderer.bounds.center) / (gridSize * transform.localScale.x)) * (comboDelay);
                part3[j].Die(tempDeathTime);
                if (maxdeathTime < tempDeathTime)
                {
                    maxdeathTime = tempDeathTime;
                }
            }
            AddWave(centerPoint);
        }

        //Removed lines
        for (int i = 0; i < lineCombos.Count; i++)
        {
            List<GameBoardPiece> line = lineCombos[i];
            if(line.Count > 0)
            {
                startingPoint = line[0].GetComponent<SpriteRenderer>().bounds.center;
                endPoint = line[line.Count - 1].GetComponent<SpriteRenderer>().bounds.center;
                dir = endPoint - startingPoint;
                centerPoint = startingPoint + (dir.normalized * (Vector3.Distance(startingPoint, endPoint) * 0.5f));
                AddPoints(score_pointsPer4Combo * score_multiplier, centerPoint);
                score_multiplier++;
                for (int j = 0; j < line.Count; j++)
                {
                    tempDeathTime = (Vector3.Distance(centerPoint, line[j].spr_renderer.bounds.center) / (gridSize * transform.localScale.x)) * (comboDelay);
                    line[j].Die(tempDeathTime);
                    if (maxdeathTime < tempDeathTime)
                    {
                        maxdeathTime = tempDeathTime;
                    }
                }
                AddWave(centerPoint);
                // Equal x at both ends means the line runs vertically.
                if (line[0].x == line[line.Count - 1].x) //it is a vertical line
                {
                    LineDeleteEffect(centerPoint - Vector3.forward, 0);
                }
                else //it is a horizontal line
                {
                    LineDeleteEffect(centerPoint - Vector3.forward, 90);
                }
                
            }
        }
        
        //Exterminated lines
        for (int i = 0; i < genocideCombos.Count; i++)
        {
            List<GameBoardPiece> genocide = genocideCombos[i];

            // The third claimed piece, or the last one there is, sets the centre. With nothing
            // claimed, the previous centre is moved down one scaled unit so the wave and points
            // still have a place.
            if (genocide.Count > 2)
            {
                centerPoint = genocide[2].spr_renderer.bounds.center;
            }
            else if (genocide.Count > 1)
            {
                centerPoint = genocide[1].spr_renderer.bounds.center;
            }
            else if (genocide.Count > 0)
            {
                centerPoint = genocide[0].spr_renderer.bounds.center;
            }
            else
            {
                centerPoint += Vector3.down * transform.localScale.x;
            }
            AddWave(centerPoint);
            AddPoints(score_pointsPer5Combo * score_multiplier, centerPoint);

            for (int j = 0; j < genocide.Count; j++)
            {
                tempDeathTime = (Vector3.Distance(centerPoint, genocide[j].spr_renderer.bounds.center) / (gridSize * transform.localScale.x)) * (comboDelay);
                StartCoroutine(PieceSparkle(genocide[j].spr_renderer.bounds.center - Vector3.forward, tempDeathTime));
                if (maxdeathTime < tempDeathTime)
                {
                    maxdeathTime = tempDeathTime;
                }
                genocide[j].Die(tempDeathTime);
            }
            // The multiplier rises after scoring here, the same as for the other combo kinds.
            score_multiplier++;
        }
        
        // Replacement waits for the slowest delayed death, so no piece is replaced while it is
        // still popping.
        yield return new WaitForSeconds(maxdeathTime);
        spawner_comp.ReplaceThesePieces(noDupes); //Replaces the popped pieces with new ones
        
        // One frame is given for the replaced pieces to update before input unlocks.
        yield return new WaitForEndOfFrame(); //waits for the destroyed pieces to update.
        
        isKillingPieces = false;

    }
    void SeekAndAdd(Color targetColor, List<GameBoardPiece> combo)
    {
        foreach(GameBoardPiece p in GameBoardPiece.allPieces)
        {
            // Only pieces not yet claimed by another combo are taken.
            if(p.pieceColor == targetColor && !noDupes.Contains(p))
            {
                noDupes.Add(p);
                combo.Add(p);
            }
        }
        genocideCombos.Add(combo);
    }

    public void AddPoints(int value,Vector3 spot)
    {
        //Add the points to our progress towards shuffle if appicable.
       if(Shuffle_count< Shuffle_capacity)
       {
            Shuffle_earningProgress += value;
            // The goal grows with each shuffle earned, and progress restarts at 0. With a goal of
            // 1000, the next shuffle needs 2000 points, then 3000.
            if(Shuffle_earningProgress >= (Shuffle_earnedShuffles * Shuffle_goal))
            {
                Shuffle_count++;
                Shuffle_earnedShuffles++;      
                Shuffle_Text.text = Shuffle_count.ToString();
                Shuffle_earningProgress = 0;
                Shuffle_slider.value = 0;
                Shuffle_slider.maxValue = Shuffle_earnedShuffles*Shuffle_goal;
            }
            else
            {
                Shuffle_slider.value = Shuffle_earningProgress;
            }
            
       }
        //Next, tie them to our main score.
        score_total += value;
        score_text.text = score_total.ToString();
        // The stored high score is read as text and parsed with int.Parse, which throws unless it
        // holds an integer. The label changes only when the current score beats it, and nothing is
        // saved here.
        if(score_total>int.Parse(SaveDataGameComponent.GetValue("high score","0"))){
            GameController.instance.text_highscore.text = score_total.ToString();
        }

        //then, create a text object that shows the points for 2 seconds.
        GameObject pointText = Instantiate(score_pointsText_pfb, spot, Quaternion.identity);
        // Keeping world position while parenting under the canvas puts the label over the combo.
        // Scale and z are reset afterwards so it sits flat in the canvas.
        pointText.transform.SetParent(theCanvas.transform, true);
        pointText.transform.localScale = Vector3.one;
        Vector3 tempPoint = pointText.transform.localPosition;
        tempPoint.z = 0;
        pointText.transform.localPosition = tempPoint;
        pointText.transform.GetChild(0).GetComponent<Text>().text = value.ToString();
        if (!GameThemeController.isBlack)
            pointText.transform.GetChild(0).GetComponent<Text>().color = GameThemeController.comp.shared_Black;
        // The label is destroyed after 2 seconds.
        Destroy(pointText, 2);

    }
}
