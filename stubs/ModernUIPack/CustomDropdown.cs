// Stand-in for Modern UI Pack's CustomDropdown (namespace Michsky.UI.ModernUIPack): a list of items, the
// selected index shown in the caption, and dropdownEvent raised when the user picks an item. Item texts
// are shown through CustomTranslateText, which translates them with Lean Localization.
using System;
using System.Collections.Generic;
using Lean.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace Michsky.UI.ModernUIPack
{
    public class CustomDropdown : MonoBehaviour
    {
        [Serializable]
        public class Item
        {
            public string itemName;
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        public TextMeshProUGUI selectedText;
        public List<Item> dropdownItems = new List<Item>();
        public int selectedItemIndex;
        public DropdownEvent dropdownEvent = new DropdownEvent();

        /// <summary>Shows the item as the selected one, without telling the owner.</summary>
        public void ChangeDropdownInfo(int itemIndex)
        {
            selectedItemIndex = itemIndex;
            selectedText.text = CustomTranslateText(dropdownItems[itemIndex].itemName);
        }

        /// <summary>What clicking an item of the open list does: show it, then tell the owner.</summary>
        public void SelectItem(int itemIndex)
        {
            ChangeDropdownInfo(itemIndex);
            dropdownEvent.Invoke(itemIndex);
        }

        public virtual string CustomTranslateText(string text)
        {
            return LeanLocalization.GetTranslationText(text);
        }
    }
}
