using UnityEngine;

public class ActivateCreativeApp : MonoBehaviour {

}//CLASS END
