// Stand-in for the MeleeWeaponTrail package: a trail component whose Emit switch scripts turn on and off; it draws nothing.
using UnityEngine;

public class MeleeWeaponTrail : MonoBehaviour
{
	public bool Emit;
}
