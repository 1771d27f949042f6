using UnityEngine;

// a trap left behind by a diamonds card: whoever runs into it is hurt, and the damage is credited to trapOwner
public class TrapScript : MonoBehaviour {
	public PlayerControl trapOwner;
}
