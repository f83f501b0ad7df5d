using UnityEngine;

namespace GarvaNo
{
    public class Shadows
    {
        public static void CreateStaticFastShadow(GameObject go, ResourceInfo resourceInfo, float radius)
        {
            if (resourceInfo.HasFastShadow)
            {
                // The radius is scaled by the per-resource ShadowSize, and these shadows are
                // always static.
                AddFastShadow(go, resourceInfo.ShadowSourceY, resourceInfo.ShadowHover, radius * resourceInfo.ShadowSize, 
                    true);
            }
        }

        /// <summary>
        /// Adds the FS_ShadowSimple shadow to a GameObject.
        /// </summary>
        /// <param name="gameObject"> The object to get the shadow. </param>
        public static void AddFastShadow(GameObject gameObject, float y, float hoverHeight, float radius, bool isStatic)
        {
            // add the shadow object as a child of gameObject
            GameObject shadowObject = new GameObject();
            // The shadow is parented so it follows the object. The y offset is local to that
            // object.
            shadowObject.transform.parent = gameObject.transform;
            shadowObject.transform.localPosition = new Vector3(0f, y, 0f);
            shadowObject.isStatic = isStatic;

            // set all settings for FS_ShadowSimple 
            FS_ShadowSimple script = shadowObject.AddComponent<FS_ShadowSimple>();
            // 1024 has only bit 10 set, so shadows project onto layer 10 alone.
            script.layerMask = 1024;
            script.girth = radius;
            script.maxProjectionDistance = 200;
            script.isStatic = isStatic;
            script.shadowMaterial = ResCache.FastShadowMaterial;
            script.useLightSource = false;
            // This fixed direction is used because useLightSource is false. It is about unit
            // length and points mostly downward.
            script.lightDirection = new Vector3(-0.09759001f, -0.9759001f, 0.19518f);
            script.shadowHoverHeight = hoverHeight;
        }
    }
}
