/*
 * Close-range defender that detonates. When a tagged collider is within one unit, it plays
 * UrchinBoom, and half a second later it deals the target damage equal to its current health, then
 * removes itself and frees its tile.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Urchin : Unit {
    void FixedUpdate()
    {
        Debug.DrawRay(transform.position, Vector3.right);
        RaycastHit2D hit = Physics2D.Raycast(transform.position, Vector2.right, 1f, mask); // First hit logic
        if (hit.collider != null && !attacked && hit.collider.gameObject.tag != "Untagged") {
			anim.SetBool("attacking", true);
			attacked = true;
			StartCoroutine(AttackAnim(hit.collider));
        }
    }
	
	void Update() {
        if (currentHealth <= 0) {
            DestroyObject();
        }
    }
	
	
	
	public void Damaged(int damage) {
        currentHealth -= damage;
		
		if (currentHealth <= 0) {
            DestroyObject();
		}
		
		healthBar.value = (float)currentHealth / health;
    }
	
	IEnumerator AttackAnim(Collider2D col) {
        anim.Play("UrchinBoom");
		yield return new WaitForSeconds(.5f);
		// A destroyed target compares equal to null under Unity's overloaded ==, so this skips a
		// target that died during the delay.
		if (col != null) col.gameObject.GetComponent<Enemy>().Damaged(col.gameObject.GetComponent<Enemy>().currentHealth);
		DestroyObject();
	}
}
