/*
 * Drives the level start panel. Each enable slides it in, shows the level number, animates up to
 * three stars, loads equipment counts from PlayerPrefs and may start the upgrade tutorial. Play
 * starts a timed scene load behind a loading overlay, choosing the scene by level, and is blocked
 * while the upgrade tutorial is active. Closed shrinks the panel, parks it off-screen and
 * deactivates it, so the next enable replays the entrance. Facebook login state decides which
 * buttons show and whether a score is posted.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelScreen : MonoBehaviour
{
	[SerializeField]
	private Text txtLevel;

	[SerializeField]
	private GameObject loading;

	public Image blue;

	[SerializeField]
	private int scene = 2;

	[SerializeField]
	private GameObject[] wave;

	public GameObject buttonUpgrade;

	public GameObject lockUpgrade;

	private bool loadScene;

	/// <summary>
	/// Set elsewhere before the panel is enabled. Only 1, 2 or 3 light stars; any other value
	/// leaves all three blank.
	/// </summary>
	public static int numberStar;

	public GameObject[] star;

	public GameObject _FBFunctions;

	public GameObject btnFacebook;

	public AudioSource audio;

	public static LevelScreen instance;

	public GameObject highScores;

	/// <summary>
	/// The high-score object shows only when the isLoginFB key exists. Awake runs once, so this is
	/// checked only once per object.
	/// </summary>
	private void Awake()
	{
		if (PlayerPrefs.HasKey("isLoginFB"))
		{
			this.highScores.SetActive(true);
		}
		else
		{
			this.highScores.SetActive(false);
		}
	}

	private void OnEnable()
	{
		LevelScreen.instance = this;
		this.updateGraphicsButtonFacebook();
		this.txtLevel.text = "LEVEL " + GameSetting.Num_Levels;
		this.audio.volume = SettingSoundMusic.volumSound;
		this.blue.enabled = true;
		// The upgrade button shows once the TutorialUpgrade key is saved, or on level 5 where that
		// tutorial runs. lockUpgrade is hidden in both branches.
		if (PlayerPrefs.HasKey("TutorialUpgrade") || GameSetting.Num_Levels == 5)
		{
			this.lockUpgrade.SetActive(false);
			this.buttonUpgrade.SetActive(true);
		}
		else
		{
			this.lockUpgrade.SetActive(false);
			this.buttonUpgrade.SetActive(false);
		}
		// Entrance: moves to x 100, overshoots back to -40, then settles at 0, about 0.75 s in
		// total. The Facebook object is enabled as the last step starts, and a score is posted
		// only if the isLoginFB key exists.
		LeanTween.moveLocalX(base.gameObject, 100f, 0.3f).setEase(LeanTweenType.easeOutExpo).setOnComplete(delegate
		{
			LeanTween.moveLocalX(base.gameObject, -40f, 0.25f).setEase(LeanTweenType.easeOutExpo).setOnComplete(delegate
			{
				LeanTween.moveLocalX(base.gameObject, 0f, 0.2f).setEase(LeanTweenType.easeOutExpo);
				this._FBFunctions.SetActive(true);
				if (PlayerPrefs.HasKey("isLoginFB"))
				{
					this._FBFunctions.GetComponent<GS.FBManager>().PostScore();
				}
			});
		});
		// All stars are reset to the blank sprite first, so a previous visit's stars do not
		// remain. The coroutines then light them at 0.5, 0.85 and 1.2 s.
		this.star[0].GetComponent<Image>().sprite = Resources.Load<Sprite>("Star/tran");
		this.star[1].GetComponent<Image>().sprite = Resources.Load<Sprite>("Star/tran");
		this.star[2].GetComponent<Image>().sprite = Resources.Load<Sprite>("Star/tran");
		if (LevelScreen.numberStar == 1)
		{
			base.StartCoroutine(this.star1());
		}
		else if (LevelScreen.numberStar == 2)
		{
			base.StartCoroutine(this.star1());
			base.StartCoroutine(this.star2());
		}
		else if (LevelScreen.numberStar == 3)
		{
			base.StartCoroutine(this.star1());
			base.StartCoroutine(this.star2());
			base.StartCoroutine(this.star3());
		}
		// Levels below 31 and levels from 31 on keep separate equipment counts under different
		// keys, each defaulting to 1.
		if (GameSetting.Num_Levels < 31)
		{
			GameSetting.Round_Pan_Num = PlayerPrefsX.GetInt("Pan1", 1);
			GameSetting.Dish_Bugger_Num = PlayerPrefsX.GetInt("Disk1", 1);
			GameSetting.Square_Pan_Num = PlayerPrefsX.GetInt("Pan2", 1);
			GameSetting.Dish_Hotdog_Num = PlayerPrefsX.GetInt("Disk2", 1);
		}
		else
		{
			GameSetting.Round_Pan_Num = PlayerPrefsX.GetInt("Pan1Up", 1);
			GameSetting.Dish_Bugger_Num = PlayerPrefsX.GetInt("Disk1Up", 1);
			GameSetting.Square_Pan_Num = PlayerPrefsX.GetInt("Pan2Up", 1);
			GameSetting.Dish_Hotdog_Num = PlayerPrefsX.GetInt("Disk2Up", 1);
		}
		// On level 5 without the saved TutorialUpgrade key, the flag blocks Play and step 4 of the
		// map tutorial starts after 0.8 s.
		if (!PlayerPrefs.HasKey("TutorialUpgrade") && GameSetting.Num_Levels == 5)
		{
			TutorialUpgrade.isTutorial = true;
			base.StartCoroutine(this.CircleTutorialUpgrade());
		}
		else
		{
			TutorialUpgrade.isTutorial = false;
		}
	}

	/// <summary>
	/// Start runs once, after the first OnEnable. Until TutorialMap1 is saved, step 3 of the map
	/// tutorial is shown after 0.8 s.
	/// </summary>
	private void Start()
	{
		if (!PlayerPrefs.HasKey("TutorialMap1"))
		{
			base.StartCoroutine(this.CircleAnimation());
		}
	}

	private IEnumerator CircleAnimation()
	{
		yield return new WaitForSeconds(0.8f);
		TutorialMap.instance.SetStep(3);
	}

	private IEnumerator CircleTutorialUpgrade()
	{
		yield return new WaitForSeconds(0.8f);
		TutorialMap.instance.SetStep(4);
	}

	public void Closed()
	{
		this._FBFunctions.SetActive(false);
		this.blue.enabled = false;
		// Estimated time lets the shrink run even when the time scale is zero. On completion the
		// panel moves to x -1024 with its scale restored, so the next OnEnable tween starts
		// off-screen at full size.
		LeanTween.scale(base.gameObject, Vector3.zero, 0.3f).setUseEstimatedTime(true).setEase(LeanTweenType.easeInBack).setOnComplete(delegate
		{
			base.transform.localPosition = new Vector3(-1024f, 0f, 0f);
			base.transform.localScale = Vector3.one;
			base.gameObject.SetActive(false);
		});
		SoundManager.instance.SoundButtonClosed();
	}

	public void LoginFBFunctions()
	{
		SoundManager.instance.SoundButtonClick();
	}

	/// <summary>
	/// Loads build index 2 directly, with no overlay or delay.
	/// </summary>
	public void afterLoading()
	{
		SceneManager.LoadScene(2);
		SoundManager.instance.SoundButtonClick();
	}

	/// <summary>
	/// Waits the given whole seconds, then loads asynchronously and polls each frame until done.
	/// The coroutine runs on this component, so deactivating the panel before the wait ends stops
	/// it.
	/// </summary>
	private IEnumerator LoadNewScene(int time, int idScene)
	{
		yield return new WaitForSeconds(time);
		AsyncOperation async = SceneManager.LoadSceneAsync(idScene);
		while (!async.isDone)
		{
			yield return null;
		}
	}

	/// <summary>
	/// The load coroutine starts first. Then a Loading prefab from Resources is parented under the
	/// given transform, centered and scaled to 1, and the animation on its Animlogo child begins.
	/// </summary>
	public void loadingDay(Transform transform, int timeAnimation, int nextScene)
	{
		base.StartCoroutine(this.LoadNewScene(timeAnimation, nextScene));
		GameObject loadingOverlay = UnityEngine.Object.Instantiate(Resources.Load("Loading") as GameObject);
		loadingOverlay.transform.SetParent(transform);
		loadingOverlay.transform.localPosition = Vector3.zero;
		loadingOverlay.transform.localScale = Vector3.one;
		loadingOverlay.transform.FindChild("Animlogo").GetComponent<LoadingAnimation>().Animation();
	}

	/// <summary>
	/// The button sound plays even when the tutorial flag blocks the rest. Levels below 31 load
	/// scene 3 and others load scene 6, each after 3 s. Saving TutorialMap1 stops Start from
	/// showing the map tutorial step again.
	/// </summary>
	public void Play()
	{
		SoundManager.instance.Sound_ButtonPlay();
		if (TutorialUpgrade.isTutorial)
		{
			return;
		}
		if (!PlayerPrefs.HasKey("TutorialMap1"))
		{
			PlayerPrefs.SetInt("TutorialMap1", 1);
		}
		if (GameSetting.Num_Levels < 31)
		{
			this.loadingDay(base.transform.root, 3, 3);
		}
		else
		{
			this.loadingDay(base.transform.root, 3, 6);
		}
		// Each wave entry is null-checked, but the array itself needs at least three elements.
		if (this.wave[0])
		{
			this.wave[0].SetActive(false);
		}
		if (this.wave[1])
		{
			this.wave[1].SetActive(false);
		}
		if (this.wave[2])
		{
			this.wave[2].SetActive(false);
		}
	}

	/// <summary>
	/// Swaps in the filled sprite, then scales up to 1.5 and back to 1 over 0.35 s. star2 and star3
	/// repeat this with longer delays.
	/// </summary>
	private IEnumerator star1()
	{
		yield return new WaitForSeconds(0.5f);
		this.star[0].GetComponent<Image>().sprite = Resources.Load<Sprite>("Star/star-level");
		LeanTween.scale(this.star[0], new Vector3(1.5f, 1.5f, 1f), 0.2f).setOnComplete(delegate
		{
			LeanTween.scale(this.star[0], Vector3.one, 0.15f);
		});
	}

	private IEnumerator star2()
	{
		yield return new WaitForSeconds(0.85f);
		this.star[1].GetComponent<Image>().sprite = Resources.Load<Sprite>("Star/star-level");
		LeanTween.scale(this.star[1], new Vector3(1.5f, 1.5f, 1f), 0.2f).setOnComplete(delegate
		{
			LeanTween.scale(this.star[1], Vector3.one, 0.15f);
		});
	}

	private IEnumerator star3()
	{
		yield return new WaitForSeconds(1.2f);
		this.star[2].GetComponent<Image>().sprite = Resources.Load<Sprite>("Star/star-level");
		LeanTween.scale(this.star[2], new Vector3(1.5f, 1.5f, 1f), 0.2f).setOnComplete(delegate
		{
			LeanTween.scale(this.star[2], Vector3.one, 0.15f);
		});
	}

	private void Update()
	{
	}

	/// <summary>
	/// Uses the live Facebook SDK login state, unlike Awake and OnEnable, which check the saved
	/// isLoginFB key.
	/// </summary>
	private void updateGraphicsButtonFacebook()
	{
		if (Facebook.Unity.FB.IsLoggedIn)
		{
			this.btnFacebook.SetActive(false);
		}
		else
		{
			this.btnFacebook.SetActive(true);
		}
	}
}
