/*
 * Holds one guidance step read from the Guidance JSON: its kind as text, the parsed enum and the
 * text shown.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GuidanceData
{
    public string GuidanceKind;
    public GuidanceKind kind;
    public string Content;
    public void OnAfterDeserialize()
    {
        // Enum.Parse is case-sensitive and throws when the name matches no member.
        this.kind = (GuidanceKind)System.Enum.Parse(typeof(GuidanceKind),this.GuidanceKind);   //将字符串类型转化为对应枚举的类型

    }
}
public class GuidanceDatas
{
   public List<GuidanceData> guidances;
}
 public enum GuidanceKind { 
        MainPlot,
        MainGuidance,
        GameGuidance,
        MainUIGuidance
    }
