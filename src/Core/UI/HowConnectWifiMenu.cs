/*
 * Menu with no members of its own; its behaviour comes from Menu.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Core.Logic.Managers;
using Core.Logic;

namespace Core.UI
{
    public class HowConnectWifiMenu : Menu<HowConnectWifiMenu>
    {
    }
}
