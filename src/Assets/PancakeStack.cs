/*
 * Defender with an empty FixedUpdate, so it does no scanning itself. It only absorbs damage until
 * it is removed at zero health.
 */
using UnityEngine;

public class PancakeStack : Unit {
    private void FixedUpdate()
    {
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
}
