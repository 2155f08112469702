using UnityEngine;

public class MaterialAnim : MonoBehaviour
{
    [SerializeField]
    MeshRenderer meshRenderer;
    [SerializeField]
    Material logoMaterial, lightMaterial;
    [SerializeField]
    Color logoColor;
    [ColorUsage(true,true),SerializeField]
    Color lightColor;
    // Start is called before the first frame update
    void Start()
    {
        // Material slots are fixed by index: slot 3 is the logo and slot 1 is the light; the mesh
        // needs at least four materials.
        logoMaterial = meshRenderer.materials[3];
        lightMaterial = meshRenderer.materials[1];
    }

    // Update is called once per frame
    void Update()
    {
        // Colours are reapplied every frame so changes made in the Inspector or by animation show
        // at once.
        logoMaterial.SetColor("_BaseColor", logoColor);
        lightMaterial.SetColor("_EmissionColor", lightColor);
    }
}
