// Stand-in for UnityEngine.Application (Unity is not here).
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Application
    {
        // The data folder; host/ and the tests set it.
        public static string persistentDataPath { get; set; }

        // The version of the game project (the loaded assembly named "Game").
        public static string version =>
            AppDomain.CurrentDomain.GetAssemblies().First(a => a.GetName().Name == "Game")
                .GetCustomAttribute<AssemblyInformationalVersionAttribute>().InformationalVersion.Split('+')[0];

        public static int targetFrameRate { get; set; } = -1;
    }
}
