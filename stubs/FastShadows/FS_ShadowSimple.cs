// Stands in for FS_ShadowSimple of the Fast Shadows asset: a shadow renderer that here only holds its settings.
using UnityEngine;

public class FS_ShadowSimple : MonoBehaviour
{
    public LayerMask layerMask;
    public Material shadowMaterial;
    public Vector3 lightDirection;
    public bool isStatic;
    public bool useLightSource;
    public float girth;
    public float maxProjectionDistance;
    public float shadowHoverHeight;
}
