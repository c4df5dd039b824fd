using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Engine : MonoBehaviour
{
	public List<GameObject> trainPrefabs;				// Prefabs of spawnable locomotions
	public List<GameObject> rightDirectionCheckmarks;	// Checkmarks to tell us that we've chosen the right direction after the second bifurcation
	public static BezierCurve[] railPaths = null;		// The paths of all the parts of our rail (of course Unity doesn't allow multidimentional arrays)
	public List<GameObject> arrows ;					// The arrows that indicate the ongoing train direcitons
	public List<GameObject> coins ;						// The poweups
	public List<GameObject> bombs ;						// The poweups

	public Image banner;					// Main menu banner
	public Image tittle;					// Main menu title
	public Image CD3;						// 3 (For message in countdown)
	public Image CD2;						// 2 (For message in countdown)
	public Image CD1;						// 1 (For message in countdown)
	public Image CDGO;						// GO! (For final message in countdown)

	public Button playButton;			// Button that starts game
	public Button retryButton;			// Button that starts game
	public Button quitButton;			// Button that closes application
	public Button shareButton;		   	// Button that sahres game
	public Button pauseButton1;			// Button that pauses game
	public Button pauseButton2;			// Same button but for 2nd player when implemented
	public Button musicButtonPanel;		// Turns the music on or off
	public Button musicButtonInGame;		// Same but from the ingame UI
	public GameObject count;				// Panel for showing counter
	public List<Button> InputButton;	// All the rail-togglers

	public static bool isPlaying = false;	// Is the game running?
	public static bool inGame = false;		// Are we playing the game?

	public Sprite play;					// Button image when paused
	public Sprite pause;				// Button image when unpaused

	bool isProcessing;

	public Texture2D image;
	Sequence seq;

	public AudioSource track;
	public AudioSource countdown;
	public AudioSource pauseSound;
	public AudioSource goSound;
	public AudioSource menuSound1;
	public AudioSource menuSound2;
	public AudioSource playAnimSound;
	public AudioSource clickSound;

	 public AudioSource[] allAudioSources;

	string shareText = "WHAT A GREAT GAME!\n";
	string gameLink = "Get it from Play Store for free! \nhttps://play.google.com/store/apps/details?id=com.example.railsMaster";
	string subject = "RAILS MASTER";
	string imageName 	= "MyPic";

	public bool isPlayingSound = true;

	static TweenCallback j;

    // Use this for initialization
    void Start()
    {
	    // Initializations
	    Invoke("animateTittle", 0.5f);
	    // The counter panel stays hidden until the countdown begins.
	    count.SetActive(false);
	    // railPaths is static so that other scripts can read the curves without holding a
	    // reference to Engine.
	    railPaths = this.GetComponentsInChildren<BezierCurve>();
	    track.Play();
	}

    // Update is called once per frame
    void Update()
    {
	    // Debug info
	    if (isPlaying == true)
	    {
		    // Get train scripts
		    driver train1 = this.trainPrefabs[0].GetComponent<driver>();
		    // The second train sits at index 2 of trainPrefabs. Index 1 is not read anywhere in
		    // this class.
		    driver train2 = this.trainPrefabs[2].GetComponent<driver>();

		    print("INFO:\nTRAIN 0: " + train1.globalPosition + ", direction: " + train1.direction + "    " + "TRAIN 1: " + train2.globalPosition + ", direction: " + train2.direction);
	    }
    }

	// This method animates the title and the buttons with delays
	void animateTittle()
	{
		menuSound1.Play ();

		// The play sound is delayed by half a second to line up with the second step of the title
		// sequence.
		playAnimSound.PlayDelayed (0.5f);

		// First try title
		if (playButton.isActiveAndEnabled) 
		{
			// After the first round playButton has been deactivated by the countdown, so the
			// replayed menu animation punches the retry button instead.
			Sequence titleSequence = DOTween.Sequence();
			titleSequence.Append(this.tittle.transform.DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), 0.5f, 0, 0.7f));
			titleSequence.Append(this.playButton.transform.DOPunchRotation(new Vector3(10, 10, 10), 0.5f, 8, 0.7f));
		}
		else
		{
			Sequence titleSequence = DOTween.Sequence();
			titleSequence.Append(this.tittle.transform.DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), 0.5f, 0, 0.7f));
			titleSequence.Append(this.retryButton.transform.DOPunchRotation(new Vector3(10, 10, 10), 0.5f, 8, 0.7f));
		}

		// Then the rest
		seq = DOTween.Sequence();
		seq.Append(this.quitButton.transform.DOScale(new Vector3(1.3f, 1.3f, 1.3f), 0.2f));
		seq.Append(this.quitButton.transform.DOScale(new Vector3(1f, 1f, 1f), 0.2f));

		seq = DOTween.Sequence();
		seq.Append(this.shareButton.transform.DOScale(new Vector3(1.3f, 1.3f, 1.3f), 0.2f));
		seq.Append(this.shareButton.transform.DOScale(new Vector3(1f, 1f, 1f), 0.2f));

		seq = DOTween.Sequence();
		seq.Append(this.musicButtonPanel.transform.DOScale(new Vector3(1.3f, 1.3f, 1.3f), 0.2f));
		seq.Append(this.musicButtonPanel.transform.DOScale(new Vector3(1f, 1f, 1f), 0.2f));

		// And we let them interact
		this.playButton.GetComponent<Button>().interactable = true;
		this.retryButton.GetComponent<Button>().interactable = true;
		this.quitButton.GetComponent<Button>().interactable = true;
		this.shareButton.GetComponent<Button>().interactable = true;
		this.musicButtonPanel.GetComponent<Button>().interactable = true;
	}

	// Action to make countdown appear
	public void initGame()
	{
		this.fadeOutMainMenu();
		// The coroutine is started by name, so renaming initCountdown needs this string changed
		// too.
		this.StartCoroutine("initCountdown");

		if (!track.isPlaying) 
		{
			track.Play ();
		}
	}

	// Action to make the main menu appear
	public void fadeInMainMenu()
	{
		Engine.inGame = false;
		this.banner.gameObject.SetActive(true);
		this.retryButton.gameObject.SetActive(true);
		this.tittle.gameObject.SetActive(true);
		this.quitButton.gameObject.SetActive(true);
		this.shareButton.gameObject.SetActive(true);
		this.musicButtonPanel.gameObject.SetActive(true);
	
		this.tittle.DOFade(1f, 1f);
		this.banner.DOFade(1f, 1f);
		// The menu animation and the re-enabling of its buttons run only after this one-second
		// fade has finished.
		this.retryButton.GetComponent<Image>().DOFade(1f, 1f).OnComplete(animateTittle);		
	}

	// Action to make the main menu disappear
	public void fadeOutMainMenu()
	{
		// seq only refers to the last sequence built in animateTittle, the music button's pop, so
		// only that one is stopped here before the buttons shrink away.
		seq.Kill (false);
		// First we make unclickables to avoid problems
		this.playButton.GetComponent<Button>().interactable = false;
		this.retryButton.GetComponent<Button>().interactable = false;
		this.quitButton.GetComponent<Button>().interactable = false;
		this.shareButton.GetComponent<Button>().interactable = false;
		this.musicButtonPanel.GetComponent<Button>().interactable = false;
		this.retryButton.GetComponent<Button>().interactable = false;

		this.tittle.DOFade(0f, 0.3f);
		this.banner.DOFade(0f, 0.3f);
		this.playButton.GetComponent<Image>().DOFade(0f, 0.3f);
		this.retryButton.GetComponent<Image>().DOFade(0f, 0.3f);
		this.musicButtonPanel.transform.DOScale(new Vector3(0f, 0f, 0f), 0.2f);  
		this.quitButton.transform.DOScale(new Vector3(0f, 0f, 0f), 0.2f);
		// The buttons are deactivated only once the 0.2 s shrink has finished, so they vanish at
		// scale zero rather than jumping off screen.
		this.shareButton.transform.DOScale(new Vector3(0f, 0f, 0f), 0.2f).OnComplete(disableMainButtons); 
	}

	// Just the ones from the main menu
	public void disableMainButtons()
	{
		this.quitButton.gameObject.SetActive(false);
		this.shareButton.gameObject.SetActive(false);
		this.musicButtonPanel.gameObject.SetActive(false);
	}

	// Code for showing countdown animation
	public IEnumerator initCountdown()
	{
		// Wait 0.3 seconds after click
		yield return new WaitForSeconds(0.3f);
		// The in-game UI appears 0.3 s after the click, while the menu is still fading out.
		this.showUI ();  

		// Animate things and wait 1 second
		this.CD3.gameObject.SetActive(true);
		countdown.Play();
		this.CD3.rectTransform.DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), 0.8f, 0, 0.7f);
		// The one-second fade matches the one-second wait, so each number is fully transparent
		// before it is hidden.
		this.CD3.DOFade(0f, 1f);
		yield return new WaitForSeconds(1f);
		this.CD3.gameObject.SetActive(false);

		this.CD2.gameObject.SetActive(true);
		countdown.Play();
		this.CD2.rectTransform.DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), 0.8f, 0, 0.7f);
		this.CD2.DOFade(0f, 1f);
		yield return new WaitForSeconds(1f);
		this.CD2.gameObject.SetActive(false);

		this.CD1.gameObject.SetActive(true);
		countdown.Play();
		this.CD1.rectTransform.DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), 0.8f, 0, 0.7f);
		this.CD1.DOFade(0f, 1f);
		yield return new WaitForSeconds(1f);
		this.CD1.gameObject.SetActive(false);

		this.CDGO.gameObject.SetActive(true);
		goSound.Play();
		this.CDGO.rectTransform.DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), 0.8f, 0, 0.7f);
		this.CDGO.DOFade(0f, 1f);
		yield return new WaitForSeconds(1f);
		this.CDGO.gameObject.SetActive(false);

		// At the and we revert the images to fully opaque to be reused later
		this.CD1.DOFade(1f, 0f);
		this.CD2.DOFade(1f, 0f);
		this.CD3.DOFade(1f, 0f);
		this.CDGO.DOFade(1f, 0f);
		// The menu images are hidden only after GO, so they finish their 0.3 s fade first.
		this.banner.gameObject.SetActive(false);
		this.playButton.gameObject.SetActive(false);
		this.retryButton.gameObject.SetActive(false);
		this.tittle.gameObject.SetActive(false);
		// And we start the game
		isPlaying = true;
		inGame = true;

		// Train 0 always sets off half a second after GO. Train 2 follows after 3 or 6 seconds,
		// with equal chance.
		StartCoroutine(this.trainPrefabs[0].GetComponent<driver>().waitAndGoToStartPoint(0.5f, 0f));

		// Sepend train 2 but randomly
		if(Random.value < 0.5)
			StartCoroutine(this.trainPrefabs[2].GetComponent<driver>().waitAndGoToStartPoint(3f, 0f));
		else
			StartCoroutine(this.trainPrefabs[2].GetComponent<driver>().waitAndGoToStartPoint(6f, 0f));
	}

	// This method handles toggling rail switches when user clicks buttons
	public void click(int a)
	{
		// The clicked index is appended to "Rail", so button arguments must run from 1 to 8 to
		// match the rail names.
		print("Clicked"+a);
		clickSound.Play ();
		// First we locate the corresponding script in the prefab
		GameObject go = GameObject.Find("Rail"+a);
		ToggleRail script = go.GetComponent<ToggleRail>();

		// And call it for action
		script.toggleRail();
	}

	// This one disables all rails for the train to be able to change way when it pleases
	public static void disableAllRails()
	{
		// We know the base posisition track track but we dont know the toggleable ones
		int i = 1;

		// The switchable rails must exist as active objects named Rail1 to Rail8, since
		// GameObject.Find only returns active objects and the result is used without a check.
		for (i=1; i<9; i++)
		{
			// First we locate the corresponding script in the prefab
			GameObject go = GameObject.Find("Rail"+i);

			// Only rails that are currently on are toggled, so after the loop every one of the
			// eight is off, whatever state it started in.
			if(go.GetComponent<ToggleRail>().railOn)
			{
				go.GetComponent<ToggleRail>().toggleRail();
			}
		}

	}

	public void showArrow(string s)
	{
		// Set by the switch below
		GameObject go = null;

		// s must be one of the six side names. Any other value leaves go null.
		menuSound2.Play ();
		// For that position we activate the correspoding arrow
		switch (s) 
		{
		case "LeftUp":
			go = this.arrows [0];
			break;

		case "LeftMiddle":
			go = this.arrows [1];
			break;

		case "LeftDown":
			go = this.arrows [2];
			break;

		case "RightUp":
			go = this.arrows [3];
			break;

		case "RightMiddle":
			go = this.arrows [4];
			break;

		case "RightDown":
			go = this.arrows [5];
			break;
			
		}

		// And we call it
		go.GetComponent<arrowAnim>().Active();

	}

	public void drop (string s, string obj, float velocity)
	{		
		// Create list to avoid null error
		List<int> ids = new List<int> ();

		// We'll compare two components in the power class and place a bomb or a coin so it doesn't directly collide
		int randomIndex = 0 ;

		switch (s) 
		{
		case "LeftUp":
			// Each side maps to six slot indices shared by the coins and bombs lists. Slots 0 to
			// 14 are used here, and slot 15 belongs to the on-screen counter coin.
			ids = new List<int>(new int[] {7 ,8 ,10, 11, 13, 14});
			break;

		case "LeftMiddle":
			ids = new List<int>(new int[] {6 ,8 ,9, 11, 12, 14});
			break;

		case "LeftDown":
			ids = new List<int>(new int[] {6 ,7 ,9, 10, 12, 13});
			break;

		case "RightUp":
			ids = new List<int>(new int[] {1, 4 ,7 ,2, 5, 8});
			break;

		case "RightMiddle":
			ids = new List<int>(new int[] {0, 3 ,6 ,2, 5, 8});
			break;

		case "RightDown":
			ids = new List<int>(new int[] {0, 3 ,6 ,1, 4, 7});
			break;
		}

		// We cara moar about direction than position in the end for the bombs !!
		driver train1 = this.trainPrefabs[0].GetComponent<driver>();
		driver train2 = this.trainPrefabs[2].GetComponent<driver>();

		if (obj == "bomb")
		{
			// Spawn a bomb in the middle where there is nowhere to go
			bombs[7].GetComponent<bombScript>().toggleBomb(15f, 0.2f);

			// The side's default list is replaced only when train 2 is heading forward, train 1
			// started at LeftUp and train 2 is at one of the listed positions. In every other case
			// the six slots from the switch above are used.
			if (train2.direction == true) 			// We care about train 2 here not the others
			{
				if(train1.startedAt == "LeftUp")
				{
					switch (train2.globalPosition) 
					{
					case 0:
						ids = new List<int>(new int[] {6 ,7 ,8 ,9, 11, 3, 5});
						break;

					case 1:
						ids = new List<int>(new int[] {6 ,7 ,8 ,9, 11, 3, 5});
						break;

					case 2:
						ids = new List<int>(new int[] {6 ,7 ,8 ,9, 11, 3, 5});
						break;

					case 3:
						ids = new List<int>(new int[] {6 ,7 ,8 ,9, 11, 5});
						break;

					case 5:
						ids = new List<int>(new int[] {6 ,7 ,8 ,9, 11, 3});
						break;

					case 6:
						ids = new List<int>(new int[] {7 ,8 ,9, 11, 5});
						break;

					case 7:
						ids = new List<int>(new int[] {6 ,8 ,9, 11, 3, 5});
						break;
					}
				}

			}
		}

		// Randomly select one of the options (with limited list -> more coins)
		randomIndex = ids [Random.Range (0, ids.Count)];

		// And now we activate the right coin by pressing the corresponding script
		if (! coins [randomIndex].GetComponent<coinScript> ().active && ! bombs[randomIndex].GetComponent<bombScript>().active) 
		{
			// A coin or a bomb is placed only when that slot holds neither a coin nor a bomb.
			if (obj == "coin")
			{
				coins [randomIndex].GetComponent<coinScript> ().toggleCoin (20f, velocity);
			}
			else
			{
				bombs [randomIndex].GetComponent<bombScript> ().toggleBomb (15f, velocity);
			}
		}

	}


	// Code for showing counter and things
	private void showUI()
	{	
		// The coin handling and animation
		if (!coins [15].GetComponent<coinScript> ().active) {
			
			// On the first round the counter coin is brought in. Later rounds find it already
			// active and just pulse it from scale 50 back to 30.
			coins [15].GetComponent<coinScript> ().toggleCoin (30f, 0.2f); 
		} else {
			GameObject go =  GameObject.Find ("GUICoin");
			Sequence coinSequence = DOTween.Sequence();
			coinSequence.Append(go.transform.DOScale(50f, 0.3f));
			coinSequence.Append(go.transform.DOScale(30f, 0.3f));
		}

		this.count.gameObject.SetActive(true); 
		// The coin count starts from zero at every countdown.
		coinScript.resetCounter ();

		// And the UI buttons
		this.pauseButton1.transform.localScale = Vector3.zero;
		// The scale is set to zero before activation so that the pop animation grows the button
		// from nothing.
		this.pauseButton1.gameObject.SetActive(true);
		this.musicButtonInGame.transform.localScale = Vector3.zero;
		this.musicButtonInGame.gameObject.SetActive(true);

		// Sequence to make pause button appear
		Sequence buttonSequence = DOTween.Sequence();
		buttonSequence.Append(this.pauseButton1.transform.DOScale(new Vector3(1.3f, 1.3f, 1.3f), 0.2f));
		buttonSequence.Append(this.pauseButton1.transform.DOScale(new Vector3(1f, 1f, 1f), 0.2f));

		// Sequence to make music button appear
		buttonSequence = DOTween.Sequence();
		buttonSequence.Append(this.musicButtonInGame.transform.DOScale(new Vector3(1.3f, 1.3f, 1.3f), 0.2f));
		buttonSequence.Append(this.musicButtonInGame.transform.DOScale(new Vector3(1f, 1f, 1f), 0.2f));
	}

	// Used for the Pause Button
	public void togglePause()
	{
		// Pausing is ignored outside a round, so the menu cannot freeze time.
		if (Engine.inGame)
		{
			Sequence mySequence = DOTween.Sequence();

			mySequence.Append(this.pauseButton1.transform.DOScale(new Vector3(1.3f, 1.3f, 1.3f), 0.2f));
			mySequence.Append(this.pauseButton1.transform.DOScale(new Vector3(1f, 1f, 1f), 0.2f));

			if (isPlaying == true) 
			{
				// We paused so we change the sprite
				track.Pause();

				GameObject[] objs = GameObject.FindGameObjectsWithTag ("train");
				// Every object tagged train must carry a driver component, or this loop throws.
				foreach (GameObject ob in objs) {
					driver script = ob.GetComponent<driver> ();
					script.train.Pause ();
				}
				pauseSound.Play ();
				this.pauseButton1.GetComponent<Image>().sprite = play;
				// Setting timeScale to zero also halts WaitForSeconds and scaled tweens until
				// unpause sets it back to 1.
				Time.timeScale = 0;
			} else {
				// Or the reverse
				track.UnPause();
				pauseSound.Play ();
				GameObject[] objs = GameObject.FindGameObjectsWithTag ("train");
				foreach (GameObject ob in objs) {
					driver script = ob.GetComponent<driver> ();
					script.train.UnPause ();
				}

				this.pauseButton1.GetComponent<Image>().sprite = pause;
				Time.timeScale = 1;
			}

			// isPlaying is the pause flag. Update reads it too, so debug output stops while
			// paused.
			isPlaying = !isPlaying;
		}

	}


	// Quits the application. Note that we have a pause as we need time for the sequence to start
	public void quitGame()
	{
		// Play sonuds
		menuSound2.Play ();
		// Had to add a pause so the button animation has time to start
		Sequence mySequence = DOTween.Sequence();
		mySequence.Append(this.quitButton.transform.DOScale(new Vector3(1.3f, 1.3f, 1.3f), 0.2f));
		// The application quits only when the 0.4 s button pop has finished.
		mySequence.Append(this.quitButton.transform.DOScale(new Vector3(1f, 1f, 1f), 0.2f)).OnComplete(Application.Quit);
	}

	// Pauses the audio
	public void toggleAudio()
	{
		// Play sound
		menuSound2.Play ();

		// Sequence
		Sequence mySequence = DOTween.Sequence();
		mySequence.Append(this.musicButtonPanel.transform.DOScale(new Vector3(1.3f, 1.3f, 1.3f), 0.2f));
		mySequence.Append(this.musicButtonPanel.transform.DOScale(new Vector3(1f, 1f, 1f), 0.2f));

		if (isPlayingSound == true) 
		{
			// We paused so we mute
			AudioSource[] allAudioSources = FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
			// Only active audio sources are found, and setting volume to 0 or 1 replaces any
			// individual volume they had.
			foreach (AudioSource audioS in allAudioSources)
			{
				audioS.volume = 0.0f;
			}

		} else {
			// Or the reverse
			AudioSource[] allAudioSources = FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
			foreach (AudioSource audioS in allAudioSources)
			{
				audioS.volume = 1.0f;
			}

		}
		// And toggle play state
		isPlayingSound = !isPlayingSound;
	}

	// Pauses the audio
	public void toggleAudio2()
	{
		// Play sound
		menuSound2.Play ();

		// Seuence
		Sequence mySequence = DOTween.Sequence();
		mySequence.Append(this.musicButtonInGame.transform.DOScale(new Vector3(1.3f, 1.3f, 1.3f), 0.2f));
		mySequence.Append(this.musicButtonInGame.transform.DOScale(new Vector3(1f, 1f, 1f), 0.2f));

		// Both music buttons flip the same isPlayingSound, so muting from one and unmuting from
		// the other stays consistent.
		if (isPlayingSound == true) 
		{
			// We paused so we mute
			AudioSource[] allAudioSources = FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
			foreach (AudioSource audioS in allAudioSources)
			{
				audioS.volume = 0.0f;
			}

		} else {
			// Or the reverse
			AudioSource[] allAudioSources = FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
			foreach (AudioSource audioS in allAudioSources)
			{
				audioS.volume = 1.0f;
			}

		}
		// And toggle play state
		isPlayingSound = !isPlayingSound;
	}

	public static void share(string imageFileName, string subject, string title, string message)
	{
		// The AndroidJava classes work only in an Android player, so sharing does nothing useful
		// on other platforms.
		AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
		AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
		intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
		intentObject.Call<AndroidJavaObject>("setType", "image/*");
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TITLE"), title);
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), message);


		//attach visual part (picture)
		AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
		AndroidJavaObject fileObject = new AndroidJavaObject("java.io.File", imageFileName);
		AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("fromFile", fileObject);
		bool fileExist = fileObject.Call<bool>("exists");
		Debug.Log("File exist : " + fileExist);
		if (fileExist) {
			intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
		}


		AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");

		// The ACTION_SEND intent is started from Unity's current activity, and the system chooses
		// which app receives it.
		currentActivity.Call("startActivity", intentObject);

	}

	public void shareImage()
	{
		// The path must match where CaptureScreenshot stores a bare file name on the device, which
		// is persistentDataPath.
		string path = Application.persistentDataPath+"/Bla.png";
		// The screenshot is written at the end of the frame, so the last one is removed first and
		// the share waits for the new one.
		File.Delete(path);
		Application.CaptureScreenshot("Bla.png");
		StartCoroutine(shareWhenCaptured(path));

		Sequence mySequence = DOTween.Sequence();
		mySequence.Append(this.shareButton.transform.DOScale(new Vector3(1.3f, 1.3f, 1.3f), 0.2f));
		mySequence.Append(this.shareButton.transform.DOScale(new Vector3(1f, 1f, 1f), 0.2f));
	}

	// Shares once the screenshot is there; after 60 frames without it the text is sent alone.
	IEnumerator shareWhenCaptured(string path)
	{
		for (int frames = 0; frames < 60 && !File.Exists(path); frames++)
			yield return null;
		share (path, "Can you beat me?", "RAILS MASTER", shareText+gameLink);
	}
}
