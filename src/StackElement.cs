/*
 * Keeps one child variant of a stack piece, chosen by index, gives it a shared material, records
 * that material's color and destroys every other variant.
 */
using UnityEngine;

public class StackElement : MonoBehaviour
{
	public Color32 myColor;
	public Material MyMaterial;
	public GameObject CurrentActiveChild;
	public GameObject[] ChildsArray;

	void Start()
	{
		
	}

	/// <summary>
	/// _index must lie within ChildsArray.
	/// </summary>
	public void SetMatColors(int _index, Material _sharedMat)
	{
		MyMaterial = _sharedMat;
		CurrentActiveChild = ChildsArray[_index].gameObject;
		CurrentActiveChild.SetActive(true);
		CurrentActiveChild.GetComponent<MeshRenderer>().sharedMaterial = MyMaterial;
		myColor = MyMaterial.color;
		for(int i =0; i<ChildsArray.Length; i++)
		{
			if(i!=_index)
				Destroy(ChildsArray[i].gameObject);
		}

	}
}
