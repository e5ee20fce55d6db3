/*
 * Holds an animator controller set in the Inspector; no behaviour.
 */
using UnityEngine;

public class SkillAnimController : MonoBehaviour
{
	public RuntimeAnimatorController animController;
}
