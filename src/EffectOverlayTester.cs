/*
 * Buttons add or remove randomly shaped area-of-effect overlay objects under entityRoot. Each
 * increment builds an object with a mesh from EffectAreaMeshManager and picks one of four
 * materials, by circle or linear area and by player or enemy. It then sets the material's shader
 * floats and appends the object to overlayObjects. Each decrement destroys the newest object. The
 * random seed is fixed at start and reset whenever the list empties, so the same sequence of
 * shapes is produced again.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectOverlayTester : MonoBehaviour
{
    public Transform entityRoot;

    /// <summary>
    /// Kept in creation order, so the last entry is always the newest object and is the first to be
    /// removed.
    /// </summary>
    private List<GameObject> overlayObjects;
    public UILabel[] buttonLabels;
    public UILabel[] buttonValues;

    private int seed = 1234;

	// Use this for initialization
	void Start()
    {
        overlayObjects = new List<GameObject>();

        UpdateUI();

        // Seeding here makes the first click produce the same shape on every run.
        UnityEngine.Random.seed = seed;
	}
	
	// Update is called once per frame
	void Update()
    {
	}

    public void IncrementNumberObjects()
    {
        MeshFilter meshFilter;
        MeshRenderer meshRenderer;
        Material tempMaterial;

        string alphaName = "_Alpha";
        string fillFractionName = "_FillFraction";
        string nearZName = "_NearZ";
        string farZName = "_FarZ";
        string centerZName = "_CenterZ";
        string radiusName = "_Radius";

        GameObject newGameObject = new GameObject();
        newGameObject.transform.parent = entityRoot;
        newGameObject.transform.localPosition = new Vector3(UnityEngine.Random.Range(-6.0f, 6.0f), 0.0f, UnityEngine.Random.Range(-6.0f, 6.0f));
        newGameObject.transform.localRotation = Quaternion.Euler(0, UnityEngine.Random.Range(0.0f, 360.0f), 0);
        // Named by its list position at creation, so the first object is "0".
        newGameObject.name = string.Format("{0}", overlayObjects.Count);
        newGameObject.AddComponent<MeshFilter>();
        newGameObject.AddComponent<MeshRenderer>();

        meshFilter = newGameObject.GetComponent<MeshFilter>();
        meshRenderer = newGameObject.GetComponent<MeshRenderer>();

        EffectAreaMeshManager.EffectAreaMeshInfo newInfo = new EffectAreaMeshManager.EffectAreaMeshInfo();

        float arcDegrees;
        float maxRange;
        float minRange;
        float width;

        // Generate a cone with random width and depth
        if (UnityEngine.Random.value < 0.5f)
        {
            arcDegrees = 0;
            maxRange = UnityEngine.Random.Range(2.0f, 6.0f);
            minRange = UnityEngine.Random.Range(0.0f, 4.0f);
            width = 0.0f;
        }
        else
        {
            arcDegrees = UnityEngine.Random.Range(0.5f, 2.0f);
            maxRange = UnityEngine.Random.Range(0.5f, 4.0f);
            minRange = UnityEngine.Random.Range(0.0f, 3.0f);
            width = UnityEngine.Random.Range(3.0f, 6.0f);
        }

        // Besides the mesh, the call fills out-values: whether the area is a circle, its near, far
        // and centre Z, and its radius. These choose the material and feed the shader below.
        newInfo.mesh = EffectAreaMeshManager.Instance.GetAreaOfEffectMesh(arcDegrees, maxRange, minRange, width, out newInfo.areaIsCircle, out newInfo.areaNearZ, out newInfo.areaFarZ, out newInfo.areaCenterZ, out newInfo.areaRadius);
        meshFilter.mesh = newInfo.mesh;

        bool isPlayerMaterial = (UnityEngine.Random.value < 0.5f);

        if (newInfo.areaIsCircle)
        {
            if (isPlayerMaterial)
            {
                // Each object gets its own copy of the template material, so setting per-object
                // floats does not change the shared template.
                tempMaterial = new Material(EffectAreaMeshManager.Instance.playerAreaOfEffectMaterialRadial);
            }
            else
            {
                tempMaterial = new Material(EffectAreaMeshManager.Instance.enemyAreaOfEffectMaterialRadial);
            }
        }
        else
        {
            if (isPlayerMaterial)
            {
                tempMaterial = new Material(EffectAreaMeshManager.Instance.playerAreaOfEffectMaterialLinear);
            }
            else
            {
                tempMaterial = new Material(EffectAreaMeshManager.Instance.enemyAreaOfEffectMaterialLinear);
            }
        }

        // Alpha is fully opaque and the fill fraction is fixed at half.
        float tempAlpha = 1.0f;
        tempMaterial.SetFloat(alphaName, tempAlpha);

        float tempFillFraction = 0.5f;

        // Circle materials take a centre and a radius, and linear ones take near and far Z. Both
        // take the fill fraction.
        if (newInfo.areaIsCircle)
        {
            tempMaterial.SetFloat(centerZName, newInfo.areaCenterZ);
            tempMaterial.SetFloat(radiusName, newInfo.areaRadius);
            tempMaterial.SetFloat(fillFractionName, tempFillFraction);
        }
        else
        {
            tempMaterial.SetFloat(nearZName, newInfo.areaNearZ);
            tempMaterial.SetFloat(farZName, newInfo.areaFarZ);
            tempMaterial.SetFloat(fillFractionName, tempFillFraction);
        }

        meshRenderer.material = tempMaterial;

        overlayObjects.Add(newGameObject);

        UpdateUI();
    }

    public void DecrementNumberObjects()
    {
        // Guards the empty case, so extra decrement clicks do nothing but refresh the UI.
        if (overlayObjects.Count > 0)
        {
            GameObject gameObjectToDestruct = overlayObjects[overlayObjects.Count - 1];
            UnityEngine.Object.Destroy(gameObjectToDestruct);
            overlayObjects.Remove(gameObjectToDestruct);
        }

        // Reseeding at zero objects means the next increments replay the same shapes from the
        // beginning.
        if (overlayObjects.Count == 0)
        {
            UnityEngine.Random.seed = seed;
        }

        UpdateUI();
    }

    /// <summary>
    /// Indexes [0] and [1] directly, so each array needs at least two entries or this throws
    /// IndexOutOfRangeException. The null checks cover only unassigned slots. Both value labels
    /// show the same count.
    /// </summary>
    private void UpdateUI()
    {
        if (buttonLabels[0] != null)
        {
            buttonLabels[0].text = "Increment";
        }

        if (buttonLabels[1] != null)
        {
            buttonLabels[1].text = "Decrement";
        }

        if (buttonValues[0] != null)
        {
            buttonValues[0].text = overlayObjects.Count.ToString();
        }

        if (buttonValues[1] != null)
        {
            buttonValues[1].text = overlayObjects.Count.ToString();
        }
    }
}
