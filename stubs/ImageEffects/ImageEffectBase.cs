// Stand-in for the engine's standard image-effect base class (ImageEffectBase, Standard Assets):
// holds the effect's shader and the material made from it, which the effect sets; nothing is
// drawn.
using UnityEngine;

public class ImageEffectBase : MonoBehaviour
{
	public Shader shader;
	Material m_Material;

	protected Material material
	{
		get {
			if (m_Material == null) {
				m_Material = new Material(shader);
			}
			return m_Material;
		}
	}
}
