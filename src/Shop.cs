/*
 * Drives an in-game shop panel with three tabs: coin-bought upgrades, real-money store items, and
 * external rating links that award bonus coins. Upgrade levels and the coin total are kept with
 * ES2 under keys such as "level_s1" and "total_coin", and the on-screen labels are rebuilt from
 * those saved values. Static billing callbacks add coins for completed purchases, so they work
 * without a live shop instance. They signal the display through the shared updateCoin flag, which
 * Update reads on the next frame. init must run once before any purchase so that products are
 * registered and the billing listeners are attached.
 */
using UnityEngine;
using System.Collections.Generic;
using UnionAssets.FLE;

/// <summary>
/// Only one tab group is meant to be visible at a time; each tab handler switches the upgrade,
/// store and link panels on or off together.
/// </summary>
public class Shop : MonoBehaviour
{
    /// <summary>
    /// A clipped sprite whose clip rectangle is tweened to animate the panel open and closed.
    /// </summary>
    [SerializeField]
    public tk2dClippedSprite clipshop;
    /// <summary>
    /// Holds the shop's controls; it is shown only after the opening tween ends and hidden as soon
    /// as back is pressed.
    /// </summary>
    [SerializeField]
    public GameObject ui;
    [SerializeField]
    public GameObject upgrade; 
    [SerializeField]
    public GameObject store; 
    [SerializeField]
    public GameObject morewp; 
    [SerializeField]
    public GameObject moreandroid;

    [SerializeField]
    public tk2dUIItem tk2dupgrade;
    [SerializeField]
    public tk2dUIItem tk2dstore;
    [SerializeField]
    public tk2dUIItem tk2dmore;
    [SerializeField]
    public tk2dUIItem tk2dback;

    [SerializeField]
    public tk2dTextMesh txttotalcoin;

    [SerializeField]
    public GameObject gameover;

    /// <summary>
    /// Four upgrade buttons; index i buys one level of upgrade track i+1.
    /// </summary>
    [SerializeField]
    public tk2dUIItem[] buys;
    /// <summary>
    /// Price per level: the entry at index n is the cost of going from level n to n+1. Index 5 is
    /// only displayed, after the last of five levels is bought.
    /// </summary>
    int[] _iPriceS1 = new int[] { 500, 1000, 1500, 2000, 3000, 3000 };
    /// <summary>
    /// Five level markers for track 1; marker i is set to the "cham2" sprite once level i+1 is
    /// owned.
    /// </summary>
    [SerializeField]
    public tk2dSprite[] level_s1;
    [SerializeField]
    public tk2dTextMesh txtPriceS1;
    [SerializeField]
    public tk2dSprite[] level_s2;
    [SerializeField]
    public tk2dTextMesh txtPriceS2;
    int[] _iPriceS2 = new int[] { 500, 1000, 1500, 2000, 3000, 3000 };
    [SerializeField]
    public tk2dSprite[] level_s3;
    [SerializeField]
    public tk2dTextMesh txtPriceS3;
    int[] _iPriceS3 = new int[] { 500, 1000, 1500, 2000, 3000, 3000 };
    [SerializeField]
    public tk2dSprite[] level_s4;
    [SerializeField]
    public tk2dTextMesh txtPriceS4;
    int[] _iPriceS4 = new int[] { 500, 1000, 1500, 2000, 3000, 3000 };
    /// <summary>
    /// Store buttons in the same order as the product constants: remove ads, then the four coin
    /// packs.
    /// </summary>
    [SerializeField]
    public tk2dUIItem[] buystore;

    [SerializeField]
    public tk2dUIItem[] moreswp;

    [SerializeField]
    public tk2dUIItem[] moresandroid;

    [SerializeField]
    public GameObject[] bonuswp;

    /// <summary>
    /// Bonus markers for the six rating links; each is hidden once its reward has been claimed.
    /// </summary>
    [SerializeField]
    public GameObject[] bonusandroid;

    /// <summary>
    /// Levels copied from storage in Start; the buy handlers read the stored value again rather
    /// than these fields.
    /// </summary>
    int _iLevelS1 = 0;
    int _iLevelS2 = 0;
    int _iLevelS3 = 0;
    int _iLevelS4 = 0;

    /// <summary>
    /// Product identifiers registered with the billing manager and matched against purchase.SKU
    /// when a purchase event arrives.
    /// </summary>
    public const string REMOVE_ADS = "removeads";
    public const string GEM_1500 = "1500gold";
    public const string GEM_3500 = "3500gold";
    public const string GEM_7500 = "7500gold";
    public const string GEM_18000 = "18000gold";

    /// <summary>
    /// Becomes true only after product details have been retrieved successfully; exposed through
    /// isInited.
    /// </summary>
    static bool _isInited = false;
    /// <summary>
    /// Static so the static purchase callbacks can request a coin label refresh; Update consumes it
    /// and clears it.
    /// </summary>
    static bool updateCoin = false;

    static Dictionary<string, int> ms;

    static Dictionary<string, int> mt;

    /// <summary>
    /// Guards init so products and listeners are registered only once per run, even if several
    /// shops wake or one wakes again.
    /// </summary>
    static bool ListnersAdded = false;
    
    /// <summary>
    /// Starts billing setup: registers the five products, attaches the purchase, consume and setup
    /// listeners, then calls loadStore. Setup completion arrives later in OnBillingConnected.
    /// </summary>
    public static void init()
    {
        if (ListnersAdded)
        {
            return;
        }
        
        // Products are added before loadStore so the manager knows every identifier once the
        // connection finishes.
        AndroidInAppPurchaseManager.instance.addProduct(REMOVE_ADS);
        AndroidInAppPurchaseManager.instance.addProduct(GEM_1500);
        AndroidInAppPurchaseManager.instance.addProduct(GEM_3500);
        AndroidInAppPurchaseManager.instance.addProduct(GEM_7500);
        AndroidInAppPurchaseManager.instance.addProduct(GEM_18000);

        //listen for purchase events
        AndroidInAppPurchaseManager.instance.addEventListener("on_product_purchased", OnProductPurchased);
        AndroidInAppPurchaseManager.instance.addEventListener("on_product_consumed", OnProductConsumed);
        AndroidInAppPurchaseManager.instance.addEventListener("on_billing_setup_finished", OnBillingConnected);
        // The flag is set only after loadStore is called, so an early return never skips the
        // connection request.
        AndroidInAppPurchaseManager.instance.loadStore();

        ListnersAdded = true;
    }

    // Use this for initialization
	void Awake () {
        // Calls the static init from Awake so billing is set up before any click handler can call
        // purchase.
        init();
    }
	
    /// <summary>
    /// Rebuilds the four upgrade tracks from storage. For each track with a saved level n, it marks
    /// the first n markers and shows price[n]. For example, a saved level of 2 marks markers 0 and
    /// 1 and shows 1500. A missing key is treated as level 0 and saved as 0, so the buy handlers
    /// can always load it.
    /// </summary>
    void Start()
    {
        // Requests a coin label refresh on the first Update.
        updateCoin = true;
        if(ES2.Exists("level_s1"))
        {
            _iLevelS1 = ES2.Load<int>("level_s1");
            for (int i = 0; i < _iLevelS1; i ++ )
            {
                level_s1[i].SetSprite("cham2"); 
            }
            txtPriceS1.text = _iPriceS1[_iLevelS1].ToString();
            txtPriceS1.Commit();
        }
        else
        {
            _iLevelS1 = 0;
            txtPriceS1.text = _iPriceS1[0].ToString();
            txtPriceS1.Commit();
            ES2.Save<int>(_iLevelS1, "level_s1");
        }

        if (ES2.Exists("level_s2"))
        {
            _iLevelS2 = ES2.Load<int>("level_s2");
            for (int i = 0; i < _iLevelS2; i++)
            {
                level_s2[i].SetSprite("cham2");
            }
            txtPriceS2.text = _iPriceS2[_iLevelS2].ToString();
            txtPriceS2.Commit();
        }
        else
        {
            _iLevelS2 = 0;
            txtPriceS2.text = _iPriceS2[0].ToString();
            txtPriceS2.Commit();
            ES2.Save<int>(_iLevelS2, "level_s2");
        }

        if (ES2.Exists("level_s3"))
        {
            _iLevelS3 = ES2.Load<int>("level_s3");
            for (int i = 0; i < _iLevelS3; i++)
            {
                level_s3[i].SetSprite("cham2");
            }
            txtPriceS3.text = _iPriceS3[_iLevelS3].ToString();
            txtPriceS3.Commit();
        }
        else
        {
            _iLevelS3 = 0;
            txtPriceS3.text = _iPriceS3[0].ToString();
            txtPriceS3.Commit();
            ES2.Save<int>(_iLevelS3, "level_s3");
        }

        if (ES2.Exists("level_s4"))
        {
            _iLevelS4 = ES2.Load<int>("level_s4");
            for (int i = 0; i < _iLevelS4; i++)
            {
                level_s4[i].SetSprite("cham2");
            }
            txtPriceS4.text = _iPriceS4[_iLevelS4].ToString();
            txtPriceS4.Commit();
        }
        else
        {
            _iLevelS4 = 0;
            txtPriceS4.text = _iPriceS4[0].ToString();
            txtPriceS4.Commit();
            ES2.Save<int>(_iLevelS4, "level_s4");
        }
    }
	// Update is called once per frame
	void Update () {
        if (updateCoin == true)
        {
            // Loads the coin total only when flagged, so storage is not read every frame.
            txttotalcoin.text = ES2.Load<int>("total_coin").ToString();
            txttotalcoin.Commit();
            updateCoin = false;
        }
	}

    /// <summary>
    /// Flags a coin label refresh only when a saved total exists. This keeps Update from loading a
    /// key that has never been written.
    /// </summary>
    public static void update_txttotalcoin()
    {
        if (ES2.Exists("total_coin"))
        {
            updateCoin = true;
        }  
    }

    /// <summary>
    /// Resets the shop to the upgrade tab, hides claimed rating bonuses, and starts the opening
    /// animation. Every button handler is attached here and detached in OnDisable, so showing the
    /// shop repeatedly never adds duplicate handlers.
    /// </summary>
    void OnEnable()
    {
        active_bonus();
        upgrade.SetActive(true);
        store.SetActive(false);
        morewp.SetActive(false);
        moreandroid.SetActive(false);
        update_txttotalcoin();
        // Tweens a value from 1 to 0 over half a second. clip_shop_update applies each step to the
        // clip rectangle, and clip_shop_complete then reveals the controls.
        iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", .5f, "onupdate", "clip_shop_update", "oncomplete", "clip_shop_complete", "easetype", iTween.EaseType.linear));
        tk2dupgrade.OnClick += onclick_upgrade;
        tk2dstore.OnClick += onclick_store;
        tk2dmore.OnClick += onclick_more;
        tk2dback.OnClick += onclick_back;

        buys[0].OnClick += onclick_buy1;
        buys[1].OnClick += onclick_buy2;
        buys[2].OnClick += onclick_buy3;
        buys[3].OnClick += onclick_buy4;

        buystore[0].OnClick += onclick_item1;
        buystore[1].OnClick += onclick_item2;
        buystore[2].OnClick += onclick_item3;
        buystore[3].OnClick += onclick_item4;
        buystore[4].OnClick += onclick_item5;

        moreswp[0].OnClick += onclick_more1wp;
        moreswp[1].OnClick += onclick_more2wp;
        moreswp[2].OnClick += onclick_more3wp;
        moreswp[3].OnClick += onclick_more4wp;
        moreswp[4].OnClick += onclick_more5wp;
        moreswp[5].OnClick += onclick_more6wp;
        moreswp[6].OnClick += onclick_more7wp;
        moreswp[7].OnClick += onclick_more8wp;

        moresandroid[0].OnClick += onclick_more1android;
        moresandroid[1].OnClick += onclick_more2android;
        moresandroid[2].OnClick += onclick_more3android;
        moresandroid[3].OnClick += onclick_more4android;
        moresandroid[4].OnClick += onclick_more5android;
        moresandroid[5].OnClick += onclick_more6android;
    }

    /// <summary>
    /// Mirrors OnEnable exactly. Any handler added there must also be removed here, or it stays
    /// attached to the button while the shop is inactive.
    /// </summary>
    void OnDisable()
    {
        tk2dupgrade.OnClick -= onclick_upgrade;
        tk2dstore.OnClick -= onclick_store;
        tk2dmore.OnClick -= onclick_more;
        tk2dback.OnClick -= onclick_back;

        buys[0].OnClick -= onclick_buy1;
        buys[1].OnClick -= onclick_buy2;
        buys[2].OnClick -= onclick_buy3;
        buys[3].OnClick -= onclick_buy4;

        buystore[0].OnClick -= onclick_item1;
        buystore[1].OnClick -= onclick_item2;
        buystore[2].OnClick -= onclick_item3;
        buystore[3].OnClick -= onclick_item4;
        buystore[4].OnClick -= onclick_item5;

        moreswp[0].OnClick -= onclick_more1wp;
        moreswp[1].OnClick -= onclick_more2wp;
        moreswp[2].OnClick -= onclick_more3wp;
        moreswp[3].OnClick -= onclick_more4wp;
        moreswp[4].OnClick -= onclick_more5wp;
        moreswp[5].OnClick -= onclick_more6wp;
        moreswp[6].OnClick -= onclick_more7wp;
        moreswp[7].OnClick -= onclick_more8wp;

        moresandroid[0].OnClick -= onclick_more1android;
        moresandroid[1].OnClick -= onclick_more2android;
        moresandroid[2].OnClick -= onclick_more3android;
        moresandroid[3].OnClick -= onclick_more4android;
        moresandroid[4].OnClick -= onclick_more5android;
        moresandroid[5].OnClick -= onclick_more6android;
    }

    void clip_shop_update(float value)
    {
        // The tweened value becomes the y origin of the clip rectangle, with width and height
        // fixed at 1.
        clipshop.ClipRect = new Rect(0, value, 1, 1);
    }
    void clip_shop_complete()
    {
        ui.SetActive(true);
    }

    void onclick_upgrade()
    {
        upgrade.SetActive(true);
        store.SetActive(false);
        morewp.SetActive(false);
        moreandroid.SetActive(false);
    }

    void onclick_store()
    {
        upgrade.SetActive(false);
        store.SetActive(true);
        morewp.SetActive(false);
        moreandroid.SetActive(false);
    }

    /// <summary>
    /// Leaves morewp in whatever state it already has and shows only the rating-link panel.
    /// </summary>
    void onclick_more()
    {
        upgrade.SetActive(false);
        store.SetActive(false);
        moreandroid.SetActive(true);
    }

    /// <summary>
    /// Plays the opening tween in reverse (0 to 1), then closes the shop and returns to the
    /// game-over screen.
    /// </summary>
    void onclick_back()
    {
        iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", .5f, "onupdate", "clip_shop_update", "oncomplete", "clip_shop_back_complete", "easetype", iTween.EaseType.linear));
        // Controls are hidden at once so nothing can be clicked while the panel closes.
        ui.SetActive(false);
    }

    void clip_shop_back_complete()
    {
        // Deactivating the shop triggers OnDisable, which detaches all button handlers.
        gameObject.SetActive(false);
        gameover.SetActive(true);
    }

    /// <summary>
    /// Buys one level of track 1 when the player can afford it and the track is below its maximum
    /// of five. It marks the new level's marker, saves level+1, shows the next price and subtracts
    /// the current price. For example, at level 0 with 800 coins it marks marker 0, saves 1, shows
    /// 1000 and leaves 300 coins.
    /// </summary>
    void onclick_buy1()
    {
        // The level is read from storage, the same source Start used, so it matches what was saved
        // after earlier purchases.
        int _level_s1 = ES2.Load<int>("level_s1");
        // The price lookup runs before the level check. At level 5 it reads index 5, which exists,
        // and the level check then blocks the purchase.
        if (ES2.Load<int>("total_coin") >= _iPriceS1[_level_s1] && _level_s1 < 5)
        {
            // Each case marks the marker at the current level index and stores the next level.
            switch (_level_s1)
            {
                case 0:
                    level_s1[0].SetSprite("cham2");
                    ES2.Save<int>(_level_s1 + 1, "level_s1");
                    break;
                case 1:
                    level_s1[1].SetSprite("cham2");
                    ES2.Save<int>(_level_s1 + 1, "level_s1");
                    break;
                case 2:
                    level_s1[2].SetSprite("cham2");
                    ES2.Save<int>(_level_s1 + 1, "level_s1");
                    break;
                case 3:
                    level_s1[3].SetSprite("cham2");
                    ES2.Save<int>(_level_s1 + 1, "level_s1");
                    break;
                case 4:
                    level_s1[4].SetSprite("cham2");
                    ES2.Save<int>(_level_s1 + 1, "level_s1");
                    break;
            }
            // The label shows the cost of the next level. After the fifth purchase it reads index
            // 5.
            txtPriceS1.text = _iPriceS1[_level_s1 + 1].ToString();
            txtPriceS1.Commit();
            // The total is loaded again and written back with the price subtracted. The label is
            // refreshed on the next frame through the updateCoin flag.
            ES2.Save<int>(ES2.Load<int>("total_coin") - _iPriceS1[_level_s1], "total_coin");
            update_txttotalcoin();
        }   
    }

    /// <summary>
    /// Same steps as onclick_buy1 for track 2. The affordability check uses _iPriceS2, while the
    /// label and the deduction use _iPriceS1 at the same level.
    /// </summary>
    void onclick_buy2()
    {
        int _level_s2 = ES2.Load<int>("level_s2");
        if (ES2.Load<int>("total_coin") >= _iPriceS2[_level_s2] && _level_s2 < 5)
        {
            switch (_level_s2)
            {
                case 0:
                    level_s2[0].SetSprite("cham2");
                    ES2.Save<int>(_level_s2 + 1, "level_s2");
                    break;
                case 1:
                    level_s2[1].SetSprite("cham2");
                    ES2.Save<int>(_level_s2 + 1, "level_s2");
                    break;
                case 2:
                    level_s2[2].SetSprite("cham2");
                    ES2.Save<int>(_level_s2 + 1, "level_s2");
                    break;
                case 3:
                    level_s2[3].SetSprite("cham2");
                    ES2.Save<int>(_level_s2 + 1, "level_s2");
                    break;
                case 4:
                    level_s2[4].SetSprite("cham2");
                    ES2.Save<int>(_level_s2 + 1, "level_s2");
                    break;
            }
            txtPriceS2.text = _iPriceS1[_level_s2 + 1].ToString();
            txtPriceS2.Commit();
            ES2.Save<int>(ES2.Load<int>("total_coin") - _iPriceS1[_level_s2], "total_coin");
            update_txttotalcoin();
        }
    }

    /// <summary>
    /// Same steps for track 3. The check reads _iPriceS2, while the label and the deduction read
    /// _iPriceS1.
    /// </summary>
    void onclick_buy3()
    {
        int _level_s3 = ES2.Load<int>("level_s3");
        if (ES2.Load<int>("total_coin") >= _iPriceS2[_level_s3] && _level_s3 < 5)
        {
            switch (_level_s3)
            {
                case 0:
                    level_s3[0].SetSprite("cham2");
                    ES2.Save<int>(_level_s3 + 1, "level_s3");
                    break;
                case 1:
                    level_s3[1].SetSprite("cham2");
                    ES2.Save<int>(_level_s3 + 1, "level_s3");
                    break;
                case 2:
                    level_s3[2].SetSprite("cham2");
                    ES2.Save<int>(_level_s3 + 1, "level_s3");
                    break;
                case 3:
                    level_s3[3].SetSprite("cham2");
                    ES2.Save<int>(_level_s3 + 1, "level_s3");
                    break;
                case 4:
                    level_s3[4].SetSprite("cham2");
                    ES2.Save<int>(_level_s3 + 1, "level_s3");
                    break;
            }
            txtPriceS3.text = _iPriceS1[_level_s3 + 1].ToString();
            txtPriceS3.Commit();
            ES2.Save<int>(ES2.Load<int>("total_coin") - _iPriceS1[_level_s3], "total_coin");
            update_txttotalcoin();
        }
    }

    /// <summary>
    /// Same steps for track 4, with the check on _iPriceS2 and the label and deduction on
    /// _iPriceS1.
    /// </summary>
    void onclick_buy4()
    {
        int _level_s4 = ES2.Load<int>("level_s4");
        if (ES2.Load<int>("total_coin") >= _iPriceS2[_level_s4] && _level_s4 < 5)
        {
            switch (_level_s4)
            {
                case 0:
                    level_s4[0].SetSprite("cham2");
                    ES2.Save<int>(_level_s4 + 1, "level_s4");
                    break;
                case 1:
                    level_s4[1].SetSprite("cham2");
                    ES2.Save<int>(_level_s4 + 1, "level_s4");
                    break;
                case 2:
                    level_s4[2].SetSprite("cham2");
                    ES2.Save<int>(_level_s4 + 1, "level_s4");
                    break;
                case 3:
                    level_s4[3].SetSprite("cham2");
                    ES2.Save<int>(_level_s4 + 1, "level_s4");
                    break;
                case 4:
                    level_s4[4].SetSprite("cham2");
                    ES2.Save<int>(_level_s4 + 1, "level_s4");
                    break;
            }
            txtPriceS4.text = _iPriceS1[_level_s4 + 1].ToString();
            txtPriceS4.Commit();
            ES2.Save<int>(ES2.Load<int>("total_coin") - _iPriceS1[_level_s4], "total_coin");
            update_txttotalcoin();
        }
    }

    /// <summary>
    /// Each store button only starts a purchase. Coins or ad removal are granted later, when
    /// OnProductPurchased reports success.
    /// </summary>
    void onclick_item1()
    {
        purchase(REMOVE_ADS);
	}

	void onclick_item2()
    {
        purchase(GEM_1500);
    }

    void onclick_item3()
    {
        purchase(GEM_3500);
    }

    void onclick_item4()
    {
        purchase(GEM_7500);
    }

    void onclick_item5()
    {
        purchase(GEM_18000);
    }

    void onclick_more1wp()
    {
        
    }

    void onclick_more2wp()
    {
       
    }

    void onclick_more3wp()
    {
        
    }

    void onclick_more4wp()
    {
        
    }

    void onclick_more5wp()
    {
        
    }

    void onclick_more6wp()
    {
       
    }

    void onclick_more7wp()
    {
        
    }

    void onclick_more8wp()
    {
        
    }

    /// <summary>
    /// Opens a rating page on every click. The 200-coin reward is paid only once, guarded by the
    /// "android1" key.
    /// </summary>
    void onclick_more1android()
    {
        UniRatePlugin.OpenAndroidRatePage("market://details?id=com.example.app1");
        // The claim key is saved after the reward, so its presence alone marks the bonus as used.
        // active_bonus checks the same key.
        if (!ES2.Exists("android1"))
        {
            // Example: a total of 300 becomes 500, and the label is refreshed on the next frame.
            ES2.Save<int>(ES2.Load<int>("total_coin") + 200, "total_coin"); 
            update_txttotalcoin();
            bonusandroid[0].SetActive(false);
            ES2.Save<int>(1, "android1");
        }
    }

    void onclick_more2android()
    {
        UniRatePlugin.OpenAndroidRatePage("market://details?id=com.example.app2");
        if (!ES2.Exists("android2"))
        {
            ES2.Save<int>(ES2.Load<int>("total_coin") + 200, "total_coin");
            update_txttotalcoin();
            bonusandroid[1].SetActive(false);
            ES2.Save<int>(1, "android2");
        }
    }

    void onclick_more3android()
    {
        UniRatePlugin.OpenAndroidRatePage("market://details?id=com.example.app3");
        if (!ES2.Exists("android3"))
        {
            ES2.Save<int>(ES2.Load<int>("total_coin") + 200, "total_coin");
            update_txttotalcoin();
            bonusandroid[2].SetActive(false);
            ES2.Save<int>(1, "android3");
        }
    }

    void onclick_more4android()
    {
        UniRatePlugin.OpenAndroidRatePage("market://details?id=com.example.app4");
        if (!ES2.Exists("android4"))
        {
            ES2.Save<int>(ES2.Load<int>("total_coin") + 200, "total_coin");
            update_txttotalcoin();
            bonusandroid[3].SetActive(false);
            ES2.Save<int>(1, "android4");
        }
    }

    void onclick_more5android()
    {
        UniRatePlugin.OpenAndroidRatePage("market://details?id=com.example.app5");
        if (!ES2.Exists("android5"))
        {
            ES2.Save<int>(ES2.Load<int>("total_coin") + 200, "total_coin");
            update_txttotalcoin();
            bonusandroid[4].SetActive(false);
            ES2.Save<int>(1, "android5");
        }
    }

    void onclick_more6android()
    {
        UniRatePlugin.OpenAndroidRatePage("market://details?id=com.example.app6");
        if (!ES2.Exists("android6"))
        {
            ES2.Save<int>(ES2.Load<int>("total_coin") + 200, "total_coin");
            update_txttotalcoin();
            bonusandroid[5].SetActive(false);
            ES2.Save<int>(1, "android6");
        }
    }

    /// <summary>
    /// Hides the bonus marker for each rating link whose claim key "android1" to "android6" already
    /// exists. This keeps the markers in line with rewards claimed in earlier sessions.
    /// </summary>
    void active_bonus()
    {
        if(ES2.Exists("android1"))
        {
            bonusandroid[0].SetActive(false);
        }

        if (ES2.Exists("android2"))
        {
            bonusandroid[1].SetActive(false);
        }

        if (ES2.Exists("android3"))
        {
            bonusandroid[2].SetActive(false);
        }

        if (ES2.Exists("android4"))
        {
            bonusandroid[3].SetActive(false);
        }

        if (ES2.Exists("android5"))
        {
            bonusandroid[4].SetActive(false);
        }

        if (ES2.Exists("android6"))
        {
            bonusandroid[5].SetActive(false);
        }
    }

    /// <summary>
    /// Applies a completed purchase by SKU. Remove ads saves a flag, and each coin pack adds its
    /// amount to the saved total; for example, 200 coins plus GEM_3500 gives 3700. An unknown SKU
    /// changes nothing, but a label refresh is still requested.
    /// </summary>
    public static void OnProcessingPurchasedProduct(GooglePurchaseTemplate purchase) {
        switch(purchase.SKU) {
            case REMOVE_ADS:
                ES2.Save<int>(1, "remove_ads");
                break;
            case GEM_1500:
                ES2.Save<int>(ES2.Load<int>("total_coin") + 1500, "total_coin");
                break;
            case GEM_3500:
                ES2.Save<int>(ES2.Load<int>("total_coin") + 3500, "total_coin");
                break;
            case GEM_7500:
                ES2.Save<int>(ES2.Load<int>("total_coin") + 7500, "total_coin");
                break;
            case GEM_18000:
                ES2.Save<int>(ES2.Load<int>("total_coin") + 18000, "total_coin");
                break;
        }
        // Static, so it only sets the shared flag. An active shop instance shows the new total in
        // its Update.
        update_txttotalcoin();
    }

    /// <summary>
    /// Receives successful consumes; every SKU falls to the empty default branch, so no state
    /// changes here.
    /// </summary>
    static void OnProcessingConsumeProduct(GooglePurchaseTemplate purchase) {
        switch(purchase.SKU) {
            default:
                break;
        }
    }

    /// <summary>
    /// Handles "on_product_purchased". Only a successful result grants anything, and the response
    /// is logged either way.
    /// </summary>
    static void OnProductPurchased(CEvent e) {
        BillingResult result = e.data as BillingResult;

        if(result.isSuccess)
        {

            OnProcessingPurchasedProduct(result.purchase);
        }


        Debug.Log("Purchased Responce: " + result.response.ToString() + " " + result.message);
    }

    /// <summary>
    /// Handles "on_product_consumed" and forwards successful results to OnProcessingConsumeProduct.
    /// </summary>
    static void OnProductConsumed(CEvent e) 
    {
        BillingResult result = e.data as BillingResult;
        
        if(result.isSuccess) 
        {
            OnProcessingConsumeProduct(result.purchase);
        }

        Debug.Log("Cousume Responce: " + result.response.ToString() + " " + result.message);
    }
    
    /// <summary>
    /// Runs once when billing setup ends. It removes its own listener and, on success, asks for
    /// product details, which arrive in OnRetrieveProductsFinised.
    /// </summary>
    static void OnBillingConnected(CEvent e) 
    {
        BillingResult result = e.data as BillingResult;

        // Removing the listener first keeps a second setup event from requesting product details
        // again.
        AndroidInAppPurchaseManager.instance.removeEventListener("on_billing_setup_finished", OnBillingConnected);

        if(result.isSuccess)
        {
            // The listener is attached before the request so the completion event cannot be
            // missed.
            AndroidInAppPurchaseManager.instance.addEventListener("on_retrieve_produc_finished", OnRetrieveProductsFinised);
            AndroidInAppPurchaseManager.instance.retrieveProducDetails();
        }

        Debug.Log("Connection Responce: " + result.response.ToString() + " " + result.message);
    }

    //When products are loaded
    static void OnRetrieveProductsFinised(CEvent e) 
    {
        BillingResult result = e.data as BillingResult;
        AndroidInAppPurchaseManager.instance.removeEventListener("on_retrieve_produc_finished", OnRetrieveProductsFinised);
        

        // isInited turns true only after a successful retrieval; on failure it stays false and the
        // listener has already been removed.
        if (result.isSuccess)
        {
            UpdateStoreData();
            _isInited = true;
        }
    }
    
    //Updating store data
    static void UpdateStoreData() 
    {
        // Logs each product title, then consumes every registered product the inventory reports as
        // already owned, including REMOVE_ADS.
        foreach(GoogleProductTemplate tpl in AndroidInAppPurchaseManager.instance.inventory.products) 
        {
            Debug.Log("Loaded product: " + tpl.title);
        }

        if (AndroidInAppPurchaseManager.instance.inventory.IsProductPurchased(REMOVE_ADS))
        {
            consume(REMOVE_ADS);
        }

        if (AndroidInAppPurchaseManager.instance.inventory.IsProductPurchased(GEM_1500))
        {
            consume(GEM_1500);
        }

        if (AndroidInAppPurchaseManager.instance.inventory.IsProductPurchased(GEM_3500))
        {
            consume(GEM_3500);
        }

        if (AndroidInAppPurchaseManager.instance.inventory.IsProductPurchased(GEM_7500))
        {
            consume(GEM_7500);
        }

        if (AndroidInAppPurchaseManager.instance.inventory.IsProductPurchased(GEM_18000))
        {
            consume(GEM_18000);
        }
    }

    /// <summary>
    /// Hands the SKU to the billing manager; the result comes back through the
    /// "on_product_purchased" event.
    /// </summary>
    public static void purchase(string SKU) {
        AndroidInAppPurchaseManager.instance.purchase(SKU);
    }

    /// <summary>
    /// Requests a consume; completion is reported through the "on_product_consumed" event.
    /// </summary>
    public static void consume(string SKU) {
        AndroidInAppPurchaseManager.instance.consume(SKU);
    }

    /// <summary>
    /// True after billing setup and product retrieval have both succeeded.
    /// </summary>
    public static bool isInited {
        get { return _isInited;}
    }
}
