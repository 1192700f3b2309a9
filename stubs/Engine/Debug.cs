// Stand-in for UnityEngine.Debug (Unity is not here): prints to the console, a line a message.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.Out.WriteLine(message);

        // As Unity's console shows an exception: type, message, then the script's stack (the engine's frames left out).
        public static void LogException(Exception exception)
        {
            Console.Out.WriteLine(exception.GetType().Name + ": " + exception.Message);
            foreach (var line in (exception.StackTrace ?? "").Split('\n'))
                if (!line.Contains("System.Reflection.") && !line.Contains("InvokeStub_") && !line.Contains("UnityEngine.EngineLoop."))
                    Console.Out.WriteLine(line.TrimEnd());
        }
    }
}
