/*
 * SetStep activates the pointer at that index and hides the rest; an index outside the array hides
 * them all.
 */
using UnityEngine;

public class TutorialMap : MonoBehaviour
{
	public static TutorialMap instance;

	public GameObject[] pointers;

	private void Awake()
	{
		TutorialMap.instance = this;
	}

	public void SetStep(int step)
	{
		for (int i = 0; i < this.pointers.Length; i++)
		{
			this.pointers[i].SetActive(i == step);
		}
	}
}
