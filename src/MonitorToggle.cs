/*
 * Turns the player window into a borderless window on Windows through user32 calls and moves it
 * between monitors. Start reads the position, size and main-monitor number from
 * XML/WindowSetting.xml, clears the caption style bits and places the window. That first pass
 * stores the window handle in a static field. ToggleMonitor reuses this handle, so it depends on
 * Start having run first. The selected monitor is kept in the "UnitySelectMonitor" PlayerPrefs
 * key, which the toggle reads back to decide which way to switch.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml;
using UnityEngine;

public class MonitorToggle : MonoBehaviour
{
    public static IntPtr windowHandle;
    public static int MainMonitor = 1;
    public static int GWL_STYLE = -16;
    public static int WS_BORDER = 0x00800000;         // Window has a border
    public static int WS_DLGFRAME = 0x00400000;        // Window has a double border;
    /// <summary>
    /// Both bits together equal 0x00C00000, which is the title-bar style.
    /// </summary>
    public static int WS_CAPTION = WS_BORDER | WS_DLGFRAME;         // Window has a title bar
    private const int SWP_FRAMECHANGED = 0x0020;

    [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
    public static extern int GetWindowLong(IntPtr hWnd, int nIndex);
    [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
    static extern IntPtr SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);
    [DllImport("user32.dll")]
    public static extern void SetWindowPos(IntPtr hwnd, IntPtr hwndInsertAfter,int X, int Y, int width, int height, uint flags);
    [DllImport("user32.dll", SetLastError = true)]
    static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
    [DllImport("user32.dll")]
    private static extern IntPtr GetForegroundWindow();
    [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
    public static extern void OutputDebugString(string message);
    // Start is called before the first frame update
    void Start()
    {
        ShowWindowWithoutTitleBar();
    }

    private void ShowWindowWithoutTitleBar()
    {
        // Defaults used when the XML cannot be loaded: a 1920×1080 window at the origin.
        int width = 1920;
        int height = 1080;
        int x = 0;
        int y = 0;
        
        XmlDocument xmlDocument = new XmlDocument();
        // Values are parsed in order, so a failure partway keeps what was already read. If width
        // is missing, for example, the monitor index is already saved while size and position keep
        // their defaults.
        try
        {
            xmlDocument.Load(Application.dataPath + "/../XML/WindowSetting.xml");
            MainMonitor = int.Parse(xmlDocument.SelectSingleNode("WindowSettings/main").InnerText);
            UnityEngine.PlayerPrefs.SetInt("UnitySelectMonitor", MainMonitor);
            width = int.Parse(xmlDocument.SelectSingleNode("WindowSettings/width").InnerText);
            height = int.Parse(xmlDocument.SelectSingleNode("WindowSettings/height").InnerText);
            x = int.Parse(xmlDocument.SelectSingleNode("WindowSettings/x").InnerText);
            y = int.Parse(xmlDocument.SelectSingleNode("WindowSettings/y").InnerText);
        }
        catch (System.Exception e)
        {
            OutputDebugString("Loading xml failed: " + e);
        }

        // Windowed mode is forced first so the manual size and position below are not overridden
        // by fullscreen.
        Screen.fullScreen = false;
        MaximizeWindow(x,y,width,height);
    }

    private void MaximizeWindow(int x,int y,int width,int height)
    {
        // Takes whichever window is in the foreground at this moment, which is assumed to be the
        // player window during Start.
        windowHandle = GetForegroundWindow();
        int style = GetWindowLong(windowHandle, GWL_STYLE);
        // Clears only the caption bits and keeps every other style bit. Example: 0x16CF0000 &
        // ~0x00C00000 gives 0x160F0000.
        style = style & ~WS_CAPTION;
        SetWindowLong(windowHandle, GWL_STYLE, (0 | style));
        // SWP_FRAMECHANGED makes Windows recompute the frame so the removed title bar takes
        // effect.
        SetWindowPos(windowHandle, IntPtr.Zero, x, y, width, height, SWP_FRAMECHANGED);
    }

    private void SetMonitorIndex(int newMonitorIndex)
    {
        UnityEngine.PlayerPrefs.SetInt("UnitySelectMonitor", newMonitorIndex);
        // Index 0 fills the main display from the origin. Any other index sizes the window to the
        // second display.
        if (newMonitorIndex == 0)
        {
            SetWindowPos(windowHandle, IntPtr.Zero, 0, 0, Display.main.systemWidth, Display.main.systemHeight, SWP_FRAMECHANGED);
        }
        else
        {
            // The second display is assumed to sit left of the main one. With a 1280-wide second
            // display, x is -1280; when MainMonitor is 2, x becomes the main width instead, for
            // example 1920.
            int offset = -Display.displays[1].systemWidth;
            if(MainMonitor == 2)
            {
                offset = Display.main.systemWidth;
            }   
            SetWindowPos(windowHandle, IntPtr.Zero, offset, 0, Display.displays[1].systemWidth, Display.displays[1].systemHeight, SWP_FRAMECHANGED);
        }
    }

    private void SetFullSizeWindow()
    {
        SetWindowPos(windowHandle, IntPtr.Zero, 0, 0, Display.main.systemWidth, Display.main.systemHeight, SWP_FRAMECHANGED);
    }

    public void ToggleMonitor()
    {
        // The second-monitor path reads Display.displays[1], so it only runs when more than one
        // display exists.
        if (Display.displays.Length > 1)
        {
            // GetInt returns 0 for an absent key, so the first toggle switches to index 1.
            if(UnityEngine.PlayerPrefs.GetInt("UnitySelectMonitor") == 0)
            {
                SetMonitorIndex(1);
            }
            else
            {
                SetMonitorIndex(0);
            }   
        }
        else
        {
            // With one display, the window simply refills the main screen.
            SetFullSizeWindow();
        }
    }
}
