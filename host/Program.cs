using UnityEngine;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Player.Frame(0.02f);
            return 0;
        }
    }
}
