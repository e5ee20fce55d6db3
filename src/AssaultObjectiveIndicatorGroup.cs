/*
 * Declares an empty component with no fields or behaviour of its own.
 */
using TaltaDor.DataModel;
using UnityEngine;

public class AssaultObjectiveIndicatorGroup : MonoBehaviour
{
}
