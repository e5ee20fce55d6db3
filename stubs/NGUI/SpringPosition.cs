// Stands in for NGUI's SpringPosition: the component that springs an object toward a target
// position. The game only finds it on a camera and switches it off; nothing adds one.
using UnityEngine;

public class SpringPosition : MonoBehaviour
{
}
