// Replacement for Joystick Pack's VariableJoystick: the on-screen stick component the guide switches on.
using UnityEngine;

public class VariableJoystick : MonoBehaviour
{
}
