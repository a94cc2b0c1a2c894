/*
 * Shows one terrain, plus water for the sea and chocolate themes, according to theme flags set on
 * the component. SetTheme deactivates every terrain and water object first, then enables the
 * chosen ones. The first instance to run Start becomes the static instance.
 */
using UnityEngine;

public class ThemeManager : MonoBehaviour {

	public static ThemeManager instance;


	// Use this for initialization
	void Start ()
	{
	    if(instance == null)
	    {
	        instance = this;
	    }	
	}//

	//================
	// THEME BOOLEANS | WORK AS ID'S

	public bool isIceTheme;
	public bool isDesertTheme;
	public bool isForestTheme;
	public bool isSuperBowl;
    public bool isGreenTheme;
    public bool isChocolateTheme;

	/// <summary>
	/// Only the sea and chocolate themes have a water object, so the other themes show no water.
	/// </summary>
	public GameObject SeaWater;

    public GameObject ChocolateWater;

	public GameObject SeaTerrain;
	public GameObject IceTerrain;
	public GameObject DesertTerrain;
	public GameObject ForestTerrain;
	public GameObject SuperBowlTerrain;
    public GameObject GreenThemeTerrain;
    public GameObject ChocolateThemeTerrain;

	public void SetTheme()
	{
		// Do Disable All First, Then On the One Specific
		SeaTerrain.SetActive(false);
		IceTerrain.SetActive(false);
		DesertTerrain.SetActive(false);
		ForestTerrain.SetActive(false);
		SuperBowlTerrain.SetActive(false);
        GreenThemeTerrain.SetActive(false);
        ChocolateThemeTerrain.SetActive(false);

		SeaWater.SetActive(false);
        ChocolateWater.SetActive(false);

		// The flags are tested in this order, so when several are true the earliest wins. With
		// none set, the sea terrain and water are shown.
		if(isIceTheme)
		{
			IceTerrain.SetActive(true);
		}
		else if(isDesertTheme)
		{
			DesertTerrain.SetActive(true);
		}
		else if(isForestTheme)
		{
			ForestTerrain.SetActive(true);
		}
		else if(isSuperBowl)
		{
			SuperBowlTerrain.SetActive(true);
		}
        else if(isGreenTheme)
        {
            GreenThemeTerrain.SetActive(true);
        }
        else if(isChocolateTheme)
		{
			ChocolateThemeTerrain.SetActive(true);
            ChocolateWater.SetActive(true);
		}
		else
		{
			SeaTerrain.SetActive(true);
			SeaWater.SetActive(true);
		}
	}//

}//CLASS END
