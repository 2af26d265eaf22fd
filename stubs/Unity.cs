// Stand-in for the engine (UnityEngine), the plug-in loader (BepInEx), the audio and
// localization libraries the mod calls, and HarmonyX's UnpatchSelf. Plain forms only: no
// rendering, no real time; coroutines run in order after the action that started them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Transform { }

    public class Component
    {
        public Transform transform = new Transform();
        public GameObject gameObject;
    }

    public class GameObject
    {
        readonly List<Component> components = new List<Component>();

        public T GetComponent<T>() => (T)(object)components.Find(c => c is T);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>Creates the component and calls its Awake, as the engine would.</summary>
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            Call(c, "Awake");
            return c;
        }

        public IEnumerable<Component> Components => components;

        /// <summary>Removes the component and calls its OnDestroy.</summary>
        public static void Destroy(Component c)
        {
            c.gameObject?.components.Remove(c);
            Call(c, "OnDestroy");
        }

        static void Call(Component c, string name) =>
            c.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(c, null);
    }

    public class MonoBehaviour : Component
    {
        public static void print(object message) => Debug.Log(message);

        public void StartCoroutine(IEnumerator routine) => Coroutines.Queue(routine);
    }

    public class Texture2D { }

    public class Random { }

    public static class Debug
    {
        public static readonly List<string> Logs = new List<string>();

        public static void Log(object message) => Logs.Add(message?.ToString());
    }

    public static class Mathf
    {
        public static int Abs(int value) => Math.Abs(value);
    }

    public class WaitForSeconds
    {
        public WaitForSeconds(float seconds) { }
    }

    public class WaitForSecondsRealtime
    {
        public WaitForSecondsRealtime(float seconds) { }
    }

    /// <summary>Something a coroutine waits on until the player answers (a pick).</summary>
    public interface IWaitForPlayer
    {
        bool Done { get; }
    }

    /// <summary>
    /// Runs queued coroutines after the current action: the DelayInput queue first, then the
    /// DelayInputAfter queue. A yielded IEnumerator runs nested; any other yield just goes on.
    /// A yield of an unanswered IWaitForPlayer pauses everything until Run is called again; an
    /// exception is logged and stops its coroutine.
    /// </summary>
    public static class Coroutines
    {
        static readonly List<IEnumerator> now = new List<IEnumerator>();
        static readonly List<IEnumerator> after = new List<IEnumerator>();
        static Stack<IEnumerator> running;

        public static void Queue(IEnumerator routine) => now.Add(routine);

        public static void QueueAfter(IEnumerator routine) => after.Add(routine);

        public static void Clear()
        {
            now.Clear();
            after.Clear();
            running = null;
        }

        /// <summary>Runs until every queue is empty or a coroutine waits for the player.</summary>
        public static void Run()
        {
            while (true)
            {
                if (running == null)
                {
                    var list = now.Count > 0 ? now : after;
                    if (list.Count == 0) return;
                    running = new Stack<IEnumerator>();
                    running.Push(list[0]);
                    list.RemoveAt(0);
                }
                try
                {
                    while (running.Count > 0)
                    {
                        var top = running.Peek();
                        if (!top.MoveNext()) running.Pop();
                        else if (top.Current is IEnumerator inner) running.Push(inner);
                        else if (top.Current is IWaitForPlayer w && !w.Done) return;
                    }
                }
                catch (Exception ex)
                {
                    // As in the engine: the exception is logged and that coroutine stops.
                    Debug.Log(ex);
                }
                running = null;
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : Component { }
}

namespace BepInEx
{
    public class BaseUnityPlugin : UnityEngine.MonoBehaviour { }

    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public BepInPlugin(string guid, string name, string version) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class BepInProcess : Attribute
    {
        public BepInProcess(string processName) { }
    }
}

namespace HarmonyLib
{
    public static class HarmonyUnpatchSelf
    {
        /// <summary>HarmonyX's UnpatchSelf: removes only this instance's patches.</summary>
        public static void UnpatchSelf(this Harmony harmony) => harmony.UnpatchAll(harmony.Id);
    }
}

namespace DarkTonic.MasterAudio
{
    public class MasterAudio
    {
        public static readonly List<string> Played = new List<string>();

        /// <summary>Records the sound; it finishes after the current action.</summary>
        public static PlaySoundResult PlaySound(string sType, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null, double? timeToSchedulePlay = null, bool isChaining = false, bool isSingleSubscribedPlay = false)
        {
            Played.Add(sType);
            var result = new PlaySoundResult();
            UnityEngine.Coroutines.Queue(result.ActingVariation.Finish());
            return result;
        }
    }

    public class PlaySoundResult
    {
        public SoundGroupVariation ActingVariation = new SoundGroupVariation();
    }

    public class SoundGroupVariation
    {
        public delegate void SoundFinishedEventHandler();

        public event SoundFinishedEventHandler SoundFinished;

        internal IEnumerator Finish()
        {
            yield return null;
            SoundFinished?.Invoke();
        }
    }
}

namespace SHAPHON
{
    public static class ModtheAudio
    {
        static readonly Dictionary<string, float> buses = new Dictionary<string, float>();

        public static void FadeBusToVolume(string bus, float volume, float time) => buses[bus] = volume;

        public static float GetBusVolume(string bus) => buses.TryGetValue(bus, out var v) ? v : 1f;
    }
}

namespace I2.Loc
{
    public static class LocalizationManager
    {
        /// <summary>The text shipped for the term, or the term itself when none is.</summary>
        public static string GetTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true, bool applyParameters = false, UnityEngine.GameObject localParametersRoot = null, string overrideLanguage = null)
            => GameDataEditor.GDEStore.Strings.TryGetValue(Term, out var text) ? text : Term;
    }

    public static class ScriptLocalization
    {
        public static class UI_RandomEventUI
        {
            public static string PutConditionalItem => LocalizationManager.GetTranslation("UI/RandomEventUI/PutConditionalItem");
        }
    }
}
