/*
 * Shows two splash images in turn, each for splashTime seconds, picking each sprite by screen
 * aspect ratio, and then moves to the "Home" scene. On handheld devices it either looks up the
 * expansion OBB and loads Home through a camera fade, or preloads Home asynchronously and holds
 * back its activation until the splashes end. On desktop the fade-and-load coroutine starts once
 * the second splash ends. Update and the coroutines coordinate only through doneSplashScreens,
 * canGoHome, obbFetched and mainPath.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class SlpashScreen : MonoBehaviour {
	private string mainPath;
    public Image imageScript;
    /// <summary>
    /// Supplies FadeOut and the faded flag, which LoadHome polls before switching scenes.
    /// </summary>
    SplashCamera camScript;
    public Sprite[] screensSlang;
    public Sprite[] screensValmedor;
	    float aspectRatio;

	
	enum Splash{

		slang,koko
	}

	Splash splashState;
    float splashTimer;
    public  float splashTime = 2.0f;
	AsyncOperation async;
    /// <summary>
    /// Set by Update when the second splash ends; LoadHome resets it to false after starting the
    /// fade so that FadeOut is called once.
    /// </summary>
    bool doneSplashScreens = false;
    /// <summary>
    /// Becomes true only once an expansion file path was found, and stays false on desktop.
    /// </summary>
    bool obbFetched = false;
    public bool download;
    bool canGoHome = false;

  

	void Start () {

        imageScript = GetComponent<Image>();

        camScript = Camera.main.GetComponent<SplashCamera>();

		splashTimer = splashTime;
		splashState = Splash.slang;
		FindAspectRation();
		SetSprite(splashState);


        // Device types other than Handheld set up no loading here.
        if (SystemInfo.deviceType == DeviceType.Handheld)
        {
            if (download)
            {
                GetOBBDownloader();
                StartCoroutine(WaitForDownLoad());
            }
            else
            {
                async = Application.LoadLevelAsync("Home");
				// The scene keeps loading in the background but is not shown until Update sets
				// this to true after the last splash.
				async.allowSceneActivation = false;
            }

           
        }
        
	}
	

    void Update()
    {
        // Retried every frame because GetOBBDownloader leaves obbFetched false while external
        // storage is unavailable.
        if(download && !obbFetched)
        {
            GetOBBDownloader();
        }

            if (!doneSplashScreens)
            {
                switch (splashState)
                {
                    case Splash.slang:
                        splashTimer -= Time.deltaTime;

                        // When the timer runs out, it is reset to splashTime for the second image.
                        if(splashTimer <= 0)
                        {
                        splashState = Splash.koko;       
                        splashTimer = splashTime;      
                        SetSprite(splashState);
                    }
                        break;

                    case Splash.koko:

                    	splashTimer -= Time.deltaTime;


                    	 if(splashTimer <= 0)
                        {
                        Debug.Log("Koko screen done");

                        // splashTimer is not reset in this case, so while the OBB is not yet
                        // fetched on a handheld with download set, this branch runs again every
                        // frame until obbFetched turns true.
                        if (obbFetched)
                        {
                            canGoHome = true;
                            doneSplashScreens = true;
                        }
                        else
                        {
                            if(SystemInfo.deviceType == DeviceType.Desktop)
                            {
                                canGoHome = true;
                                doneSplashScreens = true;
                            // The break leaves the switch, so the log line below is skipped on
                            // desktop.
                            StartCoroutine(LoadHome());
                                break;
                            }
                            else if (!download) {
                                canGoHome = true;
						doneSplashScreens = true;
						async.allowSceneActivation = true;
					}

                            Debug.Log("OBB haven't been fetched, check main path ");
                        }
                        

                        
                    }
                        break;

                }
            }
        
    }

    


        IEnumerator WaitForDownLoad()
        {        
            // Ends as soon as an OBB path exists or the splashes are done; if the path comes
            // first, LoadHome then idles until Update sets doneSplashScreens.
            while(mainPath == null && !doneSplashScreens)
            {
                Debug.Log(" main");
                yield return null;
            }   

            StartCoroutine(LoadHome());
        }


        IEnumerator LoadHome()
        {
        	Debug.Log("load home");

            
        	Debug.Log("after cam");

            while (true)
            {
                if (doneSplashScreens)
                {
                   camScript.FadeOut(0.25f);
                    doneSplashScreens = false;
                }

                // The scene only changes once the fade has finished and Update has allowed it.
                if(camScript.faded && canGoHome)
                {
                    Application.LoadLevel("Home");
                    break;
                }

            yield return null;
            }
        }


		void SetSprite(Splash state)
		{
            
			// Each array needs at least three sprites: index 0 below 1.7, index 2 from 1.7 up to
			// 1.72, index 1 from there on; 1920x1080 gives about 1.78, so index 1, and 1024x768
			// gives about 1.33, so index 0.
			if(aspectRatio < 1.7f)
			{ 
				if(state == Splash.slang)
				{
					imageScript.sprite = screensSlang[0];
				}
				else{

					imageScript.sprite = screensValmedor[0];
				}
			}
			else if(aspectRatio < 1.72)
			{
				if(state == Splash.slang)
				{
					imageScript.sprite = screensSlang[2];
				}
				else{

					imageScript.sprite = screensValmedor[2];
				}
			}
			else
			{
				if(state == Splash.slang)
				{
					imageScript.sprite = screensSlang[1];
				}
				else{

					imageScript.sprite = screensValmedor[1];
				}
			}				
		}


      

        void FindAspectRation()
        {
            // The cast to float avoids integer division, which would give 1 for 1920/1080.
            aspectRatio = ((float)Screen.width / Screen.height);		
        }

        void GetOBBDownloader()
        {
            if (!obbFetched)
            {
                if (SystemInfo.deviceType != DeviceType.Desktop)
                {
                	string expansionFile = GooglePlayDownloader.GetExpansionFilePath();
        	        // A null path means no OBB lookup was possible, so obbFetched stays false and
        	        // Update retries.
        	        if (expansionFile == null)
        	        {
      		                Debug.Log("OBB DOWNLOADER :: External storage is not available!");
                        }
	                else
	                {
			        mainPath = GooglePlayDownloader.GetMainOBBPath(expansionFile);
                			Debug.Log("OBB DOWNLOADER ::  Main = ..." + (mainPath == null ? " NOT AVAILABLE" : mainPath.Substring(expansionFile.Length)));

                		// No main OBB is present yet, so a fetch is requested; obbFetched is set
                		// either way, so this happens at most once.
                		if (mainPath == null)
				{
				      GooglePlayDownloader.FetchOBB();
				}

                 			obbFetched = true;
	                }
                }
            }
        }	
}
