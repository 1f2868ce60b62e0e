/*
 * Projectile fired by Unit. It flies right at 5 units per second and is destroyed after one
 * second, which is about five units of travel, or on reaching an OOB marker.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RayProjectile : MonoBehaviour
{
	public Collider2D enemyCol;
	public int damage;
	private GameManager gm;
    // Start is called before the first frame update
    void Start()
    {
		gm = GameObject.FindGameObjectWithTag("GM").GetComponent<GameManager>();
        StartCoroutine(ScaleDown(1f));
    }

    void FixedUpdate()
    {
        transform.position = new Vector3(transform.position.x + Time.deltaTime * 5.0f, transform.position.y, transform.position.z);
    }
	
	void OnTriggerEnter2D(Collider2D col) {
		if (col.gameObject.tag == "Attacker") {
			// It does not destroy itself on a hit, so it can damage every attacker it passes
			// through.
			col.gameObject.GetComponent<Enemy>().Damaged(damage);
		}
		
		if (col.gameObject.tag == "OOB") {
			Destroy(this.gameObject);
		}
	}

    IEnumerator ScaleDown(float time) {
        yield return new WaitForSeconds(time);
        Destroy(this.gameObject);
    }
}
