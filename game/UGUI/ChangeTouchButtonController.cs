using UnityEngine.Events;

namespace UGUI
{
    /// <summary>
    /// The touch button that switches the shortcut page: ShortCutManager reports each new page
    /// (ShortCutIndex) through onPageChanged, and the button's listeners redraw for it.
    /// </summary>
    public class ChangeTouchButtonController
    {
        public class PageChangedEvent : UnityEvent<int> { }

        public readonly PageChangedEvent onPageChanged = new PageChangedEvent();
    }
}
