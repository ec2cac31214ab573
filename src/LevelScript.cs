/*
 * Runs one arena level of the game: Start loads the arena, menu intro, hidden game-over scenery,
 * player, colliders and manager objects, and registers the script in Scripts.levelScript. Update
 * then drives the pFlowState machine once StartGame has set Data.scene to "Level". Play moves MENU
 * to INTRO to GAME, then GameOver starts a three-second Invoke into GAMEOVER, which leads to
 * RESULTS. Other code reaches in through StartGame, AcceptUserInput, GameOver, PauseGame,
 * UnPauseGame and RetryGame, and these share Time.timeScale, the acceptUserInput gate and the wave
 * delay timer with Update.
 */
using UnityEngine;

public class LevelScript : MonoBehaviour
{
    /// <summary>
    /// States handled by the switch in Update; ENEMYINTRODUCTION and INTRO are also set from
    /// outside Update.
    /// </summary>
    public enum pFlowState { INTRO, GAME, MENU, ENEMYINTRODUCTION, GAMEOVER, RESULTS }
    public PhysicMaterial trackPhysicMaterial;
    /// <summary>
    /// Starts at MENU; Update moves it along, as do ResultsDelay and RetryGame.
    /// </summary>
    public pFlowState flow = pFlowState.MENU;
    /// <summary>
    /// Set by AcceptUserInput and cleared by GameOver; while false, the GAME state neither counts
    /// time, reads input nor advances waves.
    /// </summary>
    private bool acceptUserInput;
    /// <summary>
    /// Either this flag or the Space key moves MENU to INTRO.
    /// </summary>
    public bool startButtonPressed;
    /// <summary>
    /// Either this flag, Space or a left click ends INTRO and starts play.
    /// </summary>
    public bool introCinematicDone;
    private float pTimeCounter;

    public GameObject menuIntro;
    public GameObject startGameIntro;
    public GameObject gameOverEnvironment;
    public GameObject gameOverSkullTower;
    public GameObject gameOverSkullTowerBloodBase;
    public GameObject gameOverSkullTowerTop;
    /// <summary>
    /// Rises from its current value toward kills / towerMaxKills during RESULTS, and is the Lerp
    /// factor for the tower's rise and its spin.
    /// </summary>
    public float towerHeight;
    /// <summary>
    /// Counts down in real frame time once flow is GAMEOVER; results show when it drops below zero.
    /// </summary>
    public float resultsDelay;
    private float pResultsPreTime;
    public bool newHighscore;

    /// <summary>
    /// Seconds left before the next wave starts. It starts at 2 and is later reset to 3, so the
    /// first wave change waits 2 seconds without a UpdateWaveDone call; later ones wait 3 seconds
    /// after it.
    /// </summary>
    private float pDelayNewWave = 2f;
    /// <summary>
    /// Scaled seconds of slow motion before time snaps back to normal; at timeScale 0.1, 0.15 lasts
    /// about 1.5 real seconds.
    /// </summary>
    private float pTimeReturn = 0.15f;
    /// <summary>
    /// Kill count that raises the tower fully: 25 kills of 50 gives height 0.5.
    /// </summary>
    public int towerMaxKills = 50;

    /// <summary>
    /// Holds the time scale in use when the game was paused, so UnPauseGame restores any running
    /// slow motion instead of forcing 1.
    /// </summary>
    private float pTimeScale = 1f;
    
	// Use this for initialization
	private void Start ()
	{
	    // Registers this instance globally; OnDestroy clears it again.
	    Scripts.levelScript = this;
        Scripts.audioManager.transform.position = Vector3.zero;

        // Sets visual Options - Anti-aliasing and bloom 
        Options.SetVisuals();

        //Load Track
        GameObject arenaGO = Loader.LoadGameObject("Level1", "Arena_Prefab");
        arenaGO.transform.position = Vector3.zero;

        //Remove Shadows on platforms other than PC
        if (Data.platform != "PC")
            GameObject.Find("Directional light").GetComponent<Light>().shadows = LightShadows.None;

        //Load Menu Intro
        menuIntro = Loader.LoadGameObject("Shared", "Intro/MenuIntro");
        // Sets the menu animation to play backwards at a fifth of normal speed, starting from time
        // 0.
        menuIntro.animation["MockupMainMenu"].speed = -0.2f;
        menuIntro.animation["MockupMainMenu"].time = 0;
        menuIntro.animation.Play("MockupMainMenu");
        
        startGameIntro = Loader.LoadGameObject("Shared", "Intro/StartGameCamAnimation");
        // Stopped at once so the start camera animation waits until it is triggered.
        startGameIntro.animation.Stop();
        
        //Load Game Over Level Parts
        gameOverEnvironment = Loader.LoadGameObject("Shared", "GameOver/GameOverEnvironment");
        // Places the game-over scenery away from the arena at x = -100; it stays inactive until
        // GAMEOVER ends.
        gameOverEnvironment.transform.position = new Vector3(-100, 0, 0);
        
        gameOverSkullTower = Loader.LoadGameObject("Shared", "GameOver/SkullTowerBig");
        gameOverSkullTower.transform.parent = gameOverEnvironment.transform;
        gameOverSkullTower.transform.localPosition = Vector3.zero;

        gameOverSkullTowerTop = Loader.LoadGameObject("Shared", "Effects/GameOver/SkullTowerTop");
        gameOverSkullTowerTop.transform.parent = gameOverSkullTower.transform;
        gameOverSkullTowerTop.transform.localPosition = new Vector3(0, 0.05f, 0);

        // With gore disabled, the splat child is removed before the tower top is ever shown.
        if (Data.noGore)
            DestroyImmediate(gameOverSkullTowerTop.transform.FindChild("BigSplat").gameObject);

        // Deactivated last, after the tower and top are parented under it, so they are all hidden
        // together.
        gameOverEnvironment.SetActive(false);

        //Setup Colliders
        Transform arenaFloorTransform = arenaGO.transform.Find("ArenaFloor");
        // The floor collider is added in code with fixed center and size values instead of coming
        // from the prefab.
        BoxCollider boxCollider = arenaFloorTransform.gameObject.AddComponent<BoxCollider>();
        boxCollider.center = new Vector3(-0.00264f, -0.0262f, -0.98f);
        boxCollider.size = new Vector3(39.6889f, 22.53944f, 2);

        //Add Arena Wall Collider
        Transform arenaInvisibleWallTransform = arenaGO.transform.Find("ArenaInvisibleWall");
        arenaInvisibleWallTransform.gameObject.layer = GameData.invisibleWallLayer;
        arenaInvisibleWallTransform.gameObject.AddComponent<MeshCollider>();

        //Create Player
        GameObject player = Loader.LoadGameObject("Shared", "Characters/" + Data.Shared["PlayerCharacter"].d["Player1"].d["Model"].s);
        // The model name comes from the shared config entry for Player1; the camera then follows
        // this object.
        player.AddComponent<PlayerScript>().Initialize(GameData.player);

        //Set Player as Camera Target
       Scripts.cameraScript.followObject = player;

        //Load Ambient Effects
        if (Data.platform == "PC")
        {
            Loader.LoadGameObject("Shared", "Effects/AmbientConfetti");
        }

        //Load and Init Effects
        Loader.LoadGameObject("Shared", "Effects/Arena/ArenaBloodStreamsFX");

        //Create Managers
        GameObject managers = new GameObject("Managers");
        // Each manager gets its own GameObject under a single "Managers" parent.
        GameObject waveManager = new GameObject("WaveManager");
        waveManager.transform.parent = managers.transform;
        waveManager.AddComponent<WaveManager>();
        GameObject crateManager = new GameObject("CrateManager");
        crateManager.transform.parent = managers.transform;
        crateManager.AddComponent<CrateManager>();
        GameObject pickupManager = new GameObject("PickUpManager");
        pickupManager.transform.parent = managers.transform;
        pickupManager.AddComponent<PickUpManager>();
        GameObject arenaBloodManager = new GameObject("ArenaBloodManager");
        arenaBloodManager.transform.parent = managers.transform;
        arenaBloodManager.AddComponent<ArenaBloodManager>();
        GameObject arenaGateManager = new GameObject("ArenaGateManager");
        arenaGateManager.transform.parent = managers.transform;
        arenaGateManager.AddComponent<ArenaGateManager>();

        //Load Skybox
        Loader.LoadGameObject("Level1", "Skybox_Prefab");

        Scripts.audioManager.PlaySFX("Effects/AudienceCheer");
    }

    public void DoIntro()
    {
        Debug.Log("Flow - DoIntro");
    }

    /// <summary>
    /// Must run before Update does anything beyond the fullscreen key, because the flow switch only
    /// runs when Data.scene is "Level".
    /// </summary>
    public void StartGame()
    {
        Debug.Log("Flow - StartGame");
        Scripts.audioManager.StopAllSounds();

        Data.scene = "Level";

        // Resets the wave counters and clears leftover enemies so a new game starts from wave 0.
        WaveManager.wave = 0;
        WaveManager.previousWave = 0;
        GameData.enemyList.Clear();
    }

    /// <summary>
    /// Starts the race music and unlocks input; only after this does the GAME state count time and
    /// advance waves.
    /// </summary>
    public void AcceptUserInput()
    {
        Scripts.audioManager.PlayMusic("GladiatorGame/Race", 1, -1);
        Scripts.inputManager.UnlockAllInput();
        acceptUserInput = true;
    }

    // Update is called once per frame
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.F) && Data.branding != "Norronor") // 102
        {
            Options.ToggleFullScreen();
        }

        // The fullscreen toggle above works in any scene; everything below needs the level scene.
        if (Data.scene != "Level")
            return;

        switch (flow)
        {
            case pFlowState.MENU:
            {
                Time.timeScale = 1;
                //Put Camera in Menu State
                Scripts.cameraScript.state = CameraScript.State.MENU;

                //Put Player in Menu State
                Scripts.playerScript.state = PlayerScript.State.MENU;
                Scripts.playerScript.DeactivateEasyJoystick();

                // startButtonPressed is not cleared here, so the switch relies on flow having left
                // MENU.
                if (startButtonPressed || Input.GetKeyDown(KeyCode.Space))
                {
                    flow = pFlowState.INTRO;

                    //Put the Camera into the Introducton State
                    Scripts.cameraScript.IntoIntroState();

                    //Hide Player
                    Scripts.playerScript.HidePlayer();

                    //Hide Main Menu
                    menuIntro.SetActive(false);
                }
            } break;

            case pFlowState.INTRO:
            {
                Time.timeScale = 1;
                // Any of the three triggers switches the camera and player to play, starts the
                // wave manager and shows the player, all in the same frame.
                if (introCinematicDone || Input.GetKeyDown(KeyCode.Space) || Input.GetMouseButtonDown(0))
                {
                    flow = pFlowState.GAME;

                    //Put the Camera in Game State
                    Scripts.cameraScript.state = CameraScript.State.GAME;

                    //Put Player into Game State
                    Scripts.playerScript.IntoGameState();

                    //Activate Joystick if the Platform is Mobile
                    if (Data.platform != "PC")
                        Scripts.playerScript.ActivateEasyJoystick();

                    // Field of view is reset from the shared camera config at the start of play.
                    Scripts.cameraScript.camera.fieldOfView = Data.Shared["Camera"].d["Default"].d["FoV"].f;

                    Debug.Log("Current Highscore: " + Data.highscore);

                    // Start Game
                    Scripts.waveManager.state = WaveManager.State.GAME;
                    Scripts.interfaceScript.StartWave();

                    //show the player
                    Scripts.playerScript.ShowPlayer();
                }
            } break;

            case pFlowState.GAMEOVER:
            {
                // Time.deltaTime follows the time scale, which GameOver has set back to 1.
                resultsDelay -= Time.deltaTime;
                if (resultsDelay < 0)
                {
                    // Uses >=, so tying the stored highscore still counts as a new highscore and
                    // saves user data.
                    if (GameData.player.score >= Data.highscore)
                    {
                        Data.highscore = GameData.player.score;
                        newHighscore = true;
                        UserData.Save();
                    }

                    gameOverEnvironment.SetActive(true);

                    //Put Camera into Game Over
                    Scripts.cameraScript.IntoResultsState();

                    // Restarts the one-second wait that RESULTS holds before the tower begins to
                    // rise.
                    pResultsPreTime = 0;

                    flow = pFlowState.RESULTS;
                }
            } break;

            case pFlowState.RESULTS:
            {
                pResultsPreTime += Time.deltaTime;
                // Waits one second after entering RESULTS before the tower moves.
                if (pResultsPreTime > 1)
                {
                    // Example: 30 kills with towerMaxKills 50 gives percent 0.6, so towerHeight
                    // grows by 0.3 per second (with a camera shake each frame) until it reaches
                    // 0.6.
                    float percent = (float)GameData.player.kills / (float)towerMaxKills;
                    if (towerHeight < percent)
                    {
                        towerHeight += (Time.deltaTime * (percent * 0.5f));
                        Scripts.cameraScript.ShakeCamera(0.05f, false);
                    }

                    // Vector3.Lerp clamps its factor to 0..1, so the tower tops out at y = 11 even
                    // when kills exceed towerMaxKills; the rotation below is not clamped.
                    gameOverSkullTower.transform.localPosition = Vector3.Lerp(Vector3.zero, new Vector3(0, 11, 0), towerHeight);
                    // Spins 600 degrees per unit of height, so a full rise turns the tower about
                    // 1.7 times.
                    gameOverSkullTower.transform.localRotation = Quaternion.Euler(0, towerHeight * 600, 0);
                }
            } break;

            case pFlowState.GAME:
            {
                //the slomo effect to return to normal speed after a kill
                if (Time.timeScale < 1)
                {
                    // Counts with scaled deltaTime, so slow motion lasts longer in real time the
                    // lower the scale.
                    pTimeReturn -= Time.deltaTime;
                    if (pTimeReturn < 0)
                    {
                        pTimeReturn = 0.15f;
                        Time.timeScale = 1;
                    }
                }

                // CHEATS CHEATS CHEATS 
                if (Data.cheats)
                {
                    if (Input.GetKeyDown(KeyCode.G)) // 103
                        GameData.player.playerScript.godMode = !GameData.player.playerScript.godMode;
                    
                    if (Input.GetKeyDown(KeyCode.H)) // 104
                        GameData.player.playerScript.InToHealthMode();

                    if (Input.GetKeyDown(KeyCode.R)) // 114
                        GameData.player.playerScript.InToRageMode();
                    
                    if (Input.GetKeyDown(KeyCode.K)) // 107
                    {
                        foreach (EnemyBaseScript enemy in GameData.enemyList)
                            enemy.AttemptHit(false, 3, 2000);
                    }

                    if (Input.GetKeyDown(KeyCode.Alpha1)) // Medal 1
                        Scripts.medalsManager.UpdateMedal(1, 10);

                    if (Input.GetKeyDown(KeyCode.Alpha2)) // Medal 2
                        Scripts.medalsManager.UpdateMedal(2, 100);

                    if (Input.GetKeyDown(KeyCode.Alpha3)) // Medal 3
                        Scripts.medalsManager.UpdateMedal(3, 1);

                    if (Input.GetKeyDown(KeyCode.Alpha4)) // Medal 4
                        Scripts.medalsManager.UpdateMedal(4, 20);

                    if (Input.GetKeyDown(KeyCode.Alpha5)) // Medal 5
                        Scripts.medalsManager.UpdateMedal(5, 25);

                    if (Input.GetKeyDown(KeyCode.Alpha6)) // Medal 6
                        Scripts.medalsManager.UpdateMedal(6, 10);

                    if (Input.GetKeyDown(KeyCode.Alpha7)) // Medal 7
                        Scripts.medalsManager.UpdateMedal(7, 10);

                    if (Input.GetKeyDown(KeyCode.Alpha8)) // Medal 8
                        Scripts.medalsManager.UpdateMedal(8, 10);

                    if (Input.GetKeyDown(KeyCode.Alpha9)) // Medal 9
                        Scripts.medalsManager.UpdateMedal(9, 100000);

                    if (Input.GetKeyDown(KeyCode.Alpha0)) // Medal 10
                        Scripts.medalsManager.UpdateMedal(10, 30);

                    if (Input.GetKeyDown(KeyCode.T))
                        Scripts.arenaBloodManager.ToggleGore();

                    if (Input.GetKeyDown(KeyCode.Y)) // 121
                        Time.timeScale = Time.timeScale < 0.5f ? 1 : 0.1f;
                }

                // Input 
                if (Scripts.inputManager != null && acceptUserInput)
                {
                    // Play time, input and wave progress all stop while acceptUserInput is false.
                    GameData.timePassed += Time.deltaTime;
                    Scripts.inputManager.UpdateInput();

                    // When the wave is done, the next one starts after the shared delay, either
                    // once the enemy list is empty or once every listed enemy has health at or
                    // below zero.
                    if (Scripts.waveManager.IsWaveDone())
                    {
                        //if there's no enemies and the wave is done, then pause for a bit and get a new wave
                        if (GameData.enemyList.Count == 0)
                        {
                            // A positive delay counts down, and the next wave starts on the frame
                            // it crosses zero. A delay already at or below zero means a new wait
                            // begins: the interface shows wave done and the delay is reset to 3
                            // seconds.
                            if (pDelayNewWave > 0)
                            {
                                pDelayNewWave -= Time.deltaTime;

                                if (pDelayNewWave <= 0)
                                {
                                    Scripts.waveManager.StartNextWave();
                                    Scripts.interfaceScript.UpdateNewWave();
                                }
                            }
                            else
                            {
                                Scripts.interfaceScript.UpdateWaveDone();
                                pDelayNewWave = 3f;
                            }
                        }
                        else
                        {
                            // Dead enemies can stay in the list, so health is checked one by one;
                            // an enemy at 0 health counts as dead.
                            int totalEnemies = GameData.enemyList.Count;
                            int deadEnemies = 0;

                            // We need to see if we add up dead enemies with total enemies on a wave
                            // if that equals, that means nobody's worth damaging anymore
                            for (int i = 0; i < totalEnemies; i++)
                            {
                                if (GameData.enemyList[i].health <= 0)
                                    deadEnemies++;
                            }

                            // This branch repeats the countdown logic of the empty-list case and
                            // shares the same pDelayNewWave timer.
                            if (deadEnemies == totalEnemies)
                            {
                                if (pDelayNewWave > 0)
                                {
                                    pDelayNewWave -= Time.deltaTime;

                                    if (pDelayNewWave <= 0)
                                    {
                                        Scripts.waveManager.StartNextWave();
                                        Scripts.interfaceScript.UpdateNewWave();
                                    }
                                }
                                else
                                {
                                    Scripts.interfaceScript.UpdateWaveDone();
                                    pDelayNewWave = 3f;
                                }
                            }
                        }
                    }
                }

            } break;
        }
    }

    public void GameOver()
    {
        Time.timeScale = 1;
        // Closing the input gate stops wave progress right away, while flow stays GAME until
        // ResultsDelay runs.
        acceptUserInput = false;

        Scripts.playerScript.DeactivateEasyJoystick();

        Scripts.audioManager.StopSound("Race");
        Scripts.audioManager.PlayMusic("GladiatorGame/GameOver");
        Scripts.inputManager.ResetInput();
        Scripts.interfaceScript.GameOver();

        // After three seconds, ResultsDelay moves flow to GAMEOVER, where resultsDelay then counts
        // down further.
        Invoke("ResultsDelay", 3);
    }

    /// <summary>
    /// Called by name through Invoke from GameOver.
    /// </summary>
    private void ResultsDelay()
    {
        flow = pFlowState.GAMEOVER;
        Scripts.interfaceScript.Results();
    }

    public void PauseGame()
    {
        //no pausing if the countdown is on
        if (Scripts.cameraScript.state == CameraScript.State.ENEMYINTRODUCTION)
            return;

        // Saved before zeroing so UnPauseGame can restore slow motion.
        pTimeScale = Time.timeScale;
        Time.timeScale = 0;

        Scripts.interfaceScript.pauseGame();

        //Adjust the volume for the background music, if it's playing
        AudioSource audio = Scripts.audioManager.GetSound("Game");
        // Music volume is only changed if a sound named "Game" exists.
        if (audio)
            audio.volume = Data.Shared["Misc"].d["MusicPauseVolume"].f;

        //mute sound effects
        if (Data.sfx && !Data.muteAllSound)
            Scripts.audioManager.MuteSFX(true);

        Data.pause = true;
    }

    public void UnPauseGame()
    {
        // Restores the scale saved by PauseGame.
        Time.timeScale = pTimeScale;

        //Unpause UI components
        Scripts.interfaceScript.unPauseGame();

        //Adjust the volume for the background music, if it's playing
        AudioSource audio = Scripts.audioManager.GetSound("Game");
        if (audio)
            audio.volume = Data.Shared["Misc"].d["MusicVolume"].f;

        if (Data.sfx && !Data.muteAllSound)
            Scripts.audioManager.MuteSFX(false);

        Data.pause = false;
    }

    public void RetryGame()
    {
        Time.timeScale = 1;
        // Unpausing before the reload restores music volume, unmutes SFX and clears Data.pause.
        if (Data.pause)
            UnPauseGame();
        
        //Restart Game
        Debug.Log("Restarting Game");

        //Re-Init Game State Variables
        flow = pFlowState.INTRO;

        //Reset Camera
        Scripts.cameraScript.state = CameraScript.State.INTRO;

        //Reset Player
        Scripts.playerScript.state = PlayerScript.State.INTRO;
        Scripts.playerScript.ResetPlayer();

        // Reloads the "Game" scene; the flow, camera and player states set above are the ones in
        // place when the load is triggered.
        LoadApplicationLevel("Game");
    }

    private static void LoadApplicationLevel(string aScene)
    {
        Scripts.audioManager.StopAllSounds();
        // The audio manager is turned into a root object, with its sounds stopped, before
        // Application.LoadLevel replaces the scene.
        Scripts.audioManager.gameObject.transform.parent = null;
        Application.LoadLevel(aScene);
    }

    private void OnDestroy()
    {
        // Leaves input, the time scale, the listener volume (when music is on) and the global
        // reference in a neutral state for whatever loads next.
        Scripts.inputManager.ResetInput();
        Time.timeScale = 1;

        if (Data.music)
            AudioListener.volume = 1;
 
        Scripts.levelScript = null;
    }
}
