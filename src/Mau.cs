/*
 * Each time this object is enabled, it moves to a random spot near a screen corner. It then fades
 * its sprite's alpha from 1 to 0 through iTween callbacks and deactivates itself at the end of the
 * fade.
 */
using UnityEngine;

public class Mau : MonoBehaviour {
	void OnEnable () {

		// Integer Random.Range excludes its max, so the coin flip is 0 or 1 and x lands in the
		// left or right quarter; width 800 gives 0–199 or 600–799.
		float x = Random.Range(0,2)>0?Random.Range(0,Screen.width/4):Random.Range(3*Screen.width/4,Screen.width);
		float y = Random.Range(0,2)>0?Random.Range(0,Screen.height/4):Random.Range(3*Screen.height/4,Screen.height);

		Vector3 vc = new Vector3(x,y,10);
		Vector3 wp = Camera.main.ScreenToWorldPoint(vc);
		transform.position = wp;

		iTween.ValueTo(gameObject,iTween.Hash("from",1,
		                                      "to",0,
		                                      "delay",0.5,
		                                      "time",2.5,
		                                      "onupdate","FadeOut",
		                                      "oncomplete","FadeOutComplete",
		                                      "easeType",iTween.EaseType.linear));


	}

	void FadeOut(float value){

		gameObject.GetComponent<tk2dSprite>().color = new Color(1,1,1,value);

	}

	void FadeOutComplete(){
		gameObject.SetActive(false);

	}


}
