using UnityEngine;

public class AdsManager : MonoBehaviour {
		
	const string ANDROID_BANNER 		= "YOUR_ANDROID_BANNER_AD_UNIT_ID";
	const string ANDROID_INTERSTITIAL 	= "YOUR_ANDROID_INTERSTITIAL_AD_UNIT_ID";

	public GoogleMobileAdBanner banner1;
	public bool isMenuScene;
	
	static bool isInit = false;

	void Start () {

		if((!ES2.Exists("remove_ads")) || ((ES2.Exists("remove_ads") && ES2.Load<int>("remove_ads") == 0)))
		{
			if (!isInit) {
				AndroidAdMobController.instance.Init (ANDROID_BANNER);
				AndroidAdMobController.instance.SetInterstisialsUnitID(ANDROID_INTERSTITIAL);
				isInit = true;
			}

			if(!isMenuScene)
			{
				AndroidAdMobController.instance.LoadInterstitialAd ();
			}
				
			AndroidAdMobController.instance.addEventListener ("on_interstitial_ad_loaded", OnInterstisialsLoaded);
			AndroidAdMobController.instance.addEventListener("on_interstitial_ad_opened", OnInterstisialsOpen);
			AndroidAdMobController.instance.addEventListener("on_interstitial_ad_closed", OnInterstisialsClose);
			
			AndroidAdMobController.instance.addEventListener("on_banner_ad_loaded", OnBannerLoaded);
		}

	}

	void OnDestroy()
	{
		if (banner1 != null) {
			remove_banner ();
		}
		AndroidAdMobController.instance.removeEventListener ("on_interstitial_ad_loaded", OnInterstisialsLoaded);
		AndroidAdMobController.instance.removeEventListener("on_interstitial_ad_opened", OnInterstisialsOpen);
		AndroidAdMobController.instance.removeEventListener("on_interstitial_ad_closed", OnInterstisialsClose);
		AndroidAdMobController.instance.removeEventListener("on_banner_ad_loaded", OnBannerLoaded);
	}
			
	public void create_banner_top_center()
	{
		if((!ES2.Exists("remove_ads")) || ((ES2.Exists("remove_ads") && ES2.Load<int>("remove_ads") == 0)))
		{

			banner1 = AndroidAdMobController.instance.CreateAdBanner(TextAnchor.UpperCenter, GADBannerSize.BANNER);
			Debug.Log("create_top");

		}
	}	

	public void create_banner_bottom_center()
	{	
		if((!ES2.Exists("remove_ads")) || ((ES2.Exists("remove_ads") && ES2.Load<int>("remove_ads") == 0)))
		{
			banner1 = AndroidAdMobController.instance.CreateAdBanner(TextAnchor.LowerCenter, GADBannerSize.BANNER);
			Debug.Log("create_bottom");
		}
	}	

	public void show_banner()
	{
		if((!ES2.Exists("remove_ads")) || ((ES2.Exists("remove_ads") && ES2.Load<int>("remove_ads") == 0)))
		{
			banner1.Show ();	
		}
	}

	public void hide_banner()
	{
		if((!ES2.Exists("remove_ads")) || ((ES2.Exists("remove_ads") && ES2.Load<int>("remove_ads") == 0)))
		{
			banner1.Hide ();
		}
	}

	public void remove_banner()
	{
		if(banner1 != null && ((!ES2.Exists("remove_ads")) || ((ES2.Exists("remove_ads") && ES2.Load<int>("remove_ads") == 0))))
		{
			AndroidAdMobController.instance.DestroyBanner (banner1.id);
			banner1 = null;
			Debug.Log("remove");
		}
	}

	public void show_interstitial()
	{
		if((!ES2.Exists("remove_ads")) || ((ES2.Exists("remove_ads") && ES2.Load<int>("remove_ads") == 0)))
		{
			AndroidAdMobController.instance.ShowInterstitialAd ();
		}
	}

	void OnInterstisialsLoaded() {
	}
	
	void OnInterstisialsOpen() {
	}
	
	void OnInterstisialsClose() {
		AndroidAdMobController.instance.LoadInterstitialAd ();

	}

	
	void OnBannerLoaded() {
		Debug.Log("banner_loaded");
	}
				
}
