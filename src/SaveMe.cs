using UnityEngine;
using UnityEngine.UI;
using Elreno.Adrotator;

// The save-me window after a death: pay bucks or watch a video to run on, or let the
// countdown end the run. Each save-me in a run doubles the price.
public class SaveMe : MonoBehaviour
{
	public static SaveMe current;
	public static int Attempts = 0;

	public Text PriceText;
	public Text CountdownText;
	public GameObject VideoButton;

	private const float CountdownSeconds = 5f;
	private float _countdown;
	private bool _videoRequested;

	private void Awake ()
	{
		current = this;
	}

	private void OnEnable ()
	{
		PriceText.text = GetPrice().ToString();
		_countdown = CountdownSeconds;
		CountdownText.text = Mathf.CeilToInt(_countdown).ToString();
		_videoRequested = false;
		UpdateVideoButton();
	}

	private void Update ()
	{
		UpdateVideoButton();

		_countdown -= Time.deltaTime;
		if ( _countdown <= 0f )
		{
			_countdown = 0f;
			CountdownText.text = "0";
			EndRun();
			return;
		}
		CountdownText.text = Mathf.CeilToInt(_countdown).ToString();
	}

	private int GetPrice ()
	{
		return 1 << Attempts;
	}

	private void UpdateVideoButton ()
	{
		bool _loaded = MyAdRotator.current.IsVideoLoaded();

		if ( MyAdRotator.current.AllowSaveMeVideo && !_loaded && !_videoRequested )
		{
			_videoRequested = true;
			MyAdRotator.current.RequestVideo();
			_loaded = MyAdRotator.current.IsVideoLoaded();
		}

		VideoButton.SetActive(MyAdRotator.current.AllowSaveMeVideo && _loaded);
	}

	// ================================================
	public void OnPayClick ()
	{
		int _price = GetPrice();

		if ( SessionManager.current.Bucks < _price )
		{
			UIManager.current.OpenBucksShop();
			return;
		}

		SessionManager.current.Bucks -= _price;
		Attempts++;
		Revive();
	}

	public void OnVideoClick ()
	{
		MyAdRotator.current.ShowVideo(true);
	}

	// the rotator calls this when a video has been watched to the end
	public void OnVideoAdCompleted ()
	{
		Attempts++;
		Revive();
	}

	public void OnSkipClick ()
	{
		EndRun();
	}

	private void Revive ()
	{
		gameObject.SetActive(false);
		UIManager.current.OnSaveMeActivated();
	}

	private void EndRun ()
	{
		gameObject.SetActive(false);
		UIManager.current.OnGameOver();
	}
}
