// Replacement for Super Fast Light 2D's SFLight: a light component that is only switched on and off here.
using UnityEngine;

public class SFLight : MonoBehaviour
{
}
