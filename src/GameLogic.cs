/*
 * Runs one play session. Start finds the player, cameras, lights, terrain and ammo spots; Update
 * moves between the title screen, play and the death screen; and OnGUI draws every on-screen text.
 * The war/cute mode is stored in PersistentVariables.visualMode, and refreshSetting copies it into
 * curSetting and pushes it to every ISwitchable script, the fog, the ambient light and both sun
 * lights. Enemies report through enemySpawned and enemyKilled, which maintain the live list that
 * canSpawnEnemy limits, and ammo pickups go through collectAmmo. GUI positions use a space with y
 * from -1 (bottom) to 1 (top) and x scaled by the aspect ratio, which the proj methods convert to
 * pixels.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameLogic : MonoBehaviour {
    /// <summary>
    /// When true, drawPressEnter returns at once, so no prompt is drawn.
    /// </summary>
    public const bool TRAILER = false; 
    /// <summary>
    /// The first Update copies this into inTitleScreen, deciding whether the session opens on the
    /// title camera or goes straight into play.
    /// </summary>
    private const bool USE_TITLE_SCREEN=true;
    /// <summary>
    /// Gates the Pause button handling during play.
    /// </summary>
    private const bool USE_PAUSE_SIGN=true;
    private const bool DESTROY_TEST_ENEMY=true;
    /// <summary>
    /// switchSetting toggles with 1 - mode, so these must stay 0 and 1.
    /// </summary>
    public const int WAR_MODE = 0;
    public const int CUTE_MODE = 1;
    public const float MAX_SHOOT_DISTANCE = 50;
    public Font defaultFont, warFont, cuteFont, warEndgameFont, cuteEndgameFont;

    /// <summary>
    /// Reset by startGame, raised by enemyKilled, and inserted into the hiscore table at death.
    /// </summary>
    [HideInInspector]
    public int score = 0;
    /// <summary>
    /// OnGUI and textShadow overwrite labelStyle's font, size, colour and alignment during every
    /// pass, so each block sets what it needs before drawing.
    /// </summary>
    [HideInInspector]
    public GUIStyle labelStyle, headingStyle;
    /// <summary>
    /// Copy of the stored mode, changed only by refreshSetting; until the first FixedUpdate it
    /// keeps this starting value.
    /// </summary>
    protected int curSetting = WAR_MODE;
    /// <summary>
    /// Set when the player presses Switch during play; this class never clears it.
    /// </summary>
    public bool switched = false;
    private Color WAR_AMBIENT = new Color(0.2f, 0.2f, 0.2f, 1);
    private Color CUTE_AMBIENT = new Color(0.5f, 0.5f, 0.5f, 1);
    private Color CL_WAR_HISCORE = new Color(0.85f, 0.85f, 0.85f, 1);
    private Color CL_CUTE_HISCORE = new Color(0.96f, 0.96f, 0.96f, 1);
    private Color CL_WAR_HISCORE_NUM = new Color(0.8f, 0.8f, 0.8f, 1);
    private Color CL_CUTE_HISCORE_NUM = new Color(0.92f, 0.92f, 0.92f, 1);
    /// <summary>
    /// Fully transparent, so textShadow's shadow passes draw nothing when this is the shadow
    /// colour.
    /// </summary>
    private Color CL_NONE = new Color(0, 0, 0, 0);
    private Light warLight, cartoonLight;
    private Terrain terrain;
    private FlexTerrain flexTerrain;
    /// <summary>
    /// Lets FixedUpdate call refreshSetting exactly once.
    /// </summary>
    protected bool firstFrame = true;

    private Player player;
    private GameObject playerObject;
    /// <summary>
    /// Index into ammoSpots of the spot currently holding the ammo pickup.
    /// </summary>
    private int ammoListPos = 0;
    /// <summary>
    /// Width divided by height; OnGUI recomputes it so the projection helpers follow window
    /// resizes.
    /// </summary>
    protected float screenRatio;

    /// <summary>
    /// True only while F12 is held down.
    /// </summary>
    bool showStats = false;

    /// <summary>
    /// Enemies currently alive; its count is compared with the pool size in canSpawnEnemy.
    /// </summary>
    List<Enemy> enemiesInGame;
    List<GameObject> ammoSpots;

    List<ISwitchable> switchables;

    protected PersistentVariables persistentVariables;

    /// <summary>
    /// OnGUI draws this in the top-left area whenever it is not empty.
    /// </summary>
    string debOut;

    /// <summary>
    /// Scaled game time since startGame, which drives the enemy pool growth in canSpawnEnemy.
    /// </summary>
    protected float timer = 0;
    /// <summary>
    /// Unscaled seconds summed from Time.realtimeSinceStartup, so it keeps running while timeScale
    /// is 0 (pause or death) and animates the pulsing texts.
    /// </summary>
    protected float realTimer = 0;
    protected int counter = 0;
    /// <summary>
    /// -1 while alive; from the death frame on it counts Update frames and drives the slow motion,
    /// red flash and text fade.
    /// </summary>
    protected int deathScreenCounter = 0;
    /// <summary>
    /// realTimer at the moment of death, used to time the cute Game Over drop.
    /// </summary>
    protected float deathTime;
    /// <summary>
    /// Alpha of the death texts, eased toward 1 frame by frame.
    /// </summary>
    protected float deathOpac;
    protected Transform playerCamera, titleCamera;
    protected bool inTitleScreen;
    /// <summary>
    /// Lowest health percentage shown so far; the displayed value never goes above it.
    /// </summary>
    int minHPOut=100;
    protected GameObject ammoObject;
    /// <summary>
    /// Lets Update run the title-screen or startGame setup only on its first frame.
    /// </summary>
    protected bool firstStep;
    bool paused =false;
    /// <summary>
    /// Result of insertHiscore; OnGUI shows the highscore line only when it is 0 or above.
    /// </summary>
    int hiscoreRank = -1;
    /// <summary>
    /// Realtime stamp of the previous Update, used to advance realTimer.
    /// </summary>
    float lstFrameTime;
    /// <summary>
    /// textShadow reads these colours, so callers set both before each call.
    /// </summary>
    Color shadowColor, fontColor;
    int[] listP = new int[7] {6, 3, 6, 0, 5, 6, 7};

	// Use this for initialization
	void Start () {
        screenRatio = (float)Screen.width / Screen.height;
        playerObject = GameObject.Find("Player");
        ammoObject = GameObject.Find("Ammo");
        player = playerObject.GetComponent<Player>();
        enemiesInGame = new List<Enemy>();
        persistentVariables = GameObject.Find("PersistentVariables").GetComponent<PersistentVariables>();
        debOut = "";
        timer = 0;
        counter = 0;
        ammoListPos = 0;
        realTimer = 0;
        hiscoreRank = -1;
        warLight = GameObject.Find("SunLight").GetComponent<Light>();
        cartoonLight = GameObject.Find("SunLightCartoon").GetComponent<Light>();
        GameObject.Find("GameArea").renderer.enabled = false;

        switchables = new List<ISwitchable>();

        // Collects the scripts implementing ISwitchable; FindObjectsOfType returns only active
        // objects, so scripts on inactive ones are left out.
        foreach (GameObject o in FindObjectsOfType(typeof(GameObject))) {
            foreach(MonoBehaviour script in o.GetComponents<MonoBehaviour>()) {
                if (script is ISwitchable)
                    switchables.Add(script as ISwitchable);
            }
        }

        ammoSpots = new List<GameObject>();

        // Only spots that are active at start can receive the ammo pickup.
        foreach(GameObject o in GameObject.FindGameObjectsWithTag("AmmoSpot")) {
            if (o.activeSelf)
                ammoSpots.Add(o);
        }

        terrain = GameObject.Find("Terrain").GetComponent<Terrain>();
        GameObject.Find("Dust_titleScreen").SetActive(true);
        flexTerrain = terrain.GetComponent<FlexTerrain>();
        flexTerrain.copy();

        if (USE_TITLE_SCREEN) {
            playerCamera = player.transform.Find("Main Camera");
            titleCamera = GameObject.Find("TitleScreenCamera").transform;
        }
        else {
            inTitleScreen = false;
            playerCamera = player.transform.Find("Main Camera");
        }

        // Any value of 0 or above means the death screen is running.
        deathScreenCounter = -1;
        firstStep = true;
        Screen.showCursor = false;
    }

    public bool isTitleScreen() { return inTitleScreen; }
    public bool inGame() { return !inTitleScreen; }

    /// <summary>
    /// Allows a spawn only if the distance is inside a radius that widens over time and the live
    /// enemy count is below a pool that grows with timer. Pool = floor(timer^0.7 * 0.16) + 1, but
    /// never below 2.
    /// </summary>
    public bool canSpawnEnemy(float distance) {
        //Things are gonna get faster, and a lot more enemies will come.
        int enemyPool = (int)(Mathf.Pow(timer, 0.7f) * 0.16f) + 1;
        if (enemyPool < 2) enemyPool = 2;

        int distRes = enemyPool - 2;
        if (distRes < 0) distRes = 0;
        // At timer 0 the pool is 2 and the radius is 90. At 100 s, 100^0.7 ≈ 25.1 and 25.1 * 0.16
        // ≈ 4.02, so the pool is 5 and the radius is 90 + 3 * 70 = 300.
        if (distance > (90 + distRes * 70))
            return false;
        
        // Strictly less, so the pool size is the most enemies that can be alive at once.
        if (enemiesInGame.Count < enemyPool)
            return true;
        else
            return false;
    }

    /// <summary>
    /// Reapplies the stored mode to the ISwitchable scripts on active objects and to the global
    /// fog, ambient light and sun lights. In save mode it first overwrites the stored mode with
    /// cute.
    /// </summary>
    public void refreshSetting() {
        if (persistentVariables.isSaveMode()) {
            persistentVariables.visualMode = CUTE_MODE;
        }

        curSetting = persistentVariables.visualMode;

        foreach (GameObject o in FindObjectsOfType(typeof(GameObject))) {
            foreach (MonoBehaviour script in o.GetComponents<MonoBehaviour>()) {
                if (script is ISwitchable)
                    (script as ISwitchable).setVisualMode(curSetting);
            }
        }

        RenderSettings.fog = (curSetting == WAR_MODE);
        if (curSetting == WAR_MODE) {
            RenderSettings.ambientLight = WAR_AMBIENT;
        }
        else {
            RenderSettings.ambientLight = CUTE_AMBIENT;
        }

        // For mode 0 or 1, exactly one of the two sun lights is on.
        warLight.enabled = curSetting == WAR_MODE;
        cartoonLight.enabled = curSetting == CUTE_MODE;
    }

    /// <summary>
    /// Flips the stored mode between 0 and 1 and reapplies it; switchedSetting is recorded only
    /// once play has started. In save mode refreshSetting forces cute again, so the switch has no
    /// visible effect.
    /// </summary>
    public void switchSetting() {
        if(!inTitleScreen)
            persistentVariables.switchedSetting = true;
        persistentVariables.visualMode = 1 - persistentVariables.visualMode;
        refreshSetting();
    }

    public int getVisualMode() {
        return curSetting;
    }

    public bool isWarSetting() {
        return curSetting == WAR_MODE;
    }

    /// <summary>
    /// Applies the stored mode on the first physics step; afterwards firstFrame stays false.
    /// </summary>
    void FixedUpdate()
    {
        if (firstFrame) {
            refreshSetting();
            firstFrame = false;
        }
    }

    /// <summary>
    /// timeScale 0 stops everything driven by Time.deltaTime, while realTimer keeps counting for
    /// the GUI animations.
    /// </summary>
    public void switchPaused()
    {
        paused = !paused;
        player.setControlsEnabled(!paused);
        if(paused)
            Time.timeScale = 0.0f;
        else
            Time.timeScale = 1.0f;
    }

    public bool isPaused()
    {
        return paused;
    }

    // Update is called once per frame
    void Update () {
        // First frame only: destroys the Enemy object placed in the scene, then either sets up the
        // title screen (player and ammo hidden, title camera rendering, controls off, ammo placed)
        // or begins play directly. Later frames add the real time since the previous frame to
        // realTimer.
        if (firstStep) {
            realTimer = 0;
            Destroy(GameObject.Find("Enemy"));
            inTitleScreen = USE_TITLE_SCREEN;
            if (inTitleScreen) {
                ammoObject.GetComponent<Ammo>().setVisible(false);                              // ISwitchable?
                player.setVisible(false);                                                       // ISwitchable?
                // Swapping the MainCamera tag keeps Camera.main pointing at the camera that is
                // actually rendering.
                titleCamera.tag="MainCamera";
                playerCamera.tag="Untagged";
                playerCamera.camera.enabled = false; // Player camera disabled          // ISwitchable?
                titleCamera.camera.enabled = true; // Title camera enabled            // ISwitchable?
                player.setControlsEnabled(false);                                               // ISwitchable?

                setAmmoPosition(GameObject.Find("Ammo"));
            }
            else {
                startGame();
            }
            firstStep = false;
        }
        else {
            realTimer += Time.realtimeSinceStartup - lstFrameTime;
        }
        lstFrameTime = Time.realtimeSinceStartup;
        // Scaled time, so it stops while paused and once the death slow-down reaches 0.
        timer += Time.deltaTime;

        // During play a manual switch pushes the next automatic switch 40 to 50 s away; on the
        // title screen it only flips the mode.
        if (Input.GetButtonUp("Switch") ) {
            if (inGame())
            {
                switched = true;
                persistentVariables.autoSwitchCounter = 40 + Random.value * 10;
            }
            switchSetting();
        }
        
        // F10 turns on save mode, which refreshSetting turns into a forced cute mode.
        if(Input.GetKeyDown(KeyCode.F10))
        {
            persistentVariables.setSaveMode(true);
            refreshSetting();
        }

        if(Input.GetKeyDown(KeyCode.F2))
        {
            persistentVariables.saveStatistics();
        }

        if (Input.GetKeyDown(KeyCode.F12)) {
            showStats = true;
        }

        if (Input.GetKeyUp(KeyCode.F12)) {
            showStats = false;
        }

        // On the title screen, Confirm or Jump starts play and Exit saves statistics and quits;
        // everything in the else branch runs only during play.
        if (USE_TITLE_SCREEN && inTitleScreen) {
            if (Input.GetButtonUp("Confirm") || Input.GetButtonUp("Jump")) {
                startGame();
            }

            if(Input.GetButtonUp("Exit"))
            {
                persistentVariables.saveStatistics();
                Application.Quit();
            }
        }
        else
        {
            // Auto-switch
            if ((persistentVariables.autoSwitchCounter -= Time.deltaTime) <= 0)
            {
                // The counter counts down in scaled time; when it reaches 0 it is reset to a
                // random 0.5 to 19.2 s and the mode switches.
                persistentVariables.autoSwitchCounter = 0.5f + Random.value * 18.7f;
                switchSetting();
            }

            // Time spent in each mode is added only outside save mode, to the timer of the mode
            // currently shown.
            if (!persistentVariables.isSaveMode()) {
                if (isWarSetting())
                    persistentVariables.warTimer += Time.deltaTime;
                else
                    persistentVariables.cuteTimer += Time.deltaTime;
            }

            // Death screen, one step per Update. timeScale shrinks by 5% per frame and snaps to 0
            // below 0.01, which takes about 90 frames from 1 (0.95^90 ≈ 0.0099). After 10 frames
            // the flash eases toward red 0.15 and alpha 1.5, and after 30 frames the text alpha
            // eases toward 1.
            if (deathScreenCounter >= 0) {

                deathScreenCounter++;
                Time.timeScale *= 0.95f;
                if (Time.timeScale <= 0.01f)
                    Time.timeScale = 0;

                if (deathScreenCounter > 10) {
                    player.setFlashRed(player.getFlashRed() + (0.15f - player.getFlashRed()) * 0.04f);
                    player.setFlashAlpha(player.getFlashAlpha() + (1.5f - player.getFlashAlpha()) * 0.06f);
                    player.refreshFlash();

                }

                // After 0.5s the text appears and fades in.
                if(deathScreenCounter > 30) {
                    deathOpac += (1 - deathOpac) * 0.03f;
                }

                // timeScale is global and carries over into the reloaded scene, so it must be set
                // back to 1.
                if (Input.GetButtonUp("Confirm")) {
                    Application.LoadLevel(Application.loadedLevel);
                    Time.timeScale = 1;
                }
            }
            else
            {

                // Runs once, on the frame of death. It starts the death screen, disables the
                // Player script and its controls, destroys the held weapon, notifies every
                // IGameOverCallback on active objects, and records the score.
                if (player.isDead())
                {
                    deathOpac = 0;
                    deathScreenCounter = 0;
                    deathTime = realTimer;

                    player.enabled = false;
                    player.setControlsEnabled(false);
                    Destroy(player.curWeapon.gameObject);

                    foreach (GameObject o in FindObjectsOfType(typeof(GameObject))) {
                        foreach (MonoBehaviour script in o.GetComponents<MonoBehaviour>()) {
                            if (script is IGameOverCallback)
                                (script as IGameOverCallback).onGameOver(curSetting);
                        }
                    }

                    hiscoreRank = persistentVariables.insertHiscore(score);
                }
                else
                {
                    // Exit reloads the level and resets timeScale in case the game was paused.
                    if (Input.GetButtonDown("Exit")) {
                        Application.LoadLevel(Application.loadedLevel);
                        Time.timeScale = 1;
                    }

                    if (USE_PAUSE_SIGN && Input.GetButtonDown("Pause"))
                    {
                        switchPaused();
                    }
                }
            }
        }
	}

    /// <summary>
    /// Resets score, timer and death state, gives the MainCamera tag and rendering to the player
    /// camera, shows the player and ammo, and enables controls. It then calls onStartGame with the
    /// current mode on every IGameOverCallback.
    /// </summary>
    void startGame() {
        score = 0;
        timer = 0;
        inTitleScreen = false;
        deathScreenCounter = -1;
        playerCamera.tag = "MainCamera";
        titleCamera.tag = "Untagged";
        playerCamera.camera.enabled = true;                                 // ISwitchable?
        titleCamera.camera.enabled = false;                                 // ISwitchable?
        ammoObject.GetComponent<Ammo>().setVisible(true);                   // ISwitchable?
        player.setVisible(true);                                            // ISwitchable?
        player.setControlsEnabled(true);                                    // ISwitchable?

        foreach (GameObject o in FindObjectsOfType(typeof(GameObject))) {
            foreach (MonoBehaviour script in o.GetComponents<MonoBehaviour>()) {
                if (script is IGameOverCallback)
                    (script as IGameOverCallback).onStartGame(curSetting);
            }
        }
    }

    public PersistentVariables getPersistentVariables() {
        return persistentVariables;
    }

    public float getScreenRatio() {
        return screenRatio;
    }

    public void setDebugOut(string debug) {
        debOut = debug;
    }

    /// <summary>
    /// On a 1600x900 screen (ratio ≈ 1.78), x = 0 gives pixel 800 and x = 1 gives (0.5625 + 1) *
    /// 0.5 * 1600 = 1250.
    /// </summary>
    public int projX(float x) {
        return (int)((x / screenRatio + 1) * .5f * Screen.width);
    }

    /// <summary>
    /// GUI pixels grow downward: y = 0.8 on 900 rows gives 0.2 * 0.5 * 900 = 90.
    /// </summary>
    public int projY(float y) {
        return (int)((-y + 1) * .5f * Screen.height);
    }

    /// <summary>
    /// Screen.width / screenRatio equals Screen.height, so this is width times the screen height,
    /// the same scale as projHeight.
    /// </summary>
    public int projWidth(float width) {
        return (int)(width * Screen.width / screenRatio);
    }

    /// <summary>
    /// Used for font sizes: 0.035 on a 900-pixel-high screen gives (int)31.5 = 31.
    /// </summary>
    public int projHeight(float height) {
        return (int)(height * (Screen.height));
    }

    /// <summary>
    /// y points up, so top must be the larger value for the rectangle's height to be positive.
    /// </summary>
    public Rect projRect(float left, float top, float right, float bottom) {
        return new Rect(projX(left), projY(top), projX(right) - projX(left), projY(bottom) - projY(top));
    }

    /// <summary>
    /// The top edge is y + height/2 because y increases upward.
    /// </summary>
    public Rect projCenteredRect(float x, float y, float width, float height) {
        return projRect(x - width * .5f, y + height * .5f, x + width * .5f, y - height * .5f);
    }

    public Rect projCenteredRect(float x, float y, float size) {
        return projCenteredRect(x, y, size, size);
    }

    /// <summary>
    /// Draws text centred at (x, y) in a fixed 1 by 0.5 box: the shadow first in shadowColor, then
    /// the text in fontColor. War mode draws one shadow offset left and down by offset pixels. Cute
    /// mode draws an eight-copy outline, four at twice the offset along the axes and four at the
    /// offset on the diagonals. It overwrites the style's fontSize and text colour.
    /// </summary>
    public void textShadow(float x, float y, string text, GUIStyle style, float size, int offset) {
        style.fontSize = projHeight(size);
        style.normal.textColor = shadowColor;
        Rect r = projCenteredRect(x, y, 1, .5f);

        if (isWarSetting()) {
            GUI.Label(new Rect(r.x - offset, r.y + offset, r.width, r.height), text, style);
        }
        else {
            offset *= 2;
            GUI.Label(new Rect(r.x-offset, r.y         , r.width, r.height), text, style);
            GUI.Label(new Rect(r.x       , r.y+offset, r.width, r.height), text, style);
            GUI.Label(new Rect(r.x+offset, r.y         , r.width, r.height), text, style);
            GUI.Label(new Rect(r.x       , r.y-offset, r.width, r.height), text, style);
            offset /= 2;
            GUI.Label(new Rect(r.x-offset, r.y-offset, r.width, r.height), text, style);
            GUI.Label(new Rect(r.x-offset, r.y+offset, r.width, r.height), text, style);
            GUI.Label(new Rect(r.x+offset, r.y+offset, r.width, r.height), text, style);
            GUI.Label(new Rect(r.x+offset, r.y-offset, r.width, r.height), text, style);
        }
        

        style.normal.textColor = fontColor;
        GUI.Label(r, text, style);
    }

    /// <summary>
    /// In war mode the prompt's alpha swings between 0.4 and 1.0 with no shadow; in cute mode its
    /// size wobbles between 0.034 and 0.046 with a black outline.
    /// </summary>
    void drawPressEnter(string startString) {
        if( TRAILER) return;
        if (isWarSetting()) {
            fontColor = new Color(.8f, .8f, .8f, Mathf.Sin(realTimer * 6) * .3f + .7f);
            shadowColor = CL_NONE;
            textShadow(0, -.8f, "Press Enter to " + startString, labelStyle, 0.038f, 1);
        }
        else {
            fontColor = new Color(1, 1, 1, 1);
            shadowColor = new Color(0, 0, 0, 1);
            textShadow(0, -.8f, "Press Enter to " + startString + "!", labelStyle, 0.040f + Mathf.Sin(realTimer * 12) * 0.006f, 1);
        }
    }

    /// <summary>
    /// Draws one of three screens: the title with hiscores, the play HUD while the player is alive,
    /// or the death screen. The stats and debug lines are drawn on top of any of them.
    /// </summary>
    void OnGUI() {
        screenRatio = (float)Screen.width / Screen.height;
        bool ws = isWarSetting();
        if (ws)
            labelStyle.font = warFont;
        else
            labelStyle.font = cuteFont;
        GUI.matrix = Matrix4x4.identity;

        if (inTitleScreen) {
            fontColor = ws ? Color.white : Color.yellow;
            shadowColor = Color.black;
            textShadow(ws ? 0 : -.018f, ws ? .75f : .78f, "The Same", labelStyle, 0.2f, 4);

            fontColor = ws ? CL_WAR_HISCORE : CL_CUTE_HISCORE;
            shadowColor = Color.black;
            labelStyle.alignment = TextAnchor.MiddleLeft;
            textShadow(.22f, .048750006f, "Hiscores:", labelStyle, 0.045f, 2);

            fontColor = ws ? CL_WAR_HISCORE_NUM : CL_CUTE_HISCORE_NUM;
            // Rows start at y = -0.072, just below the heading, and step down 0.07 each.
            for (int i = 0; i < PersistentVariables.HI_SCORE_COUNT; i++) {
                float y = -.072f - i * .035f * 2;
                textShadow(.32f, y, (i + 1) + ".  " + persistentVariables.hiScores[i], labelStyle, 0.035f, 1);
            }
            labelStyle.alignment = TextAnchor.MiddleCenter;
            drawPressEnter("start");
        }
        else if ( !player.isDead())
        {
            // Cross
            player.curWeapon.drawCross(this);

            labelStyle.alignment = TextAnchor.MiddleCenter;
            shadowColor = Color.black;
            fontColor = Color.white;
            textShadow(0, 0.9f, "Score:", labelStyle, 0.035f, 1);

            textShadow(0.0f, 0.8f, "" + score, labelStyle, 0.045f, 2);

            float simpleOffset = -0.9f;
            // Ammo
            if (player.curWeapon != null && !player.isDead())
            {
                labelStyle.alignment = TextAnchor.MiddleCenter;
                // The label turns red only when both the magazine and the reserve are empty; the
                // number turns red as soon as the magazine is empty.
                fontColor = player.curWeapon.getMagazine() != 0 || player.curWeapon.getAmmo() != 0 ? Color.white : Color.red;
                textShadow(-0.3f, simpleOffset, isWarSetting() ? "Ammo:" : "Balls:", labelStyle, 0.035f, 1);
                fontColor = player.curWeapon.getMagazine() != 0 ? Color.white : Color.red;
                // Cute mode shows a third of the magazine, using integer division: 30 rounds show
                // as 10 balls and 31 also as 10.
                textShadow(-0, simpleOffset, "" + (isWarSetting() ? player.curWeapon.getMagazine() : player.curWeapon.getMagazine() / 3), labelStyle, 0.035f, 2);
            }

            // Health
            labelStyle.alignment = TextAnchor.MiddleCenter;
            // h runs from 1 to 0, so the colour fades from white (1, 1, 1) to dark red (0.8, 0,
            // 0).
            float h = player.getHealth() / player.getMaxHealth();
            fontColor = new Color(0.8f + h * 0.2f, h, h);
            textShadow(ws ? -1.2f : -1.26f, simpleOffset, ws ? "Health:" : "Happiness:", labelStyle, 0.035f, 1);
            // Clamped to 0..minHPOut and stored back, so the shown value can only fall during a
            // session: 73% after 70% still shows 70%.
            int healthP = (int)(player.getHealth() / player.getMaxHealth() * 100);
            if (healthP > minHPOut)
                healthP = minHPOut;
            if (healthP < 0)
                healthP = 0;
            minHPOut = healthP;
            textShadow(-0.9f, simpleOffset, healthP + "%", labelStyle, 0.045f, 1);

            // Warns only when the magazine is empty and no reload is running.
            if (player.curWeapon.getMagazine() <= 0 && !player.curWeapon.isReloading()) {
                if (ws) {
                    fontColor = new Color(0.9f, 0.6f, 0.2f, Mathf.Sin(realTimer * 8) * 0.2f + 0.8f);
                    shadowColor = CL_NONE;
                    textShadow(0, 0f, "Go to the ammo depot!", labelStyle, 0.045f, 0);
                }
                else {
                    fontColor = Color.red;
                    shadowColor = Color.black;
                    textShadow(0, 0f, "Go to the ball basket!", labelStyle, 0.048f + Mathf.Sin(realTimer * 12) * 0.008f, 1);
                }
            }

            labelStyle.alignment = TextAnchor.MiddleLeft;
            labelStyle.fontSize = 16;
            labelStyle.normal.textColor = Color.white;

            if (paused)
            {
                fontColor = Color.white;
                shadowColor = Color.black;
                textShadow(0, 0.1f, "Paused", labelStyle, 0.1f, 3);
            }
        }
        else
        {
            if (isWarSetting())
                labelStyle.font = warEndgameFont;
            else
                labelStyle.font = cuteEndgameFont;

            labelStyle.alignment = TextAnchor.MiddleCenter;
            if (isWarSetting()) {
                fontColor = new Color(.7f, 0, 0, deathOpac);
                shadowColor = new Color(0, 0, 0, deathOpac * deathOpac);
                textShadow(0, 0.4f, "You are\nDead!", labelStyle, 0.17f, 3);
            }
            else {
                fontColor = new Color(1, 0.60f, 0.05f, 1);
                shadowColor = new Color(0, 0, 0, 1);
                // In cute mode the text drops from 1 unit above its place during the first 0.8 s
                // of real time (at 0.4 s the offset is 0.5), then bounces by up to 0.05. When
                // death happened at realTimer 0, deathTime > 0 fails and the text is not drawn.
                float timerOut = realTimer - deathTime;
                if (deathTime > 0) {
                    float offset = timerOut < 0.8f ? (1 - timerOut / (0.8f))  : (Mathf.Abs(Mathf.Sin((timerOut - 0.8f) * 5)) * 0.05f);
                    textShadow(0, .55f + offset, "Game Over!", labelStyle, 0.18f, 3);
                }
            }

            // Score summary
            if (isWarSetting())
                labelStyle.font = warFont;
            else
                labelStyle.font = cuteFont;
            shadowColor = Color.black;
            // Easing at 0.03 per frame from frame 31 needs about 93 frames to pass 0.94 (0.97^93 <
            // 0.06), so the summary appears around frame 124.
            if (deathOpac > .94f) {
                labelStyle.alignment = TextAnchor.MiddleCenter;
                fontColor = Color.white;
                textShadow(0, isWarSetting() ? -.16f : -.12f, "Score:", labelStyle, isWarSetting() ? 0.04f : 0.05f, 1);
                textShadow(0, isWarSetting() ? -.30f : -.26f, "" + score, labelStyle, isWarSetting() ? 0.05f : 0.06f, 2);

                // Hiscore Rank
                if (hiscoreRank >= 0) {
                    if (isWarSetting()) {
                        fontColor = Color.yellow;
                        textShadow(0, -.45f, "New Highscore", labelStyle, 0.038f, 1);
                    }
                    else {
                        // Blends between white and yellow with |sin(6t)|.
                        float f = Mathf.Abs(Mathf.Sin(realTimer * 6));
                        fontColor = Color.white * (1 - f) + Color.yellow * f;
                        textShadow(0, -.45f, "New Highscore!", labelStyle, 0.048f, 1);
                    }
                }

                drawPressEnter("return");
            }
        }

        if (showStats) {
            labelStyle.alignment = TextAnchor.MiddleCenter;
            fontColor = Color.white;
            textShadow(0, -.6f, "War: " + persistentVariables.warTimer + "s; Cute: " + persistentVariables.cuteTimer + "s", labelStyle, 0.03f, 0);
        }

        if (debOut != "") {
            GUI.Label(projCenteredRect(-1f, .9f, 0.3f), "" + debOut, labelStyle);
        }
	}

    /// <summary>
    /// The score is truncated: 100 points at 1.5 gives 150 and 10 at 0.25 gives 2. Removing an
    /// enemy that is not in the list does nothing, so a repeated report changes only the score.
    /// </summary>
    public void enemyKilled(Enemy enemy, TargetArea targetArea) {
        score += (int)(enemy.score * targetArea.getScoreMultiplier ());
        enemiesInGame.Remove(enemy);
    }

    public void enemySpawned(Enemy enemy) {
        enemiesInGame.Add(enemy);
    }

    /// <summary>
    /// Draws random indices until one differs from the current spot, then places the pickup 0.5
    /// above that spot. Random.value can be 1.0, which gives index Count, and the modulo wraps that
    /// to 0.
    /// </summary>
    public void setAmmoPosition(GameObject ammo) {
        int lst = ammoListPos;
        while(lst==ammoListPos) {
            ammoListPos = (int)(Random.value * ammoSpots.Count);
        }
        ammoListPos %= ammoSpots.Count;

        Transform spot = ammoSpots[ammoListPos].transform;
        ammo.transform.position = new Vector3(spot.position.x, spot.position.y + 0.5f, spot.position.z);
    }

    /// <summary>
    /// Refills through the player, then moves the same pickup to a new spot.
    /// </summary>
    public void collectAmmo(GameObject ammo) {
        player.collectAmmo();
        setAmmoPosition(ammo);
    }
}
