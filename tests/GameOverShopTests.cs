/*
 * Drives the game from death through the game over panel and the shop, checking what ES2 saves,
 * what the panel and shop show, and the billing and ads lines printed to the console. It also
 * checks that these values survive Restart on the same save folder. Each test begins on a fresh
 * menu with its own save folder, so coins and best score start empty unless a test saves them
 * first. Most tests reach the panel through PlayAndDie and then call OpenShop.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameOverShopTests : Session
{
	/// <summary>
	/// Opens the shop from the game over panel and waits one second before the caller clicks
	/// anything inside it.
	/// </summary>
	void OpenShop()
	{
		Play("click tk2dshop", "wait 1");
	}

	[Fact]
	public void game_over_counts_up_the_run_saves_coins_once_and_submits_the_best()
	{
		// Answering yes signs in, so the score can be submitted. The two hits kill two enemies,
		// then touching the dart ends the run.
		Play("answer yes", "click play", "wait 12", "hit enemy", "hit enemy", "touch tieu", "wait 1.5");
		int score = One<Stickman>().iScore;
		// 1.5 s after death the panel is still counting up: the shown score is above 0 but below
		// the final one.
		Assert.InRange(score, 100, 199);
		Assert.InRange(int.Parse(Text("txtscore").Substring("score: ".Length)), 1, score - 1);
		// After 2.5 s more the count has reached the final score, and the two kills have earned 9
		// coins.
		Play("wait 2.5");
		Assert.Equal(("score: " + score, "kill: 2", "coin: 9"), (Text("txtscore"), Text("txtkill"), Text("txtcoin")));
		// The panel's best shows the best from before this run, which is 0 on a fresh save, while
		// the saved best already holds the new score.
		Assert.Equal(("9", "best: 0"), (Text("txttotalcoin"), Text("txtbest")));
		Assert.Equal((9, score), (ES2.Load<int>("total_coin"), ES2.Load<int>("bestscore")));
		Assert.Equal(score, SA_Singleton<GooglePlayManager>.instance.GetLeaderBoard("YOUR_LEADERBOARD_ID").scores["player@gmail.com"]);
		// Going into the shop and back neither changes the saved coins nor restarts the finished
		// score count.
		OpenShop();
		Play("click tk2dback", "wait 1");
		Assert.Equal(9, ES2.Load<int>("total_coin"));
		Assert.Equal("score: " + score, Text("txtscore"));
		// Printed() empties the log here, so the cup's output on the menu can be checked on its
		// own.
		Play("click tk2dhome", "wait 0.1");
		Printed();
		Play("click cup");
		Assert.Contains("board leaderboard_stickman_revenge, player@gmail.com " + score, Printed());
		// A retry after a second death starts a fresh run: the game over flag is cleared and the
		// new score is still near zero 0.1 s in.
		Play("click play", "wait 0.1", "touch tieu", "wait 1", "click tk2dretry", "wait 0.1");
		Assert.False(Stickman.bDieGameOver);
		Assert.True(One<Stickman>().iScore < 5);
	}

	[Fact]
	public void Best_shows_the_old_best_and_is_replaced_only_by_a_higher_score()
	{
		// A saved best of 1000 is more than this short run scores, so it is both shown and kept.
		ES2.Save<int>(1000, "bestscore");
		PlayAndDie();
		Assert.Equal("best: 1000", Text("txtbest"));
		Assert.Equal(1000, ES2.Load<int>("bestscore"));
		// With the best lowered to 1 between runs, the panel shows that old 1 and the save takes
		// the new score.
		ES2.Save<int>(1, "bestscore");
		Play("click tk2dretry", "wait 1", "touch tieu", "wait 1");
		Assert.Equal("best: 1", Text("txtbest"));
		Assert.Equal(One<Stickman>().iScore, ES2.Load<int>("bestscore"));
	}

	[Fact]
	public void Interstitial_every_second_death_and_rating_prompt_after_three_until_rated()
	{
		// Each call is one more death, and it returns only what that death printed.
		Func<string> death = () => { Play("click tk2dretry", "wait 0.1", "touch tieu", "wait 1"); return Printed(); };
		// The first death shows no interstitial, and the second shows one and then loads the next.
		PlayAndDie();
		Assert.DoesNotContain("interstitial shown", Printed());
		Assert.Contains("ads: interstitial shown" + Environment.NewLine + "ads: interstitial loaded", death());
		// The third death shows no interstitial but does show the rating prompt.
		string third = death();
		Assert.DoesNotContain("interstitial shown", third);
		Assert.Contains("rate prompt", third);
		// Answering rate stores 1 under rate, and deaths four to six bring no further prompt.
		Play("answer rate");
		Assert.Equal(1, PlayerPrefs.GetInt("rate"));
		Assert.DoesNotContain("rate prompt", death() + death() + death());
	}

	[Fact]
	public void upgrades_fill_the_next_dot_take_the_price_and_show_again_later()
	{
		// The three buys spend all 2000 coins: level_s1 reaches 2 and level_s2 reaches 1. Each
		// bought level turns one more dot to cham2, and the rest stay cham1.
		ES2.Save<int>(2000, "total_coin");
		PlayAndDie();
		OpenShop();
		Play("click buys0", "click buys0", "click buys1");
		Assert.Equal(new[] { "cham2", "cham2", "cham1" }, One<Shop>().level_s1.Take(3).Select(d => d.spriteName));
		Assert.Equal("cham2", One<Shop>().level_s2[0].spriteName);
		// The price labels show the cost of each upgrade's next level.
		Assert.Equal(("1500", "1000", "500"), (Text("txtPriceS1"), Text("txtPriceS2"), Text("txtPriceS3")));
		Assert.Equal((2, 1, 0), (ES2.Load<int>("level_s1"), ES2.Load<int>("level_s2"), ES2.Load<int>("total_coin")));
		Assert.Equal("0", One<Shop>().txttotalcoin.text);
		// With 0 coins left, buys2 changes neither the level nor its first dot.
		Play("click buys2");
		Assert.Equal((0, "cham1"), (ES2.Load<int>("level_s3"), One<Shop>().level_s3[0].spriteName));

		// After a restart the shop rebuilds its dots and prices from the saved levels.
		Restart();
		PlayAndDie();
		OpenShop();
		Assert.Equal(new[] { "cham2", "cham2", "cham1" }, One<Shop>().level_s1.Take(3).Select(d => d.spriteName));
		Assert.Equal("1500", Text("txtPriceS1"));
	}

	[Fact]
	public void Level_5_cannot_be_bought_past()
	{
		// At level 5 every dot is filled and the label still reads 3000, yet even with 99999 coins
		// a buy leaves both the level and the coins unchanged.
		ES2.Save<int>(99999, "total_coin");
		ES2.Save<int>(5, "level_s4");
		PlayAndDie();
		OpenShop();
		Assert.All(One<Shop>().level_s4, dot => Assert.Equal("cham2", dot.spriteName));
		Assert.Equal("3000", Text("txtPriceS4"));
		Play("click buys3");
		Assert.Equal((5, 99999), (ES2.Load<int>("level_s4"), ES2.Load<int>("total_coin")));
	}

	[Fact]
	public void store_items_go_through_billing_and_only_a_paid_answer_grants()
	{
		PlayAndDie();
		OpenShop();
		// Five products are loaded, and the 1500 pack that was owned before the store started has
		// been consumed by that start.
		Assert.Equal(5, AndroidInAppPurchaseManager.instance.inventory.products.Count);
		Assert.False(AndroidInAppPurchaseManager.instance.inventory.IsProductPurchased(Shop.GEM_1500));
		Play("click tk2dstore");
		Printed();
		// Without a paid answer, each of the five buttons logs its SKU and a not-paid response,
		// and grants neither coins nor ad removal.
		Play("click buystore0", "click buystore1", "click buystore2", "click buystore3", "click buystore4");
		string printed = Printed();
		foreach (string sku in new[] { "removeads", "1500gold", "3500gold", "7500gold", "18000gold" })
			Assert.Contains("billing: buy " + sku + Environment.NewLine + "Purchased Responce: 1 not paid", printed);
		Assert.Equal(0, ES2.Load<int>("total_coin"));
		Assert.False(ES2.Exists("remove_ads"));

		// Once these three SKUs count as paid, 3500 plus 18000 gives the 21500 coins, and
		// removeads saves remove_ads as 1.
		AndroidInAppPurchaseManager.instance.paidByTest.UnionWith(new[] { Shop.GEM_3500, Shop.GEM_18000, Shop.REMOVE_ADS });
		Play("click buystore2", "click buystore4", "click buystore0");
		Assert.Equal(21500, ES2.Load<int>("total_coin"));
		Assert.Equal("21500", One<Shop>().txttotalcoin.text);
		Assert.Equal(1, ES2.Load<int>("remove_ads"));
	}

	[Fact]
	public void more_games_open_their_pages_give_a_bonus_once_and_tabs_switch()
	{
		PlayAndDie();
		OpenShop();
		// The more tab takes the place of the upgrade tab.
		Play("click tk2dmore");
		Assert.True(Showing("moreandroid") && !Showing("upgrade"));
		Printed();
		// Each of the six links opens its own page. The six first clicks take the coins from 0 to
		// 1200 and hide their bonus badges.
		for (int i = 0; i < 6; i++)
			Play("click moresandroid" + i);
		Assert.Equal(string.Concat(Enumerable.Range(1, 6).Select(i => "opens market://details?id=com.example.app" + i + Environment.NewLine)), Printed());
		Assert.Equal(1200, ES2.Load<int>("total_coin"));
		Assert.False(Showing("bonusandroid0") || Showing("bonusandroid5"));
		// A repeat click on a link pays no second bonus.
		Play("click moresandroid0");
		Assert.Equal(1200, ES2.Load<int>("total_coin"));
		// Only one of the store, more and upgrade tabs shows at a time.
		Play("click tk2dstore");
		Assert.True(Showing("store") && !Showing("moreandroid"));
		Play("click tk2dupgrade");
		Assert.True(Showing("upgrade") && !Showing("store"));
		// Back closes the shop and shows the shop button again.
		Play("click tk2dback", "wait 1");
		Assert.True(!Showing("shop") && Showing("tk2dshop"));
		// After reopening the shop, the claimed badge stays hidden.
		OpenShop();
		Play("click tk2dmore");
		Assert.False(Showing("bonusandroid0"));
	}

	[Fact]
	public void banners_and_interstitials_until_remove_ads_is_bought()
	{
		// The game scene loads an interstitial as soon as it starts.
		Play("click play", "wait 0.1");
		Assert.Contains("ads: interstitial loaded", Printed());
		Play("touch tieu", "wait 1");
		// At game over a banner is on screen at the bottom.
		GoogleMobileAdBanner banner = One<AdsManager>().banner1;
		Assert.True(banner.IsOnScreen && banner.anchor == TextAnchor.LowerCenter);
		// Going home removes that banner by its id without a NullReferenceException.
		Play("click tk2dhome", "wait 0.1");
		string printed = Printed();
		Assert.Contains("ads: banner " + banner.id + " removed", printed);
		Assert.DoesNotContain("NullReferenceException", printed);

		// With remove_ads saved, nothing on the path through pause, death, retry and home prints
		// any ads line.
		ES2.Save<int>(1, "remove_ads");
		Restart();
		Play("click play", "wait 0.1", "click tk2dpause", "wait 1", "click tk2dresume", "wait 1");
		Play("touch tieu", "wait 1", "click tk2dretry", "wait 0.1", "touch tieu", "wait 1", "click tk2dhome", "wait 0.1");
		Assert.DoesNotContain("ads:", Printed());
	}

	[Fact]
	public void coins_best_bonuses_and_settings_outlive_a_restart()
	{
		// Sound and music are turned off, a 1.2 s run sets the best, and one bonus is claimed.
		// After a restart all of these, plus the coins, must still hold.
		Play("click sound", "click music");
		PlayAndDie(1.2f);
		int score = One<Stickman>().iScore;
		OpenShop();
		Play("click tk2dmore", "click moresandroid0");
		int coins = ES2.Load<int>("total_coin");

		Restart();
		Assert.True(Showing("soundoff") && Showing("musicoff"));
		Assert.Equal("best score: " + score, Text("bestscore"));
		PlayAndDie();
		Assert.Equal(coins.ToString(), Text("txttotalcoin"));
		OpenShop();
		Play("click tk2dmore");
		Assert.False(Showing("bonusandroid0"));
	}
}
