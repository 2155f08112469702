// Stand-in for StandaloneFileBrowser's folder panel: the folder is asked for on standard input. The title is
// printed as the prompt and one line is read; an empty line (or the end of the input) cancels. As a folder
// dialog only picks existing folders, a line naming none is asked again; a relative one is taken from the
// panel's starting directory.
using System;
using System.IO;

namespace SFB
{
    public static class StandaloneFileBrowser
    {
        public static string[] OpenFolderPanel(string title, string directory, bool multiselect)
        {
            while (true)
            {
                Console.Out.WriteLine(title + " (folder; an empty line cancels):");
                string line = Console.In.ReadLine()?.Trim();
                if (string.IsNullOrEmpty(line)) return new string[0];
                string folder = Path.GetFullPath(Path.Combine(directory ?? "", line));
                if (Directory.Exists(folder)) return new[] { folder };
                Console.Out.WriteLine("No such folder: " + folder);
            }
        }
    }
}
