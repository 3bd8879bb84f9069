// Stand-in for the Android Native Plugin: AdMob ads, Google Play billing, Play Games sign-in and
// leaderboards, and the phone's native dialogs. No service is reached: each prints what the phone
// would show and answers from this run's state. Billing answers unpaid; only a test's own call
// (paidByTest, inventory.ownedByTest) makes a product paid or owned.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnionAssets.FLE;

namespace UnionAssets.FLE
{
	public class CEvent
	{
		public object data;
	}

	public class EventDispatcher
	{
		readonly Dictionary<string, List<Delegate>> _listeners = new Dictionary<string, List<Delegate>>();

		public void addEventListener(string name, Action listener) { listeners(name).Add(listener); }
		public void addEventListener(string name, Action<CEvent> listener) { listeners(name).Add(listener); }
		public void removeEventListener(string name, Action listener) { listeners(name).Remove(listener); }
		public void removeEventListener(string name, Action<CEvent> listener) { listeners(name).Remove(listener); }

		List<Delegate> listeners(string name)
		{
			if (!_listeners.ContainsKey(name))
				_listeners[name] = new List<Delegate>();
			return _listeners[name];
		}

		public void dispatch(string name, object data = null)
		{
			foreach (Delegate listener in listeners(name).ToList())
			{
				if (listener is Action action)
					action();
				else
					((Action<CEvent>)listener)(new CEvent { data = data });
			}
		}
	}
}

public class SA_Singleton<T> : EventDispatcher where T : class, new()
{
	static T _instance;

	public static T instance
	{
		get { return _instance ?? (_instance = new T()); }
	}
}

public enum GADBannerSize { BANNER }

public class GoogleMobileAdBanner
{
	public int id;
	public TextAnchor anchor;
	public bool IsLoaded = true, IsOnScreen = true;

	public void Show()
	{
		IsOnScreen = true;
		Debug.Log("ads: banner " + id + " shown at " + anchor);
	}

	public void Hide()
	{
		IsOnScreen = false;
		Debug.Log("ads: banner " + id + " hidden");
	}
}

public class AndroidAdMobController : SA_Singleton<AndroidAdMobController>
{
	int _banners;
	bool _interstitialLoaded;

	public void Init(string bannerUnitId) { Debug.Log("ads: init " + bannerUnitId); }
	public void SetInterstisialsUnitID(string unitId) { Debug.Log("ads: interstitial unit " + unitId); }

	public void LoadInterstitialAd()
	{
		_interstitialLoaded = true;
		Debug.Log("ads: interstitial loaded");
		dispatch("on_interstitial_ad_loaded");
	}

	public void ShowInterstitialAd()
	{
		if (!_interstitialLoaded)
			return;
		_interstitialLoaded = false;
		Debug.Log("ads: interstitial shown");
		// Opened and closed are dispatched together here, while a real interstitial stays open
		// until the user closes it.
		dispatch("on_interstitial_ad_opened");
		dispatch("on_interstitial_ad_closed");
	}

	public GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size)
	{
		GoogleMobileAdBanner banner = new GoogleMobileAdBanner { id = ++_banners, anchor = anchor };
		Debug.Log("ads: banner " + banner.id + " shown at " + anchor);
		dispatch("on_banner_ad_loaded");
		return banner;
	}

	public void DestroyBanner(int id) { Debug.Log("ads: banner " + id + " removed"); }
}

public class BillingResult
{
	public int response;
	public string message;
	public GooglePurchaseTemplate purchase;
	public bool isSuccess { get { return response == 0; } }
}

public class GooglePurchaseTemplate
{
	public string SKU;
}

public class GoogleProductTemplate
{
	public string title;
}

public class AndroidInventory
{
	public List<GoogleProductTemplate> products = new List<GoogleProductTemplate>();
	public readonly HashSet<string> ownedByTest = new HashSet<string>();

	public bool IsProductPurchased(string SKU) { return ownedByTest.Contains(SKU); }
}

public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager>
{
	public readonly HashSet<string> paidByTest = new HashSet<string>();
	public readonly AndroidInventory inventory = new AndroidInventory();
	readonly List<string> _skus = new List<string>();

	public void addProduct(string SKU) { _skus.Add(SKU); }

	public void loadStore()
	{
		Debug.Log("billing: connected");
		dispatch("on_billing_setup_finished", new BillingResult { message = "OK" });
	}

	public void retrieveProducDetails()
	{
		inventory.products = _skus.Select(s => new GoogleProductTemplate { title = s }).ToList();
		dispatch("on_retrieve_produc_finished", new BillingResult { message = "OK" });
	}

	public void purchase(string SKU)
	{
		Debug.Log("billing: buy " + SKU);
		bool paid = paidByTest.Contains(SKU);
		dispatch("on_product_purchased", new BillingResult { response = paid ? 0 : 1, message = paid ? "OK" : "not paid",
		                                                     purchase = paid ? new GooglePurchaseTemplate { SKU = SKU } : null });
	}

	public void consume(string SKU)
	{
		inventory.ownedByTest.Remove(SKU);
		dispatch("on_product_consumed", new BillingResult { message = "OK", purchase = new GooglePurchaseTemplate { SKU = SKU } });
	}
}

public enum GPConnectionState { STATE_CONNECTED, STATE_DISCONNECTED }
public enum GP_ConnectionResultCode { SUCCESS, SIGN_IN_REQUIRED }

public class GooglePlayConnectionResult
{
	public GP_ConnectionResultCode code;
	public bool IsSuccess { get { return code == GP_ConnectionResultCode.SUCCESS; } }
}

public class GooglePlayConnection : SA_Singleton<GooglePlayConnection>
{
	public static GPConnectionState state = GPConnectionState.STATE_DISCONNECTED;
	public static string player;
	public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;

	// There is no account picker here: without an account the sign-in is required.
	public void connect(string account = null)
	{
		bool known = SA_Singleton<GooglePlayManager>.instance.deviceGoogleAccountList.Contains(account);
		Debug.Log(known ? "play games: signed in as " + account : "play games: sign-in required");
		if (known)
		{
			player = account;
			state = GPConnectionState.STATE_CONNECTED;
			dispatch("player_connected");
		}
		if (ActionConnectionResultReceived != null)
			ActionConnectionResultReceived(new GooglePlayConnectionResult { code = known ? GP_ConnectionResultCode.SUCCESS : GP_ConnectionResultCode.SIGN_IN_REQUIRED });
	}

	public void disconnect()
	{
		state = GPConnectionState.STATE_DISCONNECTED;
		Debug.Log("play games: signed out");
		dispatch("player_disconnected");
	}
}

public class GooglePlayResult
{
	public bool isSuccess;
}

public class GPLeaderBoard
{
	public string id, name;
	public readonly Dictionary<string, int> scores = new Dictionary<string, int>();
}

public class GooglePlayManager : SA_Singleton<GooglePlayManager>
{
	public static event Action<List<string>> ActionAvailableDeviceAccountsLoaded;
	public List<string> deviceGoogleAccountList = new List<string> { "player@gmail.com" };
	// The game's boards, as the Play console holds them: an id and a name a line.
	readonly List<GPLeaderBoard> _boards = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "leaderboards.txt"))
		.Select(l => l.Split(' ')).Select(p => new GPLeaderBoard { id = p[0], name = p[1] }).ToList();

	public void RetrieveDeviceGoogleAccounts()
	{
		if (ActionAvailableDeviceAccountsLoaded != null)
			ActionAvailableDeviceAccountsLoaded(deviceGoogleAccountList);
	}

	public void LoadLeaderBoards()
	{
		dispatch("leaderboards_loaded", new GooglePlayResult { isSuccess = GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED });
	}

	public GPLeaderBoard GetLeaderBoard(string id)
	{
		return _boards.Find(b => b.id == id);
	}

	public void ShowLeaderBoardById(string id)
	{
		GPLeaderBoard board = GetLeaderBoard(id);
		Debug.Log("play games: board " + board.name + string.Concat(board.scores.OrderByDescending(s => s.Value).Select(s => ", " + s.Key + " " + s.Value)));
	}

	public void SubmitScore(string name, int score)
	{
		GPLeaderBoard board = _boards.Find(b => b.name == name);
		if (board != null && (!board.scores.ContainsKey(GooglePlayConnection.player) || board.scores[GooglePlayConnection.player] < score))
			board.scores[GooglePlayConnection.player] = score;
		dispatch("score_submited", new GooglePlayResult { isSuccess = board != null });
	}
}

public enum AndroidDialogResult { YES, NO }

public class AndroidDialog
{
	public static readonly List<AndroidDialog> open = new List<AndroidDialog>();
	public event Action<AndroidDialogResult> OnComplete;

	public static AndroidDialog Create(string title, string message, string yes, string no)
	{
		Debug.Log("dialog: " + title + " " + message.Replace("\n", " ") + "[" + yes + "] [" + no + "]");
		AndroidDialog dialog = new AndroidDialog();
		open.Add(dialog);
		return dialog;
	}

	public void Answer(AndroidDialogResult result)
	{
		open.Remove(this);
		if (OnComplete != null)
			OnComplete(result);
	}
}
