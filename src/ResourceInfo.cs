/*
 * Describes one placeable resource by byte id, name, load folder and scene folder, with
 * fast-shadow settings. It loads the asset from Resources on the first access to Resource and
 * caches it.
 */
namespace GarvaNo
{
    #region Resources

    public class ResourceInfo
    {
        public byte Id;
        public string Name;
        public string ResourceFolder;
        public string GameFolder;
        public bool HasFastShadow = true;
        public float ShadowSourceY;
        public float ShadowHover;
        public float ShadowSize = 1.0f;

        private UnityEngine.Object resource;

        public ResourceInfo()
        {

        }

        public ResourceInfo(byte id, string name, string resourceFolder, string gameFolder)
        {
            Id = id;
            Name = name;
            ResourceFolder = resourceFolder;
            GameFolder = gameFolder;
        }

        public UnityEngine.Object Resource
        {
            get
            {
                // Resources.Load returns null for a missing asset, which leaves the cache null.
                // Each later access then tries the load again.
                if (resource == null)
                {
                    resource = UnityEngine.Resources.Load(ResourceFolder + "/" + Name);
                }
                return resource;
            }
        }
    }

    #endregion
}
