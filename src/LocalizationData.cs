//================
// CLASS START
//================
[System.Serializable]
public class LocalizationData
{
	/// <summary>
	/// This shape must match what JsonUtility expects: a root object with an "items" array of
	/// key/value pairs.
	/// </summary>
	public LocalizationItem[] items;

}//CLASS END


//================
// CLASS START
//================
[System.Serializable]
public class LocalizationItem
{
	public string key;
	public string value;

}//CLASS END
