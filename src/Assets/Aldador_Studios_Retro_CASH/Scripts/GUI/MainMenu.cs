/*
 * Draws a full-screen background with five picture tiles, each of which loads a named scene when
 * clicked. Every size and offset is written for a 768-pixel-high screen and multiplied by
 * screenScale, and the x and y positions are measured from the screen centre. Each tile is drawn
 * in three steps: its texture, a caption label, and then an invisible button laid over the same
 * rectangle.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour
{
    /// <summary>
    /// Ratio of the current screen height to 768; a 1080-high screen gives 1.40625, so a 256-unit
    /// tile becomes 360 pixels wide.
    /// </summary>
    private float screenScale;
    public Texture pauseBackground;
    public Texture chapultepec;
    public Texture rio;
    public Texture castillo;
    public Texture feria;
    public Texture chavopulco;
    public GUIStyle nonStyle;

    // Use this for initialization
    void Start()
    {
        screenScale = Screen.height / 768f;
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnGUI()
    {
        // Recomputed on every GUI pass so a resolution change after Start is picked up.
        screenScale = Screen.height / 768f;
        // Drawn first so the tiles and labels that follow layer on top of it.
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), pauseBackground);
        GUI.DrawTexture(new Rect(Screen.width * 0.5f - 130 * screenScale, Screen.height * 0.5f - 256 * screenScale, 256 * screenScale, 126 * screenScale), chapultepec);
        GUI.Label(new Rect(Screen.width * 0.5f - 30 * screenScale, Screen.height * 0.5f - 120 * screenScale, 200 * screenScale, 30 * screenScale), "Chapultepec");

        // Same rect as the texture above, with a blank caption and nonStyle, so the picture itself
        // serves as the click area.
        if (GUI.Button(new Rect(Screen.width * 0.5f - 130 * screenScale, Screen.height * 0.5f - 256 * screenScale, 256 * screenScale, 126 * screenScale), " ", nonStyle))
        {
            Application.LoadLevel("Chapultepec");
        }

        // The left column spans x -328 to -72 and the right column spans +72 to +328, leaving 144
        // units between them; rows run y -85 to +41 and +80 to +206.
        GUI.DrawTexture(new Rect(Screen.width * 0.5f - 328 * screenScale, Screen.height * 0.5f - 85 * screenScale, 256 * screenScale, 126 * screenScale), rio);
        // At y +51 the caption sits just under this tile's bottom edge at +41.
        GUI.Label(new Rect(Screen.width * 0.5f - 210 * screenScale, Screen.height * 0.5f + 51 * screenScale, 200 * screenScale, 30 * screenScale), "Rio");

        if (GUI.Button(new Rect(Screen.width * 0.5f - 328 * screenScale, Screen.height * 0.5f - 85 * screenScale, 256 * screenScale, 126 * screenScale), " ", nonStyle))
        {
            Application.LoadLevel("Rio");
        }

        GUI.DrawTexture(new Rect(Screen.width * 0.5f - 328 * screenScale, Screen.height * 0.5f + 80 * screenScale, 256 * screenScale, 126 * screenScale), castillo);
        GUI.Label(new Rect(Screen.width * 0.5f - 230 * screenScale, Screen.height * 0.5f + 216 * screenScale, 200 * screenScale, 30 * screenScale), "Castillo");

        if (GUI.Button(new Rect(Screen.width * 0.5f - 328 * screenScale, Screen.height * 0.5f + 80 * screenScale, 256 * screenScale, 126 * screenScale), " ", nonStyle))
        {
            Application.LoadLevel("Castillo");
        }

        GUI.DrawTexture(new Rect(Screen.width * 0.5f + 72 * screenScale, Screen.height * 0.5f - 85 * screenScale, 256 * screenScale, 126 * screenScale), chavopulco);
        GUI.Label(new Rect(Screen.width * 0.5f + 170 * screenScale, Screen.height * 0.5f + 51 * screenScale, 200 * screenScale, 30 * screenScale), "Chavopulco");

        if (GUI.Button(new Rect(Screen.width * 0.5f + 72 * screenScale, Screen.height * 0.5f - 85 * screenScale, 256 * screenScale, 126 * screenScale), " ", nonStyle))
        {
            Application.LoadLevel("Chavopulco");
        }

        GUI.DrawTexture(new Rect(Screen.width * 0.5f + 72 * screenScale, Screen.height * 0.5f + 80 * screenScale, 256 * screenScale, 126 * screenScale), feria);
        GUI.Label(new Rect(Screen.width * 0.5f + 170 * screenScale, Screen.height * 0.5f + 216 * screenScale, 200 * screenScale, 30 * screenScale), "Feria");


        if (GUI.Button(new Rect(Screen.width * 0.5f + 72 * screenScale, Screen.height * 0.5f + 80 * screenScale, 256 * screenScale, 126 * screenScale), " ", nonStyle))
        {
            Application.LoadLevel("Feria");
        }
    }
}
