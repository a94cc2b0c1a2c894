// Stand-in for LPWAsset.LowPolyWaterScript, the low-poly water plug-in's component (it builds and
// animates a water mesh). GameManager only holds a reference, so it is an empty component here.
using UnityEngine;

namespace LPWAsset
{
	public class LowPolyWaterScript : MonoBehaviour
	{
	}
}
