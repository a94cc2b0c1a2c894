/*
 * Shows at most one of five themed rock variants each time this object is enabled, chosen from the
 * ThemeManager flags.
 */
using UnityEngine;

public class RockParentElement : MonoBehaviour {

    public GameObject SeaTheme;
    public GameObject IceTheme;
    public GameObject DesertTheme;
    public GameObject ForestTheme;
    public GameObject ChocolateTheme;
	void Start () {
	}

    void OnEnable()
    {
        SeaTheme.SetActive(false);
        IceTheme.SetActive(false);
        DesertTheme.SetActive(false);
        ForestTheme.SetActive(false);
        ChocolateTheme.SetActive(false);

        // The first set flag in this order wins. isSuperBowl and isGreenTheme leave every variant
        // hidden, and no flag at all selects the sea variant. Because this runs in OnEnable, a
        // pooled rock applies the theme again each time RockManager activates it.
        if (ThemeManager.instance.isIceTheme)
        {
            IceTheme.SetActive(true);
        }
        else if (ThemeManager.instance.isDesertTheme)
        {
            DesertTheme.SetActive(true);
        }
        else if (ThemeManager.instance.isForestTheme)
        {
            ForestTheme.SetActive(true);
        }
        else if (ThemeManager.instance.isSuperBowl)
        {
            
        }
        else if (ThemeManager.instance.isGreenTheme)
        {

        }
        else if (ThemeManager.instance.isChocolateTheme) {
            ChocolateTheme.SetActive(true);
        }
        else
        {
            SeaTheme.SetActive(true);
        }
    }
}
