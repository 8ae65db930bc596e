// Part of the engine's stand-in (stubs/UnityEngine): sound, looks, UI and settings, each keeping what it
// was told so that the host can read it back; nothing is rendered or heard.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    static class Looks
    {
        internal static void Reset()
        {
            AudioSource.playedAtPoint.Clear();
            AudioListener.volume = 1f;
            RenderSettings.fogDensity = 0.01f;
            RenderSettings.fogColor = new Color(0.5f, 0.5f, 0.5f);
            SceneManagement.SceneManager.Reset();
            QualitySettings.SetQualityLevel(0);
            Screen.fullScreen = true;
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
            Application.quitRequested = false;
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        public float pitch = 1f;
        public float spatialBlend;
        public bool isPlaying { get; private set; }
        // Every clip that this source started, for the host to read back.
        public readonly List<AudioClip> played = new List<AudioClip>();
        public static readonly List<AudioClip> playedAtPoint = new List<AudioClip>();

        public void Play() { isPlaying = true; played.Add(clip); }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip oneShot, float volumeScale = 1f) { played.Add(oneShot); }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f) { playedAtPoint.Add(clip); }
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2 }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public static Camera main => GameObject.all.Where(g => g.activeInHierarchy && g.CompareTag("MainCamera"))
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
    }

    public static class RenderSettings
    {
        public static float fogDensity = 0.01f;
        public static Color fogColor = new Color(0.5f, 0.5f, 0.5f);
    }

    public class Texture : Object { }
    public class Texture2D : Texture { }

    public class Material : Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object> { ["_Color"] = Color.white };
        public Color color { get => (Color)values["_Color"]; set => values["_Color"] = value; }
        public Texture mainTexture { get; set; }
        public void SetFloat(string property, float value) => values[property] = value;
        public void SetVector(string property, Vector3 value) => values[property] = value;
        public float GetFloat(string property) => values.TryGetValue(property, out var v) ? (float)v : 0f;
        public Vector3 GetVector(string property) => values.TryGetValue(property, out var v) ? (Vector3)v : Vector3.zero;
        public bool HasProperty(string property) => values.ContainsKey(property);
    }

    public class Renderer : Component
    {
        Material own;
        public Material material => own ??= new Material();
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();
        public void SetTrigger(string name) => parameters[name] = true;
        public void SetBool(string name, bool value) => parameters[name] = value;
        // A bool, or a trigger that was set.
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v;
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
        public bool blocksRaycasts = true;
    }

    public static class QualitySettings
    {
        static int level;
        public static void SetQualityLevel(int index) => level = index;
        public static int GetQualityLevel() => level;
    }

    public static class Screen
    {
        public static bool fullScreen = true;
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public static class Application
    {
        // Set by Quit; the host is not exited.
        public static bool quitRequested;
        public static void Quit() => quitRequested = true;
    }
}

namespace UnityEngine.Playables
{
    public class PlayableDirector : Behaviour { }
}

namespace UnityEngine.Animations
{
    public class ParentConstraint : Behaviour { }
    public class PositionConstraint : Behaviour { }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static Scene active;
        internal static void Reset() => active = new Scene { buildIndex = 0, name = "" };
        public static Scene GetActiveScene() => active;
        public static void LoadScene(int sceneBuildIndex) => active = new Scene { buildIndex = sceneBuildIndex, name = "" };
        public static void LoadScene(string sceneName) => active = new Scene { buildIndex = -1, name = sceneName };
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void Invoke(T0 arg0) { foreach (var l in listeners.ToArray()) l(arg0); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic { }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable { }

    public class Toggle : Selectable
    {
        bool on;
        public Events.UnityEvent<bool> onValueChanged = new Events.UnityEvent<bool>();
        public bool isOn
        {
            get => on;
            set { if (on != value) { on = value; onValueChanged.Invoke(value); } }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
}
