/*
 * Drives the pause overlay. On enable it shows or creates a bottom banner ad, slides the clipped
 * pause sprite in with a tween, then reveals the button UI. The click handlers are hooked here and
 * unhooked in OnDisable. Resume slides the sprite back and deactivates the panel, restoring time
 * scale. Retry and home remove the banner, load a scene and reset the static Stickman state. The
 * sound and music buttons flip PlayerPrefs values between 0 and 1 and mirror them as on/off
 * labels.
 */
using UnityEngine;

public class PauseController : MonoBehaviour {
	public AdsManager ads;
	public tk2dClippedSprite clippause;
	public GameObject ui;
	public tk2dUIItem tk2dretry,tk2dresume,tk2dhome;
	public GameObject tk2dmusic,tk2dsound;
	// Use this for initialization
	void Start () {
		// A missing key reads as 0, so each setting shows off until it is stored.
		if(PlayerPrefs.GetInt("sound") == 0){
			tk2dsound.GetComponent<tk2dTextMesh>().text = "off";
		}else{
			tk2dsound.GetComponent<tk2dTextMesh>().text = "on";
		}
		
		if(PlayerPrefs.GetInt("music") == 0){
			tk2dmusic.GetComponent<tk2dTextMesh>().text = "off";
		}else{
			tk2dmusic.GetComponent<tk2dTextMesh>().text = "on";
		}
	}
	void OnEnable(){
		if(ads.banner1!=null){
			if(ads.banner1.IsLoaded){
				ads.show_banner();
			}
		}else{
			ads.create_banner_bottom_center();
		}
		// ignoretimescale keeps the tween advancing even when Time.timeScale is 0.
		iTween.ValueTo(gameObject,iTween.Hash("from",1f,
		                                      "to",0f,
		                                      "time",0.5f, 
		                                      "onupdate","clip_pause_update",
		                                      "oncomplete","clip_pause_complete",
		                                      "easetype",iTween.EaseType.linear,
		                                      "ignoretimescale",true));
		tk2dretry.OnClick += onclick_retry;
		tk2dresume.OnClick += onclick_resume;
		tk2dhome.OnClick += onclick_home;
		tk2dsound.GetComponent<tk2dUIItem>().OnClick += onclick_sound;
		tk2dmusic.GetComponent<tk2dUIItem>().OnClick += onclick_music;
	}

	void OnDisable(){
		tk2dretry.OnClick -= onclick_retry;
		tk2dresume.OnClick -= onclick_resume;
		tk2dhome.OnClick -= onclick_home;
		tk2dsound.GetComponent<tk2dUIItem>().OnClick -= onclick_sound;
		tk2dmusic.GetComponent<tk2dUIItem>().OnClick -= onclick_music;
	}

	void resetgame(){
		Stickman.bDieGameOver = false;
		Stickman.ratiospeed = 1;
	}
	
	void clip_pause_update(float value){
		// The clip rect's y offset runs from 1 to 0 on entry and from 0 to 1 on resume, which
		// slides the visible part of the sprite.
		clippause.ClipRect = new Rect(0,value,1,1);
	}
	
	void clip_pause_complete(){
		ui.SetActive(true);
	}
	
	void onclick_retry(){
		ads.remove_banner();
		Application.LoadLevel("GamePlay");
		resetgame();

		Time.timeScale = 1;

	}
	void onclick_resume(){
		ads.hide_banner();
		iTween.ValueTo(gameObject,iTween.Hash("from",0f,
		                                      "to",1f,
		                                      "time",0.5f, 
		                                      "onupdate","clip_pause_update",
		                                      "oncomplete","clip_pause_back_complete",
		                                      "easetype",iTween.EaseType.linear,
		                                      "ignoretimescale",true));
			
		ui.SetActive(false);
	}
	
	void onclick_home(){
		ads.remove_banner();
		Application.LoadLevel("Menu");
		resetgame();
		Time.timeScale = 1;		
	}
	void OnDestroy(){
		ads.remove_banner();
	}
	void onclick_music(){
		// Any stored value other than 1, including an unset key, toggles to on.
		if(PlayerPrefs.GetInt("music") == 1){
			tk2dmusic.GetComponent<tk2dTextMesh>().text = "off";
			PlayerPrefs.SetInt("music",0);
		}else{
			tk2dmusic.GetComponent<tk2dTextMesh>().text = "on";
			PlayerPrefs.SetInt("music",1);
		}
	}
	
	void onclick_sound(){
		if(PlayerPrefs.GetInt("sound") == 1){
			tk2dsound.GetComponent<tk2dTextMesh>().text = "off";
			PlayerPrefs.SetInt("sound",0);
		}else{
			tk2dsound.GetComponent<tk2dTextMesh>().text = "on";
			PlayerPrefs.SetInt("sound",1);
		}
	}
	
	void clip_pause_back_complete(){
		gameObject.SetActive(false);
		// Time scale returns to 1 only after the slide-out finishes, not at the moment resume is
		// clicked.
		Time.timeScale = 1;
	}
}
