/*
 * A click follows the manager's mode: delete mode, checked first, removes this tile's unit, and
 * purchase mode places and pays for a copy of the chosen unit; each mode clears once used.
 */
using UnityEngine;

public class Tile : MonoBehaviour {
	public bool isOccupied;
	private GameObject unit;
	private GameManager gm;

	void Start() {
		gm = GameObject.FindGameObjectWithTag("GM").GetComponent<GameManager>();
	}

	public void Clicked() {
		if (gm.deletingUnit && isOccupied) {
			Destroy(unit);
			isOccupied = false;
			gm.deletingUnit = false;
		} else if (gm.purchasingUnit && !isOccupied) {
			unit = Instantiate(gm.toPlace);
			unit.transform.SetParent(transform, false);
			unit.GetComponent<Unit>().parentTile = this;
			isOccupied = true;
			gm.purchasingUnit = false;
			gm.Purchase();
		}
	}
}
