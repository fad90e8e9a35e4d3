// Stand-in for the Unity standard-assets image effect BloomAndLensFlares: a camera component that draws no effect.
using UnityEngine;

public class BloomAndLensFlares : MonoBehaviour
{
}
