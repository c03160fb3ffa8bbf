// Stand-in for the PRISM post-processing plug-in: the sharpen effect component, switched on and off; nothing is rendered.
using UnityEngine;

public class PrismSharpen : MonoBehaviour
{
}
