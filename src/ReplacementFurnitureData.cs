/*
 * Pairs a furniture name with its replacement skin names, as lists JsonUtility can serialize.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class ReplacementFurnitureData 
{
    public List<ReplacementItem> replacementItems;
}
[Serializable]
public class ReplacementItem
{
    public string Name;
    public List<string> ReplacementName;
}
