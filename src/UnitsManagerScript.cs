/*
 * Serializable data classes let the inspector fill UnitsManagerScript.UnitList with named units,
 * each holding a prefab plus named arrays of animation clips and materials.
 */
using UnityEngine;
using System;

[System.Serializable]
public class AnimationList
{
    public string Name;
    public AnimationClip clip; //pour les animations simples (une couche uniquement)
}

[System.Serializable]
public class MaterialList
{
    public string Name;
    public Material material;      
}

[System.Serializable]
public class Unit
{
    public string Name;    
    public GameObject PrefabGO;
    public AnimationList[] Anims;
    public MaterialList[] Materials;
}

public class UnitsManagerScript : MonoBehaviour {
    
    /// <summary>
    /// Filled in the inspector; this script holds the data only and runs no logic on it.
    /// </summary>
    public Unit[] UnitList;

}
