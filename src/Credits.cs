/*
 * Drives the credits scene. Awake blocks scene progress and input and blacks the screen. After a
 * one-second delay, Init releases them, runs the fader and switches input, then lets Update scroll
 * the credits. Scrolling ends, and the menu loads, when the end flag passes the screen top or
 * cancel is pressed.
 */
using UnityEngine;
using System.Collections;

public class Credits : MonoBehaviour {

	[SerializeField]
	private bool crawling;
	[SerializeField]
	private float speed = 100f;
	[SerializeField]
	private GameObject endFlag;
	
	/// <summary>
	/// This flag is shared by Init, Delay and EndCredits as a wait signal. It also gates scrolling
	/// and cancel in Update.
	/// </summary>
	private bool endWait;
	private bool endCredits;
	
	void Awake()
	{
		SceneLoader.BlockProgress = true;
		GameManager.IsGameReady = false;
		if(ScreenFader.Get())
			ScreenFader.Get().SetBlack();		
	}

	void Start()
	{  
		StartCoroutine(Init());
	}

	IEnumerator Init()
	{
		// Wait until initial scene animations are done
		StartCoroutine(Delay(1));
		while (!endWait)
			yield return new WaitForEndOfFrame();
		// This is cleared so that Update stays idle until Init sets it after the fade.
		endWait = false;
		
		// Activate input
		SceneLoader.BlockProgress = false;
		GameManager.IsGameReady = true;

		yield return new WaitForSeconds(2f);
		ScreenFader.Get().NormalFadeOut();
		while (ScreenFader.Get().IsRunning())
			yield return new WaitForEndOfFrame();
		
		Singleton<InputManager>.Instance.ChangeInput(false, false, true);
		
		endWait = true;
	}
	
	void Update()
	{
		if (crawling && endWait)
		{
			transform.Translate(Vector3.up * Time.deltaTime * speed);
			
			// endCredits makes sure EndCredits starts only once.
			if(endFlag.transform.position.y > Screen.height && !endCredits)
			{
				endCredits = true;
				StartCoroutine(EndCredits());
			}

			if(Singleton<InputManager>.Instance.UICancelButtonDown())
				Exit();
		}
	}
	
	void LoadMainMenu()
	{
		//Disable input
		Singleton<InputManager>.Instance.ChangeInput(false, false, false);
		GameManager.Get().SelectSceneToLoad("Menu", SceneType.Menu, true);
	}
	
	IEnumerator EndCredits()
	{
		// Delay clears endWait before its first yield, so scrolling stops during this final
		// second.
		StartCoroutine(Delay(1));
		while (!endWait)
			yield return new WaitForEndOfFrame();		
		LoadMainMenu();
	}
	
	void Exit()
	{
		LoadMainMenu();
	}
	
	IEnumerator Delay(int time)
	{
		endWait = false;
		yield return new WaitForSeconds(time);
		endWait = true;
	}
}
