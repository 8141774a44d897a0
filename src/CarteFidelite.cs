/*
 * The loyalty card of the profile's fidelity tab. Display shows the login days counted on the
 * account's card: the number of days in its label and one stamp per day, the first stamps lit.
 */
using System.Collections.Generic;
using TELVOVIO.Engine;
using UnityEngine;

public class CarteFidelite : MonoBehaviour
{
	public Profile profile;
	public GameObject container;
	public UILabel daysLabel;
	public List<GameObject> stamps = new List<GameObject>();

	public void Display()
	{
		int compteur = AccountManager.Instance.userAccount.compteurCarteFidelite;
		if (daysLabel != null)
		{
			daysLabel.text = compteur.ToString();
		}
		for (int i = 0; i < stamps.Count; i++)
		{
			stamps[i].SetActive(i < compteur);
		}
	}
}
