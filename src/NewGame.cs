using UnityEngine;
using UnityEngine.UI;
using Elreno.Adrotator;

// The cross-promotion icon: shows the game that the ad configuration promotes, and opens its page.
public class NewGame : MonoBehaviour
{
	public static NewGame current;

	public Image Icon;

	public bool IsLoaded
	{
		get { return MyAdRotator.current.NewGameIcon != null; }
	}

	private void Awake ()
	{
		current = this;
	}

	// the icon may arrive after the scene has started
	private void Update ()
	{
		if ( IsLoaded && Icon.sprite != MyAdRotator.current.NewGameIcon )
		{
			Icon.sprite = MyAdRotator.current.NewGameIcon;
			// shown at once if the menu is up; else UIManager shows it with the menu buttons
			Icon.gameObject.SetActive(UIManager.current.TapToPlayText.activeSelf);
		}
	}

	public void OnClick ()
	{
		Application.OpenURL(MyAdRotator.current.NewGameURL);
	}
}
