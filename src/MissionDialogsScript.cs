/*
 * Holds an inspector-filled array of dialog lines and keeps this component alive across scene
 * loads.
 */
using UnityEngine;

[System.Serializable]
public class DialogLine
{
    public string DialogID;
    public string CharacterAsset;
    public string CharacterName;
    public string TextLine;
}

public class MissionDialogsScript : MonoBehaviour
{
    public DialogLine[] dialogline;

	void Awake()
	{
		DontDestroyOnLoad(this);
    } //Awake
} //MissionDialogsScript
