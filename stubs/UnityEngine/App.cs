// Stand-in for UnityEngine's application services: Time, Application, Debug, Screen,
// QualitySettings, Resources, JsonUtility (through Newtonsoft.Json) and Gizmos.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Time
    {
        internal static float FrameLength = 1f / 60f;
        private static double now;
        private static double fixedNow;
        private static double realNow;
        private static double accumulator;
        private static float frameDelta;
        private static bool inFixed;

        public static float time => (float)timeAsDouble;
        public static double timeAsDouble => inFixed ? fixedNow : now;
        public static float deltaTime => inFixed ? fixedDeltaTime : frameDelta * timeScale;
        /// <summary>
        /// Not smoothed here, unlike Unity: it returns the same value as deltaTime.
        /// </summary>
        public static float smoothDeltaTime => deltaTime;
        public static float unscaledDeltaTime => frameDelta;
        /// <summary>
        /// Advances by FrameLength per frame, not by wall-clock time as in Unity: at 1/60 it reads
        /// 1 after 60 frames, whatever timeScale is.
        /// </summary>
        public static float realtimeSinceStartup => (float)realNow;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;

        internal static void Reset()
        {
            now = fixedNow = realNow = accumulator = 0;
            frameDelta = 0;
            inFixed = false;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }

        internal static void Advance()
        {
            frameDelta = FrameLength;
            now += frameDelta * timeScale;
            realNow += frameDelta;
            accumulator += frameDelta * timeScale;
        }

        internal static bool NextFixedStep()
        {
            if (accumulator + 1e-7 < fixedDeltaTime)
            {
                return false;
            }
            accumulator -= fixedDeltaTime;
            fixedNow += fixedDeltaTime;
            inFixed = true;
            return true;
        }

        internal static void EndFixedStep() => inFixed = false;
    }

    public static class Application
    {
        public static string persistentDataPath { get; internal set; } = ".";
        public static int targetFrameRate { get; set; } = -1;
        internal static bool QuitCalled;

        /// <summary>
        /// Only sets QuitCalled and logs; unlike a Unity player, nothing exits.
        /// </summary>
        public static void Quit()
        {
            QuitCalled = true;
            Debug.Log("Application.Quit");
        }
    }

    public static class Debug
    {
        internal static Action<string> Sink = Console.WriteLine;

        public static void Log(object message) => Sink?.Invoke(message?.ToString() ?? "Null");
        public static void LogWarning(object message) => Sink?.Invoke("Warning: " + message);
        public static void LogError(object message) => Sink?.Invoke("Error: " + message);

        public static void LogException(Exception e)
        {
            string where = e.StackTrace?.Split('\n')[0].Trim() ?? "";
            Sink?.Invoke("Exception: " + e.GetType().Name + ": " + e.Message + " " + where);
        }
    }

    public enum FullScreenMode
    {
        ExclusiveFullScreen,
        FullScreenWindow,
        MaximizedWindow,
        Windowed
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080 here; Unity reports the actual screen size.
        /// </summary>
        public static int width { get; internal set; } = 1920;
        public static int height { get; internal set; } = 1080;
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.FullScreenWindow;
    }

    public static class QualitySettings
    {
        private static int level = 3;

        public static int vSyncCount { get; set; }

        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) => level = index;

        public static int GetQualityLevel() => level;

        internal static void Reset()
        {
            level = 3;
            vSyncCount = 0;
        }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> Assets = new Dictionary<string, Object>();

        /// <summary>
        /// Finds only objects put in Assets under the exact path, not Resources folders as Unity
        /// does.
        /// </summary>
        public static T Load<T>(string path) where T : Object => Assets.TryGetValue(path, out Object o) ? o as T : null;
    }

    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new FieldResolver() };

        public static string ToJson(object obj) => JsonConvert.SerializeObject(obj, Formatting.None, settings);

        public static string ToJson(object obj, bool prettyPrint) => JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);

        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, settings);

        private sealed class FieldResolver : DefaultContractResolver
        {
            /// <summary>
            /// Keeps every marked field, readonly ones and Dictionary-typed ones included, all made
            /// writable below; Unity's JsonUtility skips both kinds.
            /// </summary>
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                List<MemberInfo> members = new List<MemberInfo>();
                foreach (FieldInfo f in objectType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (Cloner.Marked(f))
                    {
                        members.Add(f);
                    }
                }
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = true;
                p.Writable = true;
                return p;
            }
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }
    }
}
