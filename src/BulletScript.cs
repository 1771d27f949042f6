/*
 * Moves a fired bullet each physics step at a growing speed and sweeps a ray over the distance it
 * just travelled, with the shooter's own layer left out of the mask. On a hit it finds the
 * shooter's PlayerControl and reports damage to MasterScript if a player layer was struck. It then
 * requests a shockwave at the hit point and destroys itself.
 */
using UnityEngine;

public class BulletScript : MonoBehaviour {

	public Vector3 shootDirection;
	public int bulletOwner;
	private float speed = 0.01f;

	// Use this for initialization
	void Start () {
		// Normalized so that speed alone sets the step length, and the bullet faces along its
		// path.
		shootDirection.Normalize();
		transform.LookAt(transform.position + shootDirection);


	}
	
	// Update is called once per frame
	void FixedUpdate () {
		// Speed grows before the move, so the first step is 0.03 units, the next 0.05, and so on.
		speed += 0.02f;
		Vector3 oldPos = transform.position;
		transform.position += shootDirection * speed;
		transform.Rotate(0, 0, 4);
		
		// Casting from the old position to the new one covers the whole step, so a collider lying
		// between the two positions is still found.
		Ray pewRay = new Ray(oldPos, transform.position - oldPos);
		RaycastHit hit = new RaycastHit();
		float distance = Vector3.Distance(oldPos, transform.position);
		
		// Layers 0 and 8 to 12. Owner n drops layer 7+n, and any owner value outside 1 to 5 keeps
		// all six layers.
		int collisionLayer = (1<<0) | (1<<8) | (1<<9) | (1<<10) | (1<<11) | (1<<12);
		
		
		switch (bulletOwner) {
		case 1:
			collisionLayer = (1<<0) | (1<<9) | (1<<10) | (1<<11) | (1<<12);
			break;
		case 2:
			collisionLayer = (1<<0) | (1<<8) | (1<<10) | (1<<11) | (1<<12);
			break;
		case 3:
			collisionLayer = (1<<0) | (1<<8) | (1<<9) | (1<<11) | (1<<12);
			break;
		case 4:
			collisionLayer = (1<<0) | (1<<8) | (1<<9) | (1<<10) | (1<<12);
			break;
		case 5:
			collisionLayer = (1<<0) | (1<<8) | (1<<9) | (1<<10) | (1<<11);
			break;
		}
		

		
		if (Physics.Raycast (pewRay, out hit, distance, collisionLayer)) { 
		
			PlayerControl thisPlayer = new PlayerControl();
			
			switch(bulletOwner){
			case 1:
			thisPlayer = GameObject.Find("PlayerControl_1").GetComponent<PlayerControl>();
			break;
			case 2:
			thisPlayer = GameObject.Find("PlayerControl_2").GetComponent<PlayerControl>();
			break;
			case 3:
			thisPlayer = GameObject.Find("PlayerControl_3").GetComponent<PlayerControl>();
			break;
			case 4:
			thisPlayer = GameObject.Find("PlayerControl_4").GetComponent<PlayerControl>();
			break;
			case 5:
			thisPlayer = GameObject.Find("PlayerControl_5").GetComponent<PlayerControl>();
			break;
			}
			
			
			
			// Layers 8 to 12 map to enemy index 0 to 4, and a layer 0 hit only gets the shockwave.
			if (hit.collider.gameObject.layer != 0) {
				int enemyNum = 0;
				if (hit.collider.gameObject.layer == 8) enemyNum = 0;
				if (hit.collider.gameObject.layer == 9) enemyNum = 1;
				if (hit.collider.gameObject.layer == 10) enemyNum = 2;
				if (hit.collider.gameObject.layer == 11) enemyNum = 3;
				if (hit.collider.gameObject.layer == 12) enemyNum = 4;

				GameObject.Find("_MasterObj").GetComponent<MasterScript>().BulletDamage(enemyNum, thisPlayer);
			
			}
			GameObject.Find("_MasterObj").GetComponent<MasterScript>().MakeShockwave(hit.point, thisPlayer, 5.0f, 5);
			
		
		
			Destroy(gameObject);
		
		}

	}
}
