using UnityEngine;
using UnityEngine.SceneManagement;

public class GameLost : MonoBehaviour
{
	public static GameLost intance;

	private void Awake()
	{
		GameLost.intance = this;
	}

	public void BackMap()
	{
		SceneManager.LoadScene(2);
	}
}
