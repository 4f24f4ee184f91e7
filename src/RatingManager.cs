/*
 * Shows a rate-the-game prompt whose text and gem/coin reward are chosen on each enable. Rating
 * grants the reward, opens the store page and records that the game was rated. Both ways of
 * closing shrink the panel away and hand back to the win screen when it is showing.
 */
using System.Collections.Generic;
using GameAnalyticsSDK;
using PlistCS;
using UnityEngine;
using UnityEngine.UI;

public class RatingManager : MonoBehaviour
{
    /// <summary>
    /// Static switch read in OnEnable; when set, the prompt uses the stand text and gives no
    /// reward.
    /// </summary>
    public static bool showRateStand;
    public Text TextRate;
    public int numberAddCoin;
    public int NumberAddGem;

    void OnEnable()
    {
        if (showRateStand)
        {
            TextRate.text = PlayerPrefs.GetString("rateTextStand");
            NumberAddGem = 0;
            numberAddCoin = 0;
        }
        else
        {
            TextRate.text = PlayerPrefs.GetString("rateText");
            // Reward amounts come from a plist stored as a string in PlayerPrefs; int.Parse throws
            // if a value is not an integer.
            Dictionary<string, object> dict = (Dictionary<string, object>) Plist.readPlistSource(PlayerPrefs.GetString("KEY_CONTENT_PLIST"));
            NumberAddGem =int.Parse( dict["numberGemReward"].ToString());
            numberAddCoin = int.Parse(dict["numberCoinReward"].ToString());
        }

    }

    void Start()
    {
    }

    void Update()
    {
        
    }

    public void closeRate()
    {
        LeanTween.scale(gameObject, Vector3.zero, 0.2f).setUseEstimatedTime(true).setEase(LeanTweenType.easeInBack).setOnComplete((() =>
        {
            gameObject.SetActive(false);
        }));
        // Hands control back to GameWin only while the win panel is active in the hierarchy.
        if (GameManage.instance && GameManage.instance._gameWin.activeInHierarchy)
        {
            GameManage.instance.GameWin();
        }
        
    }

    public void SendRate()
    {
        GameConstan.AddGem(NumberAddGem);
        GameConstan.AddCoin(numberAddCoin);
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.app");
        
        // Persisted flag recording that the player has rated.
        PlayerPrefs.SetInt("isAlreadyRateGame",1);
        LeanTween.scale(gameObject, Vector3.zero, 0.2f).setUseEstimatedTime(true).setEase(LeanTweenType.easeInBack).setOnComplete((() =>
        {
            gameObject.SetActive(false);
        }));
        SoundManager.instance.SoundButtonClosed();
        if (GameManage.instance && GameManage.instance._gameWin.activeInHierarchy)
        {
            GameManage.instance.GameWin();
        }
    }
}
