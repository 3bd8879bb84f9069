using UnityEngine;

public class Spawner : MonoBehaviour {
	/// <summary>
	/// Compared against elapsed seconds, so 3 spawns roughly every 3 seconds.
	/// </summary>
	public 	int 		_timeSpawner; //Sau mỗi _timeSpawner giây tạo ra 1 con zombi
	float 	_timeStart;	//Bộ đếm thời gian sau mỗi lần spawn zombi
	
	public GameObject[] enemies;	//Mảng chứa các phần tử spawn enemy

	public GameObject trash; //van rac
	public GameObject car; //chiec xe
	public GameObject den; //den gt


	/// <summary>
	/// Indexed by the same random index as enemies, so enemies may hold at most 4 entries or the
	/// lookup throws.
	/// </summary>
	float[] _posy = new float[] {-0.66f,-1.58f,-1.955f,-0.66f}; //Vị trí y của các loại zombi
	float[] _posden = new float[]{10,12,14,16,18}; //pos x cua den
	float[] _postrash = new float[]{11,13,15,17,19}; // pos x cua trash

	void Start ()
	{
		// All three timers fire at once on start and then every 10 seconds; each spawn checks
		// bDieGameOver itself because the repeats never stop.
		InvokeRepeating("spawn_car",0,10);
		InvokeRepeating("spawn_den",0,10);
		InvokeRepeating("spawn_trash",0,10);
	}
	
	void Update ()
	{
		_timeStart += Time.deltaTime;
		
		if (_timeStart > _timeSpawner && !Stickman.bDieGameOver) //Nếu hết thời gian và người đàn ông không chết thì spawn 1 enemy
		{
			// Resetting to 0 discards the overshoot, so intervals drift slightly above
			// _timeSpawner.
			_timeStart = 0;	//Xóa bộ đếm
			
			//Spawn 1 con zombi ngẫu nhiên
			int i = Random.Range(0, enemies.Length);

			Instantiate(enemies[i], new Vector3 (7,_posy[i],0), Quaternion.identity);
		}
	}
	void spawn_trash ()
	{
		if (!Stickman.bDieGameOver) {
				Instantiate(trash, new Vector3(_postrash[Random.Range(0,_postrash.Length)],2.67998f,0), Quaternion.identity);
		}
	}
	void spawn_car ()
	{
		if (!Stickman.bDieGameOver) {
			Instantiate(car, new Vector3(20,-1.67f,0), Quaternion.identity); 
		}
	}
	void spawn_den ()
	{
		if (!Stickman.bDieGameOver) {
			Instantiate(den, new Vector3(_posden[Random.Range(0,_posden.Length)],-0.6639894f,0), Quaternion.identity);
		}
	}
}
