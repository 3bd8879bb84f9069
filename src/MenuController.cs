/*
 * Drives the main menu. Awake sets default sound, music and promo preferences and starts the menu
 * music. Start sets the toggle icons, the best score label and a top banner, and may show a promo
 * panel. Button handlers flip the preferences, open the rate flow, connect and load the
 * leaderboard, or load the gameplay scene in the background. Update shows a quit dialog, half a
 * second after Escape, and applies the music mute every frame.
 */
using UnityEngine;
using System.Collections;

public class MenuController : MonoBehaviour {
    #region variables
    public AdsManager		ads;
	public tk2dUIItem		play;
	public tk2dUIItem		rate;
	public tk2dUIItem		sound;
	public tk2dUIItem		music;
	public tk2dUIItem		cup;
	public GameObject		soundoff;
	public GameObject		musicoff;
	public GameObject		bxh;
	public tk2dTextMesh		bestscore;
	public AudioSource		music_mn_bg;
    public GameObject custome_Ads;


    #endregion
    void Awake()
	{
		// Missing keys default to on (1), so a first launch starts with sound and music enabled.
		if (!PlayerPrefs.HasKey ("sound"))
			PlayerPrefs.SetInt ("sound", 1);
		if (!PlayerPrefs.HasKey ("music"))
						PlayerPrefs.SetInt ("music", 1);
        // The promo counter starts at 1, so the first Start raises it to 2 and shows the panel.
        if (!PlayerPrefs.HasKey("costome_ads"))
            PlayerPrefs.SetInt("costome_ads", 1);
		if (PlayerPrefs.GetInt ("music") == 0) {
						music_mn_bg.mute = true;
				} else {
						music_mn_bg.mute = false;
				}
		music_mn_bg.Play ();

	}
    #region Start
    void Start () {
        cup.gameObject.SetActive(true);
        // While the given package is missing, the counter rises on each menu start and the panel
        // shows when it is even: 2 shows, 3 does not, 4 shows, so every other menu start.
        if (!IsAppInstalled("com.galralio.game.starwar"))
        {
            PlayerPrefs.SetInt("costome_ads", PlayerPrefs.GetInt("costome_ads") + 1);
            if (PlayerPrefs.GetInt("costome_ads") % 2 == 0)
            {
                custome_Ads.SetActive(true);

            }
           
        }

		Application.targetFrameRate = 60;
		if (PlayerPrefs.GetInt ("sound") == 0) {
			soundoff.SetActive(true);
		} else {
			soundoff.SetActive(false);
		}

		if (PlayerPrefs.GetInt ("music") == 0) {
			musicoff.SetActive(true);
		} else {
			musicoff.SetActive(false);
		}

		if (!ES2.Exists ("bestscore")) {
			bestscore.text = "best score: "+0;
			bestscore.Commit();
		}
		else
		{
			bestscore.text = "best score: "+ES2.Load<int>("bestscore");	
			bestscore.Commit();
		}
        ads.create_banner_top_center ();

	}
    #endregion
    void exitGame()
    {
        AndroidDialog dialog = AndroidDialog.Create("Quit Game?", "Do you want to quit this game?", "Yes", "No");
        dialog.OnComplete += onDialogClose;
    }
	// Update is called once per frame
	void Update () {
		// The IsInvoking check lets only one delayed exitGame wait at a time, so repeated Escape
		// presses don't stack dialogs.
		if (Input.GetKeyDown (KeyCode.Escape) && !IsInvoking ("exitGame")) {
            Invoke("exitGame", 0.5f);
		}

        // Reapplied every frame, so a change made by onclick_music is heard at once.
        if (PlayerPrefs.GetInt("music") == 0)
        {
            music_mn_bg.mute = true;
        }
        else
        {
            music_mn_bg.mute = false;
        }
	}
    void onDialogClose(AndroidDialogResult result)
    {
        switch (result)
        {
            case AndroidDialogResult.YES:
                // Ends a live Google Play session before quitting.
                if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED)
                {
                    SA_Singleton<GooglePlayConnection>.instance.disconnect();
                }
                Application.Quit();
                break;
            case AndroidDialogResult.NO:
                break;
        }
    }
    #region OnEnable OnDisable
    void OnEnable()
	{
		play.OnClick += onclick_play;
		rate.OnClick += onclick_rate;
		sound.OnClick += onclick_sound;
		music.OnClick += onclick_music;
		cup.OnClick += onclick_cup;
	}
	void OnDisable()
	{
		play.OnClick -= onclick_play;
		rate.OnClick -= onclick_rate;
		sound.OnClick -= onclick_sound;
		music.OnClick -= onclick_music;
		cup.OnClick -= onclick_cup;
	}
    void OnDestroy()
    {
        ads.remove_banner();
    }
    #endregion
    #region OnClick
    void onclick_play()
	{
		StartCoroutine (loadAsync ("GamePlay"));
	}
	void onclick_rate()
	{
        UniRate.Instance.RateIfNetworkAvailable();
	}
	void onclick_sound()
	{
		// Flips between 1 and 0 and shows the "off" overlay when the new value is 0.
		if (PlayerPrefs.GetInt ("sound") == 1) {
						soundoff.SetActive (true);
						PlayerPrefs.SetInt ("sound", 0);
				} else {
						soundoff.SetActive (false);
						PlayerPrefs.SetInt ("sound", 1);
				}
	}
	void onclick_music()
	{
		if (PlayerPrefs.GetInt ("music") == 1) {
						musicoff.SetActive (true);
			PlayerPrefs.SetInt ("music", 0);
				} else {
						musicoff.SetActive (false);
			PlayerPrefs.SetInt ("music", 1);
				}
	}
    void onclick_cup()
    {
        Debug.Log("cup_click");
        // Asks for a connection only when fully disconnected, then requests the leaderboards
        // without waiting for it.
        if (GooglePlayConnection.state == GPConnectionState.STATE_DISCONNECTED)
        {
            SA_Singleton<GooglePlayConnection>.instance.connect();
        }
        LeaderBoard_GGPlayService.loadLeaderBoards();
    }
    #endregion
    #region Coroutine
    IEnumerator loadAsync(string levelName)
	{
		AsyncOperation operation = Application.LoadLevelAsync (levelName);
		// Yielding a bool waits one frame per loop, until the async scene load reports done.
		while (!operation.isDone) {
			yield return operation.isDone;
		}
	}
    #endregion
    public bool IsAppInstalled(string packageName)
    {
        // Asks the Android package manager for the app's launch intent; only a non-null intent
        // counts as installed.
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");

        Debug.Log("lunchOtherApp");

        AndroidJavaObject launchIntent = null;
        try
        {
            launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage",packageName);
        }
        catch (System.Exception e)
        {
            // Any exception from the lookup is logged and leaves the intent null, so the method
            // returns false.
            Debug.Log("error: " + e.Message);
        }

        if (launchIntent == null)
            return false;
        else
            return true;
    }
}
