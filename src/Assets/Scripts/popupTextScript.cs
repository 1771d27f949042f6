using UnityEngine;

// gererar textet som poppar upp när paddlarna träffer något
public class popupTextScript : MonoBehaviour {

    int life = 20; // hur länge textet finns kvar så att det inte ligger här tills jorden går under

    void FixedUpdate() {

        transform.position += Vector3.up * .04f; // flytta upp textobjektet i scenen
        // Destruction waits until life drops below zero, so the text lasts 21 fixed steps and
        // rises 0.84 units.
        life--; // minska objektets livstid

        // om livstid = 0 så ska objektet förstöras
        if (life < 0) {
            Destroy(gameObject);
        }
    }
}
