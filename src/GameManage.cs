/*
 * Awake keeps the latest instance statically; GameWin shows the win panel and logs "GameWin".
 */
using UnityEngine;

public class GameManage : MonoBehaviour
{
	public static GameManage instance;

	public GameObject _gameWin;

	public GameObject _gameLose;

	private void Awake()
	{
		GameManage.instance = this;
	}

	public void GameWin()
	{
		this._gameWin.SetActive(true);
		UnityEngine.Debug.Log("GameWin");
	}
}
