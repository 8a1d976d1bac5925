/*
 * A picker entry that carries a string ItemId, used to look items up by id, plus a Zenject factory
 * type for creating instances.
 */
using System;
using Picker;
using UnityEngine;
using Zenject;

namespace RENNOTIA.Town.UI
{
    public class ModelPagePickerItem : PickerItem
    {
        public class Factory : Zenject.Factory<ModelPagePickerItem>
        {
        }
        
        public String ItemId { get; set; }
    }
}
