/*
 * Awake stores the latest instance statically; BackMap loads build index 2.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameLost : MonoBehaviour
{
	public static GameLost instance;

	private void Awake()
	{
		GameLost.instance = this;
	}

	public void BackMap()
	{
		SceneManager.LoadScene(2);
	}
}
