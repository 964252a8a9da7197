using UnityEngine;

// The opening view of the Game scene: the first tap starts the run from here.
public class StartScene : MonoBehaviour
{
	public static StartScene current;

	private void Awake ()
	{
		current = this;
	}

	public void OnScreenTap ()
	{
		UIManager.current.MainCamera.GetComponent<Animator>().SetTrigger("MoveCamera");
		Rhinbo.current.StartRun();
		gameObject.SetActive(false);
	}
}
