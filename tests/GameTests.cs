/*
 * Plays the game scene itself: spawning, hits, combos, sound handlers, the blood splash, particle
 * sorting, scoring and death, pause and resume, and retry and home. Spawned picks out instantiated
 * copies by name prefix and the (Clone) suffix, so scene objects that share a prefix are not
 * counted. The lane table gives the expected height for each enemy kind.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests : Session
{
	/// <summary>
	/// Indexed by the digit after enemies in a clone's name. Kinds 0 and 3 share -0.66.
	/// </summary>
	static readonly float[] _lanes = { -0.66f, -1.58f, -1.955f, -0.66f };

	static GameObject[] Spawned(string prefix)
	{
		return Engine.objects.Where(o => o.name.StartsWith(prefix) && o.name.EndsWith("(Clone)")).ToArray();
	}

	[Fact]
	public void spawner_places_enemies_on_their_lanes_and_props_every_10_s_until_death()
	{
		// At 0.1 s there is one each of car, den and trash: the car at a fixed spot, den on an
		// even x from 10 to 18, and trash on an odd x from 11 to 19.
		Play("click play", "wait 0.1");
		GameObject car = Spawned("car").Single(), den = Spawned("den").Single(), trash = Spawned("trash").Single();
		Assert.Equal((20f, -1.67f), (car.transform.position.x, car.transform.position.y));
		Assert.Contains(den.transform.position.x, new float[] { 10, 12, 14, 16, 18 });
		Assert.Equal(-0.6639894f, den.transform.position.y);
		Assert.Contains(trash.transform.position.x, new float[] { 11, 13, 15, 17, 19 });
		Assert.Equal(2.67998f, trash.transform.position.y);
		// There is no enemy by 2.9 s. By 12.9 s a second round of props has come and four enemies
		// stand at x 7.
		Play("wait 2.8");
		Assert.Empty(Spawned("enemies"));
		Play("wait 10");
		Assert.Equal(2, Spawned("car").Length);
		Assert.Equal(4, Spawned("enemies").Length);
		// Each kind keeps its own lane.
		foreach (GameObject enemy in Spawned("enemies"))
		{
			Assert.Equal(7, enemy.transform.position.x);
			// For enemies2(Clone), the char '2' minus '0' gives 2, so its y must be -1.955.
			Assert.Equal(_lanes[enemy.name["enemies".Length] - '0'], enemy.transform.position.y);
		}
		// After death, neither count grows through 10 more seconds.
		Play("touch enemy", "wait 10");
		Assert.Equal(4, Spawned("enemies").Length);
		Assert.Equal(2, Spawned("car").Length);
	}

	[Fact]
	public void skill_kills_enemies_explodes_trash_and_darts_and_ignores_parallax()
	{
		// At 6.2 s two hits kill both enemies: the hit2 then die sounds play, giving 4 coins, 2
		// kills, combo 2 and one double kill.
		Play("click play", "wait 6.2");
		Printed();
		Play("hit enemy", "hit enemy");
		string printed = Printed();
		Assert.StartsWith("sound: audio_hit2" + Environment.NewLine + "sound: audio_die", printed);
		GameController game = One<GameController>();
		Assert.Equal((4, 2, 2, 1), (game.coin, game.kill, game.combo, game.doublekill));
		Assert.Empty(Spawned("enemies"));
		// Trash and the dart each sound hit1 and disappear. The parallax layer prints nothing,
		// stays, and leaves coins and kills alone.
		Play("hit trash", "hit tieu");
		Assert.Equal("sound: audio_hit1" + Environment.NewLine + "sound: audio_hit1" + Environment.NewLine, Printed());
		Assert.Empty(Spawned("trash"));
		Assert.False(Showing("phitieu"));
		Play("hit parallax");
		Assert.Equal("", Printed());
		Assert.True(Showing("parallax"));
		Assert.Equal((4, 2), (game.coin, game.kill));
	}

	[Fact]
	public void Combo_chains_kills_within_2_s_and_double_kills_need_0_5_s()
	{
		// Kills 1 s apart still chain into combo 2 but are too far apart for a double kill. A 2.5
		// s gap starts the combo over at 1.
		Play("click play", "wait 9.2", "hit enemy", "wait 1", "hit enemy");
		GameController game = One<GameController>();
		Assert.Equal((2, 0), (game.combo, game.doublekill));
		Play("wait 2.5", "hit enemy");
		Assert.Equal((1, 0), (game.combo, game.doublekill));
	}

	[Fact]
	public void sound_handlers_play_their_clips_only_while_sound_is_on()
	{
		Play("click play", "wait 0.1");
		// Each of the fourteen handlers plays once, in this order. With sound set to 0 in prefs,
		// all of them stay silent.
		string[] handlers = { "chem", "hurt", "jump", "dead", "die1", "die2", "die3", "hit1", "hit2", "skil1", "skil2", "skil3", "skil_off", "gameover" };
		GameObject sounds = GameObject.Find("SoundManager");
		Printed();
		foreach (string h in handlers)
			sounds.SendMessage("play_audio_" + h);
		Assert.Equal(string.Concat(handlers.Select(h => "sound: audio_" + h + Environment.NewLine)), Printed());
		PlayerPrefs.SetInt("sound", 0);
		foreach (string h in handlers)
			sounds.SendMessage("play_audio_" + h);
		Assert.Equal("", Printed());
	}

	[Fact]
	public void blood_splash_shows_in_a_corner_quarter_and_fades_out_after_half_a_second()
	{
		Play("click play", "wait 3.2", "hit enemy");
		GameObject mau = GameObject.Find("mau");
		Vector3 p = mau.transform.position;
		// 5 * 1280 / 720 / 2 is about 4.44, so the splash lies at least that far from the centre
		// in x and 2.5 in y, which puts it in a corner.
		Assert.True(Math.Abs(p.x) >= 5 * 1280f / 720 / 2 && Math.Abs(p.y) >= 2.5f);
		// The splash is at full alpha at 0.4 s, about half at 1.75 s, and inactive by 3.05 s. The
		// next kill brings it back.
		Play("wait 0.4");
		Assert.Equal(1, mau.GetComponent<tk2dSprite>().color.a);
		Play("wait 1.35");
		Assert.InRange(mau.GetComponent<tk2dSprite>().color.a, 0.45f, 0.55f);
		Play("wait 1.3");
		Assert.False(mau.activeSelf);
		Play("wait 3", "hit enemy");
		Assert.True(mau.activeSelf);
	}

	[Fact]
	public void particles_draw_on_the_player_layer_at_order_5()
	{
		Play("click play", "wait 0.1");
		Renderer renderer = One<Renderer>();
		Assert.Equal(("player", 5), (renderer.sortingLayerName, renderer.sortingOrder));
	}

	[Fact]
	public void score_rises_while_alive_and_a_touch_ends_the_run_once()
	{
		// After 2 s the score is between 18 and 20.
		Play("click play", "wait 2");
		Stickman stickman = One<Stickman>();
		Assert.InRange(stickman.iScore, 18, 20);
		Printed();
		// Touching trash ends the run: both death counters go to 1 and the game over panel shows.
		Play("touch trash");
		Assert.True(Stickman.bDieGameOver);
		Assert.Equal((1, 1), (Stickman._iCountDieAds, Stickman._iCountDieRate));
		Assert.Contains("sound: audio_dead", Printed());
		Assert.True(Showing("gameover"));
		int score = stickman.iScore;
		// A later touch of the dart counts no second death and leaves the score unchanged.
		Play("touch tieu", "wait 1");
		Assert.Equal((1, 1), (Stickman._iCountDieAds, Stickman._iCountDieRate));
		Assert.Equal(score, stickman.iScore);
	}

	[Fact]
	public void pause_stops_time_and_slides_in_resume_slides_out_then_restarts_time()
	{
		// Time stops at once. The resume button appears between 0.4 and 0.6 s, so its slide-in
		// runs while timeScale is 0.
		Play("click play", "wait 1", "click tk2dpause", "wait 0.4");
		Assert.Equal(0, Time.timeScale);
		Assert.False(Showing("tk2dresume"));
		Play("wait 0.2");
		Assert.True(Showing("tk2dresume"));
		GoogleMobileAdBanner banner = One<AdsManager>().banner1;
		Assert.True(banner.IsOnScreen && banner.anchor == TextAnchor.LowerCenter);
		int score = One<Stickman>().iScore;
		// Five paused seconds add no score and spawn no enemy.
		Play("wait 5");
		Assert.Equal(score, One<Stickman>().iScore);
		Assert.Empty(Spawned("enemies"));
		Assert.Equal(("on", "on"), (Text("tk2dsound"), Text("tk2dmusic")));
		Play("click tk2dsound", "click tk2dmusic");
		Assert.Equal(("off", "off"), (Text("tk2dsound"), Text("tk2dmusic")));
		Assert.Equal((0, 0), (PlayerPrefs.GetInt("sound"), PlayerPrefs.GetInt("music")));
		Play("click tk2dsound");
		Assert.Equal(("on", 1), (Text("tk2dsound"), PlayerPrefs.GetInt("sound")));
		// Resume hides the banner, but time restarts only when the slide-out ends, between 0.4 and
		// 0.6 s.
		Play("click tk2dresume", "wait 0.4");
		Assert.False(banner.IsOnScreen);
		Assert.Equal(0, Time.timeScale);
		Play("wait 0.2");
		Assert.Equal(1, Time.timeScale);
		Assert.False(Showing("pause"));
	}

	[Fact]
	public void Retry_reloads_the_game_with_its_statics_reset_and_home_loads_the_menu()
	{
		Play("click play", "wait 0.1", "touch tieu", "wait 0.1");
		Assert.True(Stickman.bDieGameOver);
		// ratiospeed is set to 2 by hand so the test can check that retry puts it back to 1.
		Stickman.ratiospeed = 2;
		Stickman old = One<Stickman>();
		Play("click tk2dpause", "wait 1", "click tk2dretry", "wait 0.1");
		Assert.NotSame(old, One<Stickman>());
		Assert.False(Stickman.bDieGameOver);
		Assert.Equal((1f, 1f), (Stickman.ratiospeed, Time.timeScale));
		// Home from pause loads the menu with time running.
		Play("click tk2dpause", "wait 1", "click tk2dhome", "wait 0.1");
		Assert.NotNull(One<MenuController>());
		Assert.Equal(1, Time.timeScale);
		Assert.DoesNotContain("NullReferenceException", Printed());
	}
}
