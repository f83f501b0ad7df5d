using UnityEngine;
using UnityEngine.UI;

namespace GarvaNo
{
    public static class GameObjectUtils
    {
        /// <summary>
        /// The first direct child with this name, or null.
        /// </summary>
        public static GameObject GetChildByName(GameObject parent, string name)
        {
            Transform parentTransform = parent.transform;
            for (int i = 0; i < parentTransform.childCount; i++)
            {
                Transform child = parentTransform.GetChild(i);
                if (child.name == name)
                {
                    return child.gameObject;
                }
            }
            return null;
        }

        /// <summary>
        /// The first object with this name among all the descendants (depth first), or null.
        /// </summary>
        public static GameObject FindObject(GameObject parent, string name)
        {
            Transform parentTransform = parent.transform;
            for (int i = 0; i < parentTransform.childCount; i++)
            {
                GameObject child = parentTransform.GetChild(i).gameObject;
                if (child.name == name)
                {
                    return child;
                }
                GameObject found = FindObject(child, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// Destroys every child of parent: at the end of the frame, as Destroy does, or at once
        /// with immediate.
        /// </summary>
        public static void CleanChildren(GameObject parent, bool immediate = false)
        {
            Transform parentTransform = parent.transform;
            // Backwards, because DestroyImmediate takes the child out of the list at once.
            for (int i = parentTransform.childCount - 1; i >= 0; i--)
            {
                GameObject child = parentTransform.GetChild(i).gameObject;
                if (immediate)
                {
                    Object.DestroyImmediate(child);
                }
                else
                {
                    Object.Destroy(child);
                }
            }
        }

        /// <summary>
        /// Scales a UI object laid out for the editor's 960-wide screen, with all its descendants,
        /// by factor: rectangle sizes and positions, font sizes, layout element sizes and layout
        /// group spacings and paddings.
        /// </summary>
        public static void ResizeGO(GameObject go, float factor)
        {
            RectTransform rectTransform = go.GetComponent<RectTransform>();
            if (rectTransform != null)
            {
                rectTransform.sizeDelta = rectTransform.sizeDelta * factor;
                rectTransform.anchoredPosition = rectTransform.anchoredPosition * factor;
            }

            Text text = go.GetComponent<Text>();
            if (text != null)
            {
                text.fontSize = Mathf.RoundToInt(text.fontSize * factor);
            }

            // Negative sizes mean "not set" and stay negative.
            LayoutElement layoutElement = go.GetComponent<LayoutElement>();
            if (layoutElement != null)
            {
                layoutElement.minWidth = layoutElement.minWidth * factor;
                layoutElement.minHeight = layoutElement.minHeight * factor;
                layoutElement.preferredWidth = layoutElement.preferredWidth * factor;
                layoutElement.preferredHeight = layoutElement.preferredHeight * factor;
            }

            LayoutGroup layoutGroup = go.GetComponent<LayoutGroup>();
            if (layoutGroup != null)
            {
                layoutGroup.padding.left = Mathf.RoundToInt(layoutGroup.padding.left * factor);
                layoutGroup.padding.right = Mathf.RoundToInt(layoutGroup.padding.right * factor);
                layoutGroup.padding.top = Mathf.RoundToInt(layoutGroup.padding.top * factor);
                layoutGroup.padding.bottom = Mathf.RoundToInt(layoutGroup.padding.bottom * factor);

                HorizontalOrVerticalLayoutGroup lineLayoutGroup = layoutGroup as HorizontalOrVerticalLayoutGroup;
                if (lineLayoutGroup != null)
                {
                    lineLayoutGroup.spacing = lineLayoutGroup.spacing * factor;
                }

                GridLayoutGroup gridLayoutGroup = layoutGroup as GridLayoutGroup;
                if (gridLayoutGroup != null)
                {
                    gridLayoutGroup.cellSize = gridLayoutGroup.cellSize * factor;
                    gridLayoutGroup.spacing = gridLayoutGroup.spacing * factor;
                }
            }

            Transform goTransform = go.transform;
            for (int i = 0; i < goTransform.childCount; i++)
            {
                ResizeGO(goTransform.GetChild(i).gameObject, factor);
            }
        }
    }
}
