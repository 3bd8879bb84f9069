/*
 * Shows the end-of-round screen: it works out the coins earned this round, adds them to the saved
 * total and shows them, along with score, kills and best score. Enabling the object reveals the
 * panel with a clip tween. When the reveal finishes, the buttons appear, an interstitial ad or
 * rate prompt may show, and the counters count up. The shop button plays the clip tween in
 * reverse, then hides this object and activates the shop. isStart is the shared flag that picks
 * animated or static text. Retry and home reset static Stickman state and load another scene.
 */
using UnityEngine;
using System.Collections;

public class GameOver : MonoBehaviour {
	#region variables
	public AdsManager			ads;
	public tk2dClippedSprite	clipgameover;
	public GameObject			ui;
	public tk2dTextMesh			txttotalcoin;
	/// <summary>
	/// Coins earned this round, set once in Start; used as the coin count-up target and added to
	/// the saved "total_coin".
	/// </summary>
	[HideInInspector]public int			_iTotalCoin;
	public tk2dTextMesh			txtscore;
	public tk2dTextMesh			txtkill;
	public tk2dTextMesh			txtcoin;
	public tk2dTextMesh			txtbest;
	public tk2dUIItem			tk2dretry;
	public tk2dUIItem			tk2dshop;
	public tk2dUIItem			tk2dhome;
	public Stickman				stickman;
	public GameController		gamecontroller;
	public GameObject			shop;
	/// <summary>
	/// True from Start until the shop reverse tween finishes; after that, a later reveal writes the
	/// result text directly instead of animating it.
	/// </summary>
	private bool				isStart;
	#endregion

	void Awake()
	{
		// Subscribed once per component lifetime and removed in OnDestroy, so the shared UniRate
		// instance keeps no handler on a destroyed object.
		UniRate.Instance.OnUserAttemptToRate += this.OnUserAttemptToRate;
		UniRate.Instance.OnUserDeclinedToRate += this.OnUserDeclinedToRate;
		UniRate.Instance.OnUserWantReminderToRate += this.OnUserWantReminderToRate;
	}

	private void OnUserAttemptToRate()
	{
		// A nonzero "rate" stops the prompt in clip_game_over_complete; while the key is absent,
		// GetInt returns 0 and the prompt can still appear.
		PlayerPrefs.SetInt ("rate", 1);
	}
	private void OnUserDeclinedToRate()
	{
	}
	private void OnUserWantReminderToRate()
	{
	}

	#region Start
	void Start()
	{
		if (!ES2.Exists ("total_coin"))
			ES2.Save<int> (0, "total_coin");
		isStart = true;
		// Integer division gives 5 bonus coins per full 100 points: with coin 7 and score 250,
		// 250/100 = 2, 2*5 = 10, total 17.
		_iTotalCoin	= gamecontroller.coin + ((stickman.iScore/100)*5);
		// Start runs after the first OnEnable, so update_coin has already shown the total from
		// before this round; totalcoin_calc later counts up to the new saved value.
		ES2.Save<int>(ES2.Load<int>("total_coin") + _iTotalCoin,"total_coin");
	}
	#endregion

	void update_coin ()
	{
		if (ES2.Exists ("total_coin")) {
			txttotalcoin.text =ES2.Load<int> ("total_coin").ToString ();
			txttotalcoin.Commit ();
		}
	}

	#region OnEnable OnDisable
	void OnEnable()
	{
		// Reuses a loaded banner that is off screen; creates a bottom banner only when none exists
		// yet.
		if (ads.banner1 != null) {
			if (ads.banner1.IsLoaded && !ads.banner1.IsOnScreen)
					ads.show_banner ();
		} else {
			ads.create_banner_bottom_center ();
		}
		update_coin ();
		// Sweeps the clip value from 1 to 0 over half a second through clip_game_over_update;
		// clip_game_over_complete runs at the end.
		iTween.ValueTo (this.gameObject, iTween.Hash ("from", 1.0f, "to", 0.0f, "time", 0.5f, 
		                                              "onupdate", "clip_game_over_update",
		                                              "oncomplete", "clip_game_over_complete",
		                                              "easetype", iTween.EaseType.linear));

		// Paired with the removals in OnDisable, so hiding and re-showing the panel never attaches
		// a second handler to a button.
		tk2dretry.OnClick += onclick_retry;
		tk2dshop.OnClick	+= onclick_shop;
		tk2dhome.OnClick	+= onclick_home;
	}
	void OnDisable()
	{
		tk2dretry.OnClick -= onclick_retry;
		tk2dshop.OnClick	-= onclick_shop;
		tk2dhome.OnClick	-= onclick_home;
	}
	#endregion

	#region OnClick
	void onclick_retry()
	{
		ads.remove_banner ();
		Application.LoadLevel ("GamePlay");
		resetgame ();
	}
	void onclick_shop()
	{
		iTween.ValueTo (this.gameObject, iTween.Hash ("from", 0.0f, "to", 1.0f, "time", 0.5f, 
		                                              "onupdate", "clip_game_over_update",
		                                              "oncomplete", "clip_game_over_back_complete",
		                                              "easetype", iTween.EaseType.linear));
		ui.SetActive (false);
	}
	void onclick_home()
	{
		ads.remove_banner ();
		Application.LoadLevel ("Menu");
		resetgame ();
	}
	#endregion
	void	resetgame()
	{
		// These are statics, so they keep their values when a new scene loads and must be reset
		// for the next round.
		Stickman.bDieGameOver	= false;		
		Stickman.ratiospeed		= 1f;	
	}
	void clip_game_over_update(float value)
	{
		// Only the y offset of the clip rect changes, so the 1→0 reveal and the 0→1 shop tween
		// undo each other.
		clipgameover.ClipRect = new Rect (0, value, 1, 1);
	}
	void clip_game_over_complete()
	{
		ui.SetActive (true);
		// Counters on Stickman are reset here once reached: an ad at two or more, a rate prompt at
		// three or more.
		if (Stickman._iCountDieAds >= 2) {
			Stickman._iCountDieAds =0;
			ads.show_interstitial();
		}
		if (PlayerPrefs.GetInt("rate")==0 && Stickman._iCountDieRate >=3) {
			Stickman._iCountDieRate =0;
			UniRate.Instance.PromptIfNetworkAvailable();
		}

		if (isStart) {
			// The three count-ups share the same half-second delay; only the coin tween chains
			// into totalcoin_calc.
			iTween.ValueTo (this.gameObject, iTween.Hash (
				"from", 0,
				"to", stickman.iScore,
				"delay", 0.5f,
				"onupdate", "update_txt_score",
				"easetype", iTween.EaseType.linear)
			                );
			iTween.ValueTo (this.gameObject, iTween.Hash (
				"from", 0,
				"to", gamecontroller.kill,
				"delay", 0.5f,
				"onupdate", "update_txt_kill",
				"easetype", iTween.EaseType.linear)
			                );
			iTween.ValueTo (this.gameObject, iTween.Hash (
				"from", 0,
				"to", _iTotalCoin,
				"delay", 0.5f,
				"onupdate", "update_txt_coin",
				"oncomplete", "totalcoin_calc",
				"easetype", iTween.EaseType.linear)
			                );

			// With no stored best, "best: 0" is shown and this score is saved as the first best.
			if (!ES2.Exists ("bestscore")) {
				txtbest.text = "best: " + 0;
				txtbest.Commit ();
				ES2.Save<int> (stickman.iScore, "bestscore");
			} else {
				txtbest.text = "best: " + ES2.Load<int> ("bestscore");	
				txtbest.Commit ();
				// The label shows the earlier best; the stored value is raised only if this score
				// beats it.
				if (stickman.iScore > ES2.Load<int> ("bestscore"))
						ES2.Save<int> (stickman.iScore, "bestscore");

			}
		} else {
			// Shown after a return from the shop: the final values are written at once with no
			// count-up.
			txtscore.text = "score: " + stickman.iScore;
			txtkill.text = "kill: " + gamecontroller.kill;
			txtcoin.text = "coin: " + _iTotalCoin;
			txtbest.text = "best: " + ES2.Load<int> ("bestscore");
		}

		if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) {
			// Reads the stored best again, so after the branch above it already includes this
			// round's score.
			LeaderBoard_GGPlayService.submitScore(ES2.Load<int> ("bestscore"));
		}
	}

	void update_txt_score(int value)
	{
		txtscore.text = "score: " + value;
		txtscore.Commit ();
	}
	void update_txt_kill(int value)
	{
		txtkill.text = "kill: " + value;
		txtkill.Commit ();
	}
	void update_txt_coin(int value)
	{
		txtcoin.text = "coin: " + value;
		txtcoin.Commit ();
	}
	void totalcoin_calc()
	{
		// Starts only after the coin count-up ends, then counts the total label from 0 up to the
		// saved total.
		iTween.ValueTo (this.gameObject, iTween.Hash (
			"from", 0,
			"to", ES2.Load<int>("total_coin"),
			"delay", 0.5f,
			"onupdate", "update_txt_total_coin",
			"easetype", iTween.EaseType.linear)
		                );
	}
	void update_txt_total_coin(int value)
	{
		txttotalcoin.text = value.ToString();
		txttotalcoin.Commit ();
	}
	void clip_game_over_back_complete()
	{
		this.gameObject.SetActive (false);
		shop.SetActive (true);
		// Clearing isStart here makes the next reveal use the static text branch.
		isStart = false;
	}
	void OnDestroy()
	{
		ads.remove_banner ();
		UniRate.Instance.OnUserAttemptToRate -= this.OnUserAttemptToRate;
		UniRate.Instance.OnUserDeclinedToRate -= this.OnUserDeclinedToRate;
		UniRate.Instance.OnUserWantReminderToRate -= this.OnUserWantReminderToRate;
	}
}
