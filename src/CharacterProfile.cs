/*
 * Holds a character's name, three colours and a model type.
 */
using UnityEngine;

public class CharacterProfile : MonoBehaviour {
	public string charaName;
	public Color colour1;
	public Color colour2;
	public Color colour3;
	public int modelType;
}
