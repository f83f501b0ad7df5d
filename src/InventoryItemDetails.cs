/*
 * Bundles one item's short and rich-text long descriptions with an action button's visibility,
 * enabled state, label and callback.
 */
namespace GarvaNo
{
    using System;
    using UnityEngine;
    using UnityEngine.Events;

    /// <summary>Description + action button coded into a class</summary>
    public class InventoryItemDetails
    {
        public string LongDescriptionRtf;

        public bool ShowAction;

        public bool EnableAction;

        public string ActionName;

        public UnityEngine.Events.UnityAction Action;

        public string ShortDescription;
    }
}
