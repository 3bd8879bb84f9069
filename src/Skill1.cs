/*
 * Handles hits from a skill's 2D trigger collider by switching on the tag of whatever enters it.
 * For each target it plays a hit sound through the scene's SoundManager, then kills or explodes
 * the target. Enemy kills also update scoring on the main camera's GameController. Parallax
 * objects and unmatched tags are ignored.
 */
using UnityEngine;

public class Skill1 : MonoBehaviour
{
    public GameObject stickman;

    int _iCham; //So the enemy bi cham

    void Start()
    {
       
    }



    void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.gameObject.tag == "parallax")
            return;

        if (coll.gameObject.tag == "enemy")
        {
           
                GameObject.Find("SoundManager").SendMessage("play_audio_hit2",SendMessageOptions.DontRequireReceiver);
                
                coll.gameObject.GetComponent<Enemies>().die();

                // An enemy kill passes 2 to coin_calc, then updates kills, combo and double-kill
                // tracking, in that order.
                Camera.main.GetComponent<GameController>().coin_calc(2);
                Camera.main.GetComponent<GameController>().kill_calc();
                Camera.main.GetComponent<GameController>().combo_calc();
                Camera.main.GetComponent<GameController>().doublekill_calc();
           
           
        }
        else if (coll.gameObject.tag == "trash")
        {
                GameObject.Find("SoundManager").SendMessage("play_audio_hit1", SendMessageOptions.DontRequireReceiver);
                
                coll.gameObject.GetComponent<Trash>().explode();
           
        }
        else if (coll.gameObject.tag == "tieu")
        {
           
                GameObject.Find("SoundManager").SendMessage("play_audio_hit1", SendMessageOptions.DontRequireReceiver);
                
                coll.gameObject.GetComponent<phitieu>().explode();
            
        }
       
    }

    
}
