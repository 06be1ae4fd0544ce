using UnityEngine;

/// <summary>
/// 3D trophy preview, its metal and gems follow the cup level
/// </summary>
public class CupModel : MonoBehaviour
{
	public Renderer[] MetalRenderers;
	public Renderer[] GemRenderers;
	// Gem decoration shown at the even levels, its renderers are in GemRenderers too
	public GameObject ExtraGems;

	public void SetMaterials(Material metal, Material gem, bool extraGems)
	{
		foreach (var r in MetalRenderers)
		{
			r.material = metal;
		}

		foreach (var r in GemRenderers)
		{
			r.material = gem;
		}

		ExtraGems.SetActive(extraGems);
	}
}
