/*
 * Opens an external shop web page in the system browser when SendToShop is invoked.
 */
using UnityEngine;
using UnityEngine.UI;
using GameAnalyticsSDK;

public class RealShopManager: MonoBehaviour
{
    public void SendToShop()
    {
        Application.OpenURL("https://teespring.com/stores/example-store");

    }

    void Start()
    {

    }

    void Update()
    {

    }
}
