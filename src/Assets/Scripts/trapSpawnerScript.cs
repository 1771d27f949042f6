using UnityEngine;

// placerar ut alla traps i scenen så de är synliga
public class trapSpawnerScript : MonoBehaviour {

    int spawnWait = 30; // tid innan alla traps spawnar

    public GameObject trapPrefab; // det objekt som spawnas (prefab)
    public PlayerControl trapOwner; // vem som ska få äran av att ha spawnat trapsen

    void FixedUpdate() {

        spawnWait--;

        // This is true only on the 30th fixed step. The spawner then destroys itself, so each
        // spawner creates one trap.
        if (spawnWait == 0) {
            // spawna traps
            GameObject spawn = (GameObject)Instantiate(trapPrefab); // skapa (instansiera) en kopia av trap-objektet och lagra
            spawn.transform.position = transform.position; // placera trap-kopian på den här positionen
            spawn.transform.eulerAngles = new Vector3(Random.Range(0, 360), Random.Range(0, 360), Random.Range(0, 360)); // slumpa trap-objekts rotation
            // The prefab must carry a TrapScript, or this line throws.
            spawn.GetComponent<TrapScript>().trapOwner = trapOwner; // sätt trapOwner

            // spawned trap ska ha trapOwner
            Destroy(gameObject);
        }
    }
}
