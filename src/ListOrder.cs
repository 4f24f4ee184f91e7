/*
 * Holds order data for one object and clears its checkCus flag on every enable; instance points at
 * the last one awakened.
 */
using UnityEngine;

public class ListOrder : MonoBehaviour
{
	public static ListOrder instance = null;

	public GameObject Coins;

	public int OrderID;

	public int[] idFood;

	public bool checkCus;

	private void Awake()
	{
		ListOrder.instance = this;
	}

	private void OnEnable()
	{
		this.checkCus = false;
	}
}
