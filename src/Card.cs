/*
 * Holds one playing card's number, value, suit and face texture.
 */
using UnityEngine;

public class Card : MonoBehaviour {
	public int number;
	public string cvalue;
	public string suit;
	public Texture2D cardTexture;	
}
