using UnityEngine;

namespace GarvaNo {
public class RealmEditorManager : MonoBehaviour {
	private static RealmEditorManager instance = null;

	public void Awake() {
        // Only one instance may exist; a second Awake throws, and Instance returns the first.
        if (instance != null) {
			throw new UnityException("Expected just one instance of Cache");
		}
		instance = this;
	}

	public static RealmEditorManager Instance {
		get {
			return instance;
		}
	}

    private RealmTemplate currentRealmTemplate = null;

    /// <summary>
    /// Get the instance of the realmtemplate that is active in the current scene.
    /// Is only used when editing a realmtemplate.
    /// </summary>
    public RealmTemplate CurrentRealmTemplate {
        get {
            // Searched once and cached; with several active children under "RealmTemplates" the
            // last one wins, and if none is active the search repeats on each access.
            if (currentRealmTemplate == null) {
                GameObject tempRoot = GameObject.Find("RealmTemplates");
                for (int i0 = 0; i0 < tempRoot.transform.childCount; i0++) {
                    if (tempRoot.transform.GetChild(i0).gameObject.activeInHierarchy) {
                        GameObject rt = tempRoot.transform.GetChild(i0).gameObject;
                        currentRealmTemplate = RealmSerialization.GetRealmTemplateBasics(rt);
                    }
                }
            }
            return currentRealmTemplate;
        }
    }
}

} // end namespace
