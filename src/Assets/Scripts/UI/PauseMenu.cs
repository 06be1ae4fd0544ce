/*
 * Draws an immediate-mode pause menu as a three-state machine. In notPaused it shows only a pause
 * button. In paused it shows Restart, Quit, a drift toggle, Tracks and Resume. In tracks it shows
 * five clickable track thumbnails that each load a scene. Pausing sets Time.timeScale to 0, and
 * every button that resumes or leaves the scene sets it back to 1 first. All rectangles are sized
 * for a 768-pixel-high screen and multiplied by screenScale.
 */
using UnityEngine;

public class PauseMenu : MonoBehaviour
{

    #region Public
    /// <summary>
    /// These textures are assigned in the inspector. The background is drawn in both the paused and
    /// the tracks states.
    /// </summary>
    public Texture pauseBackground;
    public Texture chapultepec;
    public Texture rio;
    public Texture castillo;
    public Texture chavopulco;
    public Texture feria;
    /// <summary>
    /// This style is used for blank buttons laid exactly over each thumbnail, so the whole image
    /// acts as the click area.
    /// </summary>
    public GUIStyle nonStyle;
    #endregion


    #region Private
    private string driftType;
    /// <summary>
    /// This field is public but is overwritten in Start with the Player-tagged kart's KartControl.
    /// </summary>
    public KartControl kartScript;
    private float screenScale;
    private string aiState;
    #endregion

    #region Other
    public Pause state;
    public enum Pause
    {
        paused,
        tracks,
        notPaused
    };
    #endregion

    void Start()
    {
        kartScript = GameObject.FindGameObjectWithTag("Player").GetComponent<KartControl>();

        state = Pause.notPaused;
        screenScale = Screen.height / 768f;
        // PlayerPrefs.GetInt returns 0 for a missing key, so an unset AI preference gives "OFF".
        // Values other than 0 or 1 leave aiState null.
        if(PlayerPrefs.GetInt("AI") == 0)
        {
             aiState = "OFF";
        }
        else if(PlayerPrefs.GetInt("AI") == 1 )
        {
            aiState = "ON";
        }
    }

    //Metodo que maneja las texturas y los botones en pantalla del menu de pausa
    //y quita y pone el pausa
    void OnGUI()
    {
        // The scale is recomputed every GUI pass, so a resized window relays out at once. With a
        // 1080-high screen the scale is 1.40625, and the 400-wide panel becomes 562.5 pixels.
        screenScale = Screen.height / 768f;
        switch (state)
        {
            case Pause.paused:

                // The panel is centred by offsetting half its size: 200 of 400 wide and 300 of 600
                // high.
                GUI.DrawTexture(new Rect(Screen.width * 0.5f - (200 * screenScale), Screen.height * 0.5f - (300 * screenScale), 400 * screenScale, 600 * screenScale), pauseBackground);
                if (GUI.Button(new Rect(Screen.width * 0.5f - (100 * screenScale), Screen.height * 0.5f - (240 * screenScale), 200 * screenScale, 60 * screenScale), "Restart"))
                {
                    // Time.timeScale is global and survives a scene load, so it must be reset
                    // before loading or the new scene would start frozen.
                    Time.timeScale = 1;
                    Application.LoadLevel(Application.loadedLevelName);
                }

                if (GUI.Button(new Rect(Screen.width * 0.5f - (100 * screenScale), Screen.height * 0.5f - (150 * screenScale), 200 * screenScale, 60 * screenScale), "Quit"))
                {
                    Time.timeScale = 1;
                    Application.LoadLevel("Home");
                }

                // The label shows kartScript.control. Pressing the button writes the opposite
                // drift setting to GameDataManager: simple becomes Manual and pro becomes
                // Automatic. This method does not change kartScript.control itself.
                if (GUI.Button(new Rect(Screen.width * 0.5f - (100 * screenScale), Screen.height * 0.5f - (60 * screenScale), 200 * screenScale, 60 * screenScale), "Drift: " + kartScript.control.ToString()))
                {

                    if (kartScript.control == KartControl.typeOfControl.simple)
                    {
                        GameDataManager.Data.DriftSettings = UI.DriftType.Manual;
                    }
                    else if (kartScript.control == KartControl.typeOfControl.pro)
                    {
                        GameDataManager.Data.DriftSettings = UI.DriftType.Automatic;
                    }
                }

                // Opening the track list leaves timeScale at 0, so the race stays paused.
                if(GUI.Button(new Rect(Screen.width * 0.5f - (100 * screenScale), Screen.height * 0.5f + (20 * screenScale), 200 * screenScale, 60 * screenScale), "Tracks"))
                {
                    state = Pause.tracks;
                }

                if (GUI.Button(new Rect(Screen.width * 0.5f - (100 * screenScale), Screen.height * 0.5f + (210 * screenScale), 200 * screenScale, 60 * screenScale), "Resume game"))
                {
                    Time.timeScale = 1;
                    state = Pause.notPaused;
                }

                break;

            case Pause.notPaused:

                // This is the small pause button in the top-left corner, 100 by 100 units before
                // scaling.
                if(GUI.Button(new Rect(20 * screenScale, 10 * screenScale, 100 * screenScale, 100 * screenScale), "||"))
                {
                    Time.timeScale = 0;
                    state = Pause.paused;                    
                }
                break;

            case Pause.tracks:

                

                GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), pauseBackground);

                // The thumbnails form one centred image on top and two columns below. The columns
                // span -328 to -72 and +72 to +328 around the centre, leaving a symmetric 144-unit
                // gap.
                GUI.DrawTexture(new Rect(Screen.width * 0.5f - (130 * screenScale), Screen.height * 0.5f - (256 * screenScale), 256 * screenScale, 126 * screenScale), chapultepec);
                GUI.Label(new Rect(Screen.width * 0.5f - (30 * screenScale), Screen.height * 0.5f - (120 * screenScale), 200 * screenScale, 30 * screenScale), "Chapultepec");
                // This invisible button covers the same rect as the texture drawn just above it.
                if (GUI.Button(new Rect(Screen.width * 0.5f - (130 * screenScale), Screen.height * 0.5f - (256 * screenScale), 256 * screenScale, 126 * screenScale), " ", nonStyle)) {
                    Time.timeScale = 1;
                    Application.LoadLevel("Chapultepec");
                }

                GUI.DrawTexture(new Rect(Screen.width * 0.5f - (328 * screenScale), Screen.height * 0.5f - (85 * screenScale), 256 * screenScale, 126 * screenScale), rio);
                GUI.Label(new Rect(Screen.width * 0.5f - (210 * screenScale), Screen.height * 0.5f + (51 * screenScale), 200 * screenScale, 30 * screenScale), "Rio");
                if(GUI.Button(new Rect(Screen.width * 0.5f - (328 * screenScale), Screen.height * 0.5f - (85 * screenScale), 256 * screenScale, 126 * screenScale), " ", nonStyle))
                {
                    Time.timeScale = 1;
                    Application.LoadLevel("Rio");
                }

                GUI.DrawTexture(new Rect(Screen.width * 0.5f - (328 * screenScale), Screen.height * 0.5f + (80 * screenScale), 256 * screenScale, 126 * screenScale), castillo);
                GUI.Label(new Rect(Screen.width * 0.5f - (230 * screenScale), Screen.height * 0.5f + (216 * screenScale), 200 * screenScale, 30 * screenScale), "Castillo");
                if (GUI.Button(new Rect(Screen.width * 0.5f - (328 * screenScale), Screen.height * 0.5f + (80 * screenScale), 256 * screenScale, 126 * screenScale), " ", nonStyle))
                {
                    Time.timeScale = 1;
                    Application.LoadLevel("Castillo");
                }

                GUI.DrawTexture(new Rect(Screen.width * 0.5f + (72 * screenScale), Screen.height * 0.5f - (85 * screenScale), 256 * screenScale, 126 * screenScale), chavopulco);
                GUI.Label(new Rect(Screen.width * 0.5f + (170 * screenScale), Screen.height * 0.5f + (51 * screenScale), 200 * screenScale, 30 * screenScale), "Chavopulco");
                if (GUI.Button(new Rect(Screen.width * 0.5f + (72 * screenScale), Screen.height * 0.5f - (85 * screenScale), 256 * screenScale, 126 * screenScale), " ", nonStyle))
                {
                    Time.timeScale = 1;
                    Application.LoadLevel("Chavopulco");
                }

                GUI.DrawTexture(new Rect(Screen.width * 0.5f + (72 * screenScale), Screen.height * 0.5f + (80 * screenScale), 256 * screenScale, 126 * screenScale), feria);
                GUI.Label(new Rect(Screen.width * 0.5f + (170 * screenScale), Screen.height * 0.5f + (216 * screenScale), 200 * screenScale, 30 * screenScale), "Feria");
                if (GUI.Button(new Rect(Screen.width * 0.5f + (72 * screenScale), Screen.height * 0.5f + (80 * screenScale), 256 * screenScale, 126 * screenScale), " ", nonStyle))
                {
                    Time.timeScale = 1;
                    Application.LoadLevel("Feria");
                }


                // Back returns to the paused panel without touching timeScale.
                if (GUI.Button(new Rect(Screen.width * 0.5f - (100 * screenScale), Screen.height * 0.5f + (260 * screenScale), 200 * screenScale, 30 * screenScale), "Back"))
                {
                    state = Pause.paused;
                }


                break;
        }
    }         
}
