/*
 * Checks the menu scene on a fresh save: first-launch prefs, music and best score, the sound and
 * music buttons, loading the game, rating, the leaderboard cup, the back key, the promo counter
 * and the sign-in dialog. Restart and Program.Start start the menu again on the same save folder,
 * which is how these tests show what persists between starts.
 */
using UnityEngine;
using Xunit;

public class MenuTests : Session
{
	[Fact]
	public void first_launch_sets_prefs_plays_music_shows_best_and_top_banner()
	{
		// A fresh save gets sound and music on and the promo counter at 2.
		Assert.Equal(1, PlayerPrefs.GetInt("sound"));
		Assert.Equal(1, PlayerPrefs.GetInt("music"));
		Assert.Equal(2, PlayerPrefs.GetInt("costome_ads"));
		AudioSource music = One<AudioSource>();
		Assert.True(music.isPlaying && !music.mute);
		Assert.Equal("best score: 0", Text("bestscore"));
		GoogleMobileAdBanner banner = One<MenuController>().ads.banner1;
		Assert.True(banner.IsOnScreen && banner.anchor == TextAnchor.UpperCenter);

		// A saved best is read again on the next start.
		ES2.Save<int>(42, "bestscore");
		Restart();
		Assert.Equal("best score: 42", Text("bestscore"));
	}

	[Fact]
	public void sound_and_music_buttons_toggle_pref_icon_and_mute()
	{
		Play("click sound", "click music");
		Assert.Equal(0, PlayerPrefs.GetInt("sound"));
		Assert.Equal(0, PlayerPrefs.GetInt("music"));
		Assert.True(Showing("soundoff") && Showing("musicoff"));
		Assert.True(One<AudioSource>().mute);
		Play("click sound", "click music");
		Assert.Equal(1, PlayerPrefs.GetInt("sound"));
		Assert.Equal(1, PlayerPrefs.GetInt("music"));
		Assert.False(Showing("soundoff") || Showing("musicoff"));
		Assert.False(One<AudioSource>().mute);

		// Music turned off before a restart and back on after it must actually play, not just
		// unmute.
		Play("click music");
		Restart();
		Play("click music");
		AudioSource music = One<AudioSource>();
		Assert.True(music.isPlaying && !music.mute);
	}

	[Fact]
	public void Sound_button_counts_any_value_but_1_as_off()
	{
		// 2 is not 1, so the button treats it as off and a click turns sound on.
		PlayerPrefs.SetInt("sound", 2);
		Restart();
		Play("click sound");
		Assert.Equal(1, PlayerPrefs.GetInt("sound"));
		Assert.False(Showing("soundoff"));
	}

	[Fact]
	public void play_loads_GamePlay_in_a_later_frame()
	{
		// The click only starts the load: the menu is gone and the player exists only after a
		// later wait.
		Play("click play");
		Assert.NotNull(One<MenuController>());
		Play("wait 0.1");
		Assert.Null(One<MenuController>());
		Assert.NotNull(One<Stickman>());
	}

	[Fact]
	public void rate_opens_the_rating_page()
	{
		Printed();
		Play("click rate");
		Assert.Contains("opens the game's rating page", Printed());
	}

	[Fact]
	public void cup_connects_when_signed_out_then_shows_the_board_once_signed_in()
	{
		// Answering no declines the account dialog, so the cup asks for sign-in instead of showing
		// the board.
		Play("answer no");
		Printed();
		Play("click cup");
		string printed = Printed();
		Assert.Contains("sign-in required", printed);
		Assert.DoesNotContain("board", printed);
		Play("answer yes", "click cup");
		Assert.Contains("play games: board leaderboard_stickman_revenge", Printed());
	}

	[Fact]
	public void back_key_asks_to_quit_after_half_a_second()
	{
		Play("answer yes");
		Printed();
		// The quit dialog appears between 0.4 and 0.6 s after escape. Answering no keeps the game
		// running; answering yes disconnects and quits.
		Play("key escape", "wait 0.4");
		Assert.DoesNotContain("Quit Game?", Printed());
		Play("wait 0.2");
		Assert.Contains("Quit Game?", Printed());
		Play("answer no");
		Assert.False(Engine.quit);
		Play("key escape", "wait 1", "answer yes");
		Assert.Equal(GPConnectionState.STATE_DISCONNECTED, GooglePlayConnection.state);
		Assert.True(Engine.quit);
	}

	[Fact]
	public void promo_shows_on_every_second_menu_start_while_not_installed()
	{
		// The counter starts at 2 with the promo shown. Each return home adds 1; at 3 the promo is
		// hidden, and the next return home shows it again.
		Assert.True(Showing("custome_Ads"));
		Play("click play", "wait 0.1", "click tk2dpause", "wait 1", "click tk2dhome", "wait 0.1");
		Assert.Equal(3, PlayerPrefs.GetInt("costome_ads"));
		Assert.False(Showing("custome_Ads"));
		Play("click play", "wait 0.1", "click tk2dpause", "wait 1", "click tk2dhome", "wait 0.1");
		Assert.True(Showing("custome_Ads"));

		// Program.Start without Restart keeps the statics, so the installed package stays listed,
		// the promo stays hidden, and the count reads 4.
		AndroidJavaObject.installedPackages.Add("com.galralio.game.starwar");
		Program.Start();
		Assert.Equal(4, PlayerPrefs.GetInt("costome_ads"));
		Assert.False(Showing("custome_Ads"));
	}

	[Fact]
	public void failed_sign_in_lists_the_accounts_and_yes_signs_in_with_the_first()
	{
		// The start with no account signed in logs the failure and the device's list of accounts.
		string printed = Printed();
		Assert.Contains("Cnnection failed with code: SIGN_IN_REQUIRED", printed);
		Assert.Contains("Accounts Loaded Device contains following google accounts: player@gmail.com", printed);
		Play("answer yes");
		Assert.Contains("connected", Printed());
		Assert.Equal(GPConnectionState.STATE_CONNECTED, GooglePlayConnection.state);
	}

	[Fact]
	public void Declining_the_account_dialog_stays_signed_out_and_a_signed_in_start_does_not_connect_again()
	{
		Play("answer no");
		Assert.Equal(GPConnectionState.STATE_DISCONNECTED, GooglePlayConnection.state);

		// When already connected, a start reports connected and skips the sign-in dialog.
		GooglePlayConnection.state = GPConnectionState.STATE_CONNECTED;
		Printed();
		Program.Start();
		string printed = Printed();
		Assert.Contains("connected", printed);
		Assert.DoesNotContain("sign-in required", printed);
	}
}
