// The start: does Unity's part for the game's scripts and no more. It builds the scenes "Menu" and
// "GamePlay" in code, as the game's scenes hold them, runs frames at 60 a second of game time and
// reads a player's commands from standard input, one a line.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Builds the game's two scenes through Engine and turns each input line into one simulated player
/// action, followed by a frame of game time.
/// </summary>
public static class Program
{
	/// <summary>
	/// This is one frame of game time. For example, "wait 1.5" runs Math.Round(1.5 / (1/60)) = 90
	/// frames.
	/// </summary>
	public const float Step = 1f / 60;

	/// <summary>
	/// The loop ends at the end of input, or as soon as Application.Quit has set Engine.quit during
	/// a frame.
	/// </summary>
	public static void Main()
	{
		Start();
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null)
			Command(line);
	}

	/// <summary>
	/// The builders must be registered before LoadLevel, because Load looks the scene up by name at
	/// the end of a frame.
	/// </summary>
	public static void Start()
	{
		Engine.scenes["Menu"] = Menu;
		Engine.scenes["GamePlay"] = GamePlay;
		Application.LoadLevel("Menu");
		// LoadLevel leaves nextFrames at 0, so the scene is built and woken (Awake, OnEnable) at
		// the end of this first frame.
		Engine.Frame(Step);
		// The second frame runs Start and then the first Update of every behaviour woken by the
		// load.
		Engine.Frame(Step);
	}

	// Runs one command, then one frame; wait runs the frames of its time instead.
	public static void Command(string line)
	{
		// Splitting into at most two parts keeps the rest of the line as one argument, so "click
		// play" still gives "play" after the Trim. A blank line gives "", which returns without
		// running a frame.
		string[] words = line.Trim().Split(' ', 2);
		string arg = words.Length > 1 ? words[1].Trim() : "";
		float seconds;
		switch (words[0])
		{
			case "wait":
				if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
				{
					Console.WriteLine("wait needs seconds");
					break;
				}
				// The loop returns without the extra frame at the end. A very short wait such as
				// 0.005 seconds rounds to 0 frames and runs none.
				for (int i = 0; i < Math.Round(seconds / Step) && !Engine.quit; i++)
					Engine.Frame(Step);
				return;
			case "click":
				// The first showing object with that name wins, in creation order. When both are
				// showing, the pause panel's tk2dretry is found before the game over panel's.
				tk2dUIItem item = Showing().FirstOrDefault(o => o.name == arg)?.GetComponent<tk2dUIItem>();
				if (item == null)
					Console.WriteLine("no button " + arg + " is showing");
				else
					Engine.Safe(item.SimulateClick);
				break;
			case "key":
				// The key stays in Engine.keys for the next frame only, where Input.GetKeyDown
				// sees it, and is cleared at that frame's end.
				if (arg == "escape")
					Engine.keys.Add(KeyCode.Escape);
				else
					Console.WriteLine("no key " + arg);
				break;
			case "hit":
				// A showing object with the given tag enters the trigger of the Skill1 holder.
				Trigger<Skill1>(arg);
				break;
			case "touch":
				// A showing object with the given tag enters the Stickman's trigger, which ends
				// the run for the tags enemy, trash and tieu.
				Trigger<Stickman>(arg);
				break;
			case "answer":
				// The newest open dialog is answered first. Words other than yes or no fall
				// through to the rating prompt, if it is showing.
				AndroidDialog dialog = AndroidDialog.open.LastOrDefault();
				if (dialog != null && (arg == "yes" || arg == "no"))
					Engine.Safe(() => dialog.Answer(arg == "yes" ? AndroidDialogResult.YES : AndroidDialogResult.NO));
				else if (UniRate.Instance.prompting && (arg == "rate" || arg == "decline" || arg == "later"))
					Engine.Safe(() => UniRate.Instance.Answer(arg));
				else
					Console.WriteLine("nothing to answer " + arg);
				break;
			case "show":
				// Each showing object is listed with its text mesh text after a colon and its
				// sprite name in brackets, when it has these components.
				foreach (GameObject o in Showing())
					Console.WriteLine("  " + o.name + (o.GetComponent<tk2dTextMesh>() != null ? ": " + o.GetComponent<tk2dTextMesh>().text : "")
					                  + (o.GetComponent<tk2dSprite>() != null ? " [" + o.GetComponent<tk2dSprite>().spriteName + "]" : ""));
				break;
			case "":
				return;
			default:
				Console.WriteLine("unknown command: " + line.Trim());
				break;
		}
		// A frame also runs after a failed or unknown command, so game time always moves on by one
		// step.
		Engine.Frame(Step);
	}

	static GameObject[] Showing()
	{
		// Prefabs are left out, because Engine.Prefab takes them out of Engine.objects; so are
		// objects under an inactive parent.
		return Engine.objects.Where(o => o.activeInHierarchy).ToArray();
	}

	// A live object with the tag enters the trigger of the object that holds T.
	static void Trigger<T>(string tag) where T : Component
	{
		// The touching object needs a Collider2D, since that collider is what the receiver's
		// OnTriggerEnter2D gets.
		GameObject thing = Showing().FirstOrDefault(o => o.tag == tag && o.GetComponent<Collider2D>() != null);
		GameObject receiver = Showing().FirstOrDefault(o => o.GetComponent<T>() != null);
		if (thing == null || receiver == null)
			Console.WriteLine("no " + tag + " to touch the " + typeof(T).Name);
		else
			receiver.SendMessage("OnTriggerEnter2D", thing.GetComponent<Collider2D>());
	}

	/// <summary>
	/// The tag and parent are set before SetActive, so activeInHierarchy already reflects the
	/// parent when the object's activation is applied.
	/// </summary>
	static GameObject Make(string name, GameObject parent = null, bool active = true, string tag = "Untagged")
	{
		GameObject o = new GameObject(name) { tag = tag };
		o.transform.parent = parent == null ? null : parent.transform;
		o.SetActive(active);
		return o;
	}

	static T Make<T>(string name, GameObject parent = null) where T : Component, new()
	{
		// While a scene is being built, Engine.Wake returns early, so Awake and OnEnable wait
		// until Load wakes every object that is active in the hierarchy.
		return Make(name, parent).AddComponent<T>();
	}

	static T[] Many<T>(string name, int count, GameObject parent) where T : Component, new()
	{
		// Each name gets its index appended, so Many("buys", 4, …) gives buys0 to buys3.
		return Enumerable.Range(0, count).Select(i => Make<T>(name + i, parent)).ToArray();
	}

	static GameObject[] Many(string name, int count, GameObject parent)
	{
		return Enumerable.Range(0, count).Select(i => Make(name + i, parent)).ToArray();
	}

	// A thing that can touch the hitbox or the stickman; a prefab is kept out of the scene.
	static GameObject Thing(string name, string tag, bool prefab = true)
	{
		// A prefab is removed from Engine.objects, so Showing and GameObject.Find never see it,
		// and the spawner gets copies through Instantiate. With prefab false, the object stays in
		// the scene for hit and touch.
		GameObject o = Make(name, tag: tag);
		o.AddComponent<Collider2D>();
		if (prefab)
			Engine.Prefab(o);
		return o;
	}

	static void Menu()
	{
		MenuController menu = Make<MenuController>("MenuController");
		menu.ads = Make<AdsManager>("ads");
		menu.ads.isMenuScene = true;
		menu.play = Make<tk2dUIItem>("play");
		menu.rate = Make<tk2dUIItem>("rate");
		menu.sound = Make<tk2dUIItem>("sound");
		menu.music = Make<tk2dUIItem>("music");
		menu.cup = Make<tk2dUIItem>("cup");
		menu.soundoff = Make("soundoff");
		menu.musicoff = Make("musicoff");
		menu.bxh = Make("bxh");
		menu.bestscore = Make<tk2dTextMesh>("bestscore");
		menu.music_mn_bg = Make<AudioSource>("music_mn_bg");
		// custome_Ads starts inactive, so Load does not wake it with the rest of the scene.
		menu.custome_Ads = Make("custome_Ads", active: false);
		Make<LeaderBoard_GGPlayService>("LeaderBoard_GGPlayService");
	}

	static void GamePlay()
	{
		// The MainCamera tag is what lets Camera.main find this object.
		GameObject camera = Make("gamecontroller", tag: "MainCamera");
		camera.transform.position = new Vector3(0, 0, -10);
		camera.AddComponent<Camera>();
		GameController game = camera.AddComponent<GameController>();
		game.tk2dpause = Make<tk2dUIItem>("tk2dpause");
		Stickman stickman = Make<Stickman>("stickman");
		Make<Skill1>("skill1").stickman = stickman.gameObject;
		SoundManager sounds = Make<SoundManager>("SoundManager");
		// Each public AudioClip field of SoundManager gets a clip named after the field, so
		// nothing the sounds read is null.
		foreach (var field in typeof(SoundManager).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
			field.SetValue(sounds, new AudioClip { name = field.Name });
		Spawner spawner = Make<Spawner>("spawner");
		spawner._timeSpawner = 3;
		// These are four enemy prefabs, enemies0 to enemies3, each tagged enemy and holding
		// Enemies.
		spawner.enemies = Enumerable.Range(0, 4).Select(i => Thing("enemies" + i, "enemy").AddComponent<Enemies>().gameObject).ToArray();
		spawner.trash = Thing("trash", "trash").AddComponent<Trash>().gameObject;
		spawner.car = Thing("car", "Untagged");
		spawner.den = Thing("den", "Untagged");
		// The phitieu object stays in the scene, tagged tieu, so "touch tieu" can reach the
		// Stickman.
		Thing("phitieu", "tieu", false).AddComponent<phitieu>();
		Thing("parallax", "parallax", false);
		// The blood splash starts hidden; GameController.kill_calc activates it on a kill.
		GameObject mau = Make("mau", active: false);
		mau.AddComponent<tk2dSprite>().SetSprite("mau");
		game.mau = mau.AddComponent<Mau>();
		// The Component.particleSystem and renderer properties find these components on the same
		// object.
		GameObject particle = Make("particle");
		particle.AddComponent<ParticleSystem>();
		particle.AddComponent<Renderer>();
		particle.AddComponent<Particle>();
		// A single AdsManager is shared by the pause and game over panels.
		AdsManager ads = Make<AdsManager>("ads");

		PauseController pause = Make<PauseController>("pause");
		pause.ads = ads;
		pause.clippause = pause.gameObject.AddComponent<tk2dClippedSprite>();
		// The ui holders start inactive, so none of their buttons show until the panel code
		// activates them.
		pause.ui = Make("ui", pause.gameObject, false);
		pause.tk2dretry = Make<tk2dUIItem>("tk2dretry", pause.ui);
		pause.tk2dresume = Make<tk2dUIItem>("tk2dresume", pause.ui);
		pause.tk2dhome = Make<tk2dUIItem>("tk2dhome", pause.ui);
		pause.tk2dmusic = Make<tk2dUIItem>("tk2dmusic", pause.ui).gameObject;
		pause.tk2dmusic.AddComponent<tk2dTextMesh>();
		pause.tk2dsound = Make<tk2dUIItem>("tk2dsound", pause.ui).gameObject;
		pause.tk2dsound.AddComponent<tk2dTextMesh>();
		// No behaviour is awake yet during the build, so this only clears activeSelf;
		// onclick_pause turns the panel on later.
		pause.gameObject.SetActive(false);
		game.pause = pause.gameObject;

		GameOver over = Make<GameOver>("gameover");
		over.ads = ads;
		over.clipgameover = over.gameObject.AddComponent<tk2dClippedSprite>();
		over.ui = Make("ui", over.gameObject, false);
		over.txttotalcoin = Make<tk2dTextMesh>("txttotalcoin", over.ui);
		over.txtscore = Make<tk2dTextMesh>("txtscore", over.ui);
		over.txtkill = Make<tk2dTextMesh>("txtkill", over.ui);
		over.txtcoin = Make<tk2dTextMesh>("txtcoin", over.ui);
		over.txtbest = Make<tk2dTextMesh>("txtbest", over.ui);
		over.tk2dretry = Make<tk2dUIItem>("tk2dretry", over.ui);
		over.tk2dshop = Make<tk2dUIItem>("tk2dshop", over.ui);
		over.tk2dhome = Make<tk2dUIItem>("tk2dhome", over.ui);
		over.stickman = stickman;
		over.gamecontroller = game;
		over.gameObject.SetActive(false);
		// Stickman activates this panel when a deadly object touches him.
		stickman.gameover = over.gameObject;

		Shop shop = Make<Shop>("shop");
		shop.clipshop = shop.gameObject.AddComponent<tk2dClippedSprite>();
		shop.ui = Make("ui", shop.gameObject, false);
		shop.tk2dupgrade = Make<tk2dUIItem>("tk2dupgrade", shop.ui);
		shop.tk2dstore = Make<tk2dUIItem>("tk2dstore", shop.ui);
		shop.tk2dmore = Make<tk2dUIItem>("tk2dmore", shop.ui);
		shop.tk2dback = Make<tk2dUIItem>("tk2dback", shop.ui);
		shop.txttotalcoin = Make<tk2dTextMesh>("txttotalcoin", shop.ui);
		shop.upgrade = Make("upgrade", shop.ui);
		// There are four buy buttons, each with five level dots per skill, all starting on sprite
		// cham1.
		shop.buys = Many<tk2dUIItem>("buys", 4, shop.upgrade);
		shop.level_s1 = Many<tk2dSprite>("level_s1_", 5, shop.upgrade);
		shop.level_s2 = Many<tk2dSprite>("level_s2_", 5, shop.upgrade);
		shop.level_s3 = Many<tk2dSprite>("level_s3_", 5, shop.upgrade);
		shop.level_s4 = Many<tk2dSprite>("level_s4_", 5, shop.upgrade);
		foreach (tk2dSprite dot in shop.level_s1.Concat(shop.level_s2).Concat(shop.level_s3).Concat(shop.level_s4))
			dot.SetSprite("cham1");
		shop.txtPriceS1 = Make<tk2dTextMesh>("txtPriceS1", shop.upgrade);
		shop.txtPriceS2 = Make<tk2dTextMesh>("txtPriceS2", shop.upgrade);
		shop.txtPriceS3 = Make<tk2dTextMesh>("txtPriceS3", shop.upgrade);
		shop.txtPriceS4 = Make<tk2dTextMesh>("txtPriceS4", shop.upgrade);
		shop.store = Make("store", shop.ui);
		shop.buystore = Many<tk2dUIItem>("buystore", 5, shop.store);
		shop.morewp = Make("morewp", shop.ui);
		shop.moreswp = Many<tk2dUIItem>("moreswp", 8, shop.morewp);
		shop.bonuswp = Many("bonuswp", 8, shop.morewp);
		shop.moreandroid = Make("moreandroid", shop.ui);
		shop.moresandroid = Many<tk2dUIItem>("moresandroid", 6, shop.moreandroid);
		shop.bonusandroid = Many("bonusandroid", 6, shop.moreandroid);
		shop.gameover = over.gameObject;
		shop.gameObject.SetActive(false);
		// The shop and game over panels hold each other's objects, so each can open the other.
		over.shop = shop.gameObject;
	}
}
