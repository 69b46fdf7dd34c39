/*
 * Deletes the tuning items' saved keys "1_slot" to "28_slot" for one slot, and has each listed
 * item update itself.
 */
using UnityEngine;

public class MenuControl : MonoBehaviour
{
	// the tuning shop items (objects named 1..28)
	public isBought[] items;

	public void ResetItmesToNotBought(int slot)
	{
		for (int i = 1; i <= 28; i++)
		{
			PlayerPrefs.DeleteKey(i + "_" + slot);
		}
	}

	public void updateReference()
	{
		foreach (isBought item in items)
		{
			item.updateStat();
		}
	}
}
