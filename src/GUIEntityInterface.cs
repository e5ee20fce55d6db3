/*
 * Abstract Unity component for one entity's GUI element, which subclasses start and use to display
 * damage values graded by affinity and flavor.
 */
using UnityEngine;

public abstract class GUIEntityInterface : MonoBehaviour
{
    public enum DamageFlavor
    {
        OK,
        Good,
        Better,
        Best,
        Awesome,
        Insane
    }

    public enum DamageAffinity
    {
        Neutral,
        Negative,
        Positive
    }
	
	public abstract void StartPlay();

    public abstract void ShowDamage(int baseValue, 
        int enhancedValue, 
        DamageAffinity affinity,
        DamageFlavor flavor);
}
