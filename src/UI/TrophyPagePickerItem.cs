/*
 * A picker page that records the index of the trophy page it holds.
 */
using Picker;

namespace RENNOTIA.Town.UI
{
    public class TrophyPagePickerItem : PickerItem
    {
        public int PageIndex { get; set; }

        public class Factory : Zenject.Factory<TrophyPagePickerItem>
        {
        }
    }
}
