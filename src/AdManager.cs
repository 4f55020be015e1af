/*
 * Wraps the Heyzap ad SDK. Start launches the SDK, registers display listeners, fetches a rewarded
 * ad, shows a bottom banner and starts an interstitial cooldown. The timeCheck flag gates
 * interstitials: reklamAralariAyarlamasi clears it and schedules timeCheckActivate to set it again
 * after a delay, so showAd shows an ad only when the cooldown has passed and an ad is loaded. When
 * a rewarded ad completes, the pending adSuccess callback runs once, the cooldown restarts and
 * another rewarded ad is fetched. Awake quits the app if its identifier differs from a stored
 * constant.
 */
using Heyzap;
using System;
using System.Text;
using UnityEngine;

public class AdManager : MonoBehaviour
{
	[HideInInspector]
	public static AdManager instance;

	/// <summary>
	/// Stays false until the scheduled timeCheckActivate call fires, which blocks showAd during the
	/// cooldown.
	/// </summary>
	private bool timeCheck;

	/// <summary>
	/// One-shot reward action. It is cleared after it runs, so a later completed ad does not grant
	/// the same reward again.
	/// </summary>
	private System.Action adSuccess;

	/// <summary>
	/// Delay in seconds after Start before the first interstitial may show.
	/// </summary>
	private int startGameDelayTime = 45;

	private int ad2adDelayTime = 45;

	private int HAS_ACCEPTED_GDPR
	{
		get
		{
			return PlayerPrefs.GetInt("HAS_ACCEPTED_GDPR", 0);
		}
		set
		{
			PlayerPrefs.SetInt("HAS_ACCEPTED_GDPR", value);
		}
	}

	private void Awake()
	{
		// Compares the running app's identifier with the Base64-decoded constant from _GetStr and
		// quits on mismatch.
		if (GetStr() != _GetStr())
		{
			Go();
		}
		instance = this;
	}

	private void Start()
	{
		HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", 0);
		HZIncentivizedAd.AdDisplayListener listener = delegate(string adState, string adTag)
		{
			if (adState.Equals("incentivized_result_complete"))
			{
				onIncentivizedAdSuccess();
			}
			if (adState.Equals("available"))
			{
				UIManager.instance.startBiggerVideoImage.SetActive(true);
			}
		};
		HZInterstitialAd.SetDisplayListener(delegate(string adState, string adTag)
		{
			if (adState.Equals("hide"))
			{
				RateUs.instance.GameOver();
			}
		});
		HZIncentivizedAd.SetDisplayListener(listener);
		fetchIncentivizedAd();
		HZBannerAd.ShowWithOptions(new HZBannerShowOptions
		{
			Position = "bottom"
		});
		reklamAralariAyarlamasi(startGameDelayTime);
		// Consent is stored as 0 or 1. The first launch records 1 and sends consent, and later
		// launches skip this step.
		if (HAS_ACCEPTED_GDPR == 0)
		{
			HAS_ACCEPTED_GDPR = 1;
			HeyzapAds.SetGdprConsent(true);
		}
	}

	public void reklamAralariAyarlamasi(int delayTime)
	{
		timeCheck = false;
		// Cancelling first keeps only one pending timer. For example, a call at t=10 with a delay
		// of 45 moves activation to t=55.
		CancelInvoke("timeCheckActivate");
		Invoke("timeCheckActivate", delayTime);
	}

	private void timeCheckActivate()
	{
		timeCheck = true;
	}

	public void showAd()
	{
		if (timeCheck && isInterstitialAdAvailable())
		{
			HZInterstitialAd.Show();
			reklamAralariAyarlamasi(ad2adDelayTime);
		}
	}

	public bool canShowAd()
	{
		return timeCheck && isInterstitialAdAvailable();
	}

	/// <summary>
	/// Skips the cooldown check but still restarts the cooldown after showing.
	/// </summary>
	public void showAdForSure()
	{
		if (isInterstitialAdAvailable())
		{
			HZInterstitialAd.Show();
			reklamAralariAyarlamasi(ad2adDelayTime);
		}
	}

	public void showIncentivizedAd()
	{
		if (HZIncentivizedAd.IsAvailable())
		{
			HZIncentivizedAd.Show();
		}
	}

	public void fetchIncentivizedAd()
	{
		if (!HZIncentivizedAd.IsAvailable())
		{
			HZIncentivizedAd.Fetch();
		}
	}

	public bool isIncentivizedAvailable()
	{
		return HZIncentivizedAd.IsAvailable();
	}

	public bool isInterstitialAdAvailable()
	{
		return HZInterstitialAd.IsAvailable();
	}

	public void onIncentivizedAdSuccess()
	{
		reklamAralariAyarlamasi(ad2adDelayTime);
		if (adSuccess != null)
		{
			adSuccess();
			adSuccess = null;
		}
		HZIncentivizedAd.Fetch();
	}

	public void ShowIncentivizedAdForStartBigger()
	{
		adSuccess = delegate
		{
			GameManager.instance.startGame(true);
		};
		showIncentivizedAd();
	}

	private string GetStr()
	{
		return Application.identifier;
	}

	private string _GetStr()
	{
		return Encoding.UTF8.GetString(Convert.FromBase64String("aW8uYmxhY2tob2xlLmJhdHRsZQ=="));
	}

	private void Go()
	{
		Application.Quit();
	}
}
