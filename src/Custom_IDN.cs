using UnityEngine;

/// <summary>
/// Store product ids and the store page link, made from this app's identifier.
/// </summary>
public class Custom_IDN
{
    static string ProductPrefix
    {
        get { return Application.identifier.ToLowerInvariant() + "."; }
    }

    // [0] ten lives
    public static string[] ConsumableProductIDs_Google
    {
        get { return new string[] { ProductPrefix + "lives10" }; }
    }

    // [0] remove ads, [1] the special pack
    public static string[] NonConsumableProductIDs_Google
    {
        get { return new string[] { ProductPrefix + "removeads", ProductPrefix + "specialpack" }; }
    }

    public static string GetRateLink()
    {
        return "https://play.google.com/store/apps/details?id=" + Application.identifier;
    }
}
