/*
 * Dropdown subclass whose translation hook hands back each label unchanged.
 */
using Michsky.UI.ModernUIPack;

public class CustomDropdownNoTranslate : CustomDropdown
{
    public override string CustomTranslateText(string text)
    {
        return text;
    }
}
