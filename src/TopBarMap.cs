/*
 * updateHeart shows the saved Heart count in its label, or 0 if none is saved; Awake records the
 * instance statically.
 */
using UnityEngine;
using UnityEngine.UI;

public class TopBarMap : MonoBehaviour
{
	public static TopBarMap instance;

	public Text txtHeart;

	private void Awake()
	{
		TopBarMap.instance = this;
	}

	public void updateHeart()
	{
		this.txtHeart.text = PlayerPrefs.GetInt("Heart").ToString();
	}
}
