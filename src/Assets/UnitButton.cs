/*
 * A click arms the manager to buy this unit at this cost; CanPurchase enables the button only
 * while resources cover the cost.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnitButton : MonoBehaviour {
	public GameObject unit;
	public int cost;
	private GameManager gm;

	void Start() {
		gm = GameObject.FindGameObjectWithTag("GM").GetComponent<GameManager>();
		CanPurchase();
	}

	public void Clicked() {
		gm.toPlace = unit;
		gm.purchaseAmount = cost;
		gm.purchasingUnit = true;
	}

	public void CanPurchase() {
		GetComponent<Button>().interactable = gm.resources >= cost;
	}
}
