/*
 * At start, spawns totalCount copies of mountainPrefab as children, each scaled by scaling. Each
 * copy sits deltaZ further along Z than the one before and is jittered randomly in X and Y within
 * plus or minus deltaX and deltaY.
 */
using UnityEngine;

public class DistanceShaderTester : MonoBehaviour
{
    public Transform startPoint;
    public GameObject mountainPrefab;
    public float deltaX;
    public float deltaY;
    public float deltaZ = 10.0f;
    public int totalCount;
    public Vector3 scaling;
    // Use this for initialization
    void Start()
    {
        for (int i = 0; i < totalCount; ++i)
        {
            // With the default deltaZ of 10, the copies sit at Z offsets 0, 10, 20 and so on.
            Vector3 newOffset = new Vector3(Random.Range(-deltaX, deltaX), Random.Range(-deltaY, deltaY), i*deltaZ);
            GameObject newMountain = NGUITools.AddChild(gameObject, mountainPrefab);
            // The start point's local position is reused as an offset in this object's local
            // space.
            newMountain.transform.localPosition = startPoint.localPosition + newOffset;
            newMountain.transform.localScale = scaling;
        }
    }

    // Update is called once per frame
    void Update()
    {
    }
}
