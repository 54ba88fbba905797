// The host's part of the engine stand-in, for which Unity has no API: the build settings' scene
// list, running frames, waking objects, coroutines, invokes, delayed destroys, registered
// resources and the input axes that the player sets. Not Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.AI;

namespace UnityEngine
{
    public static class Host
    {
        internal const float FrameTime = 0.02f;

        // The build settings' scene list: index i builds scene i.
        public static readonly List<Action> Scenes = new List<Action>();

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(float due, MonoBehaviour owner, MethodInfo method)> invokes = new List<(float, MonoBehaviour, MethodInfo)>();
        static readonly List<(float due, Object target)> destroys = new List<(float, Object)>();
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static int holdWake;
        internal static int activeScene = -1;
        internal static AsyncOperation loading;
        static int sceneToLoad = -1;

        // A clean engine: no objects, time at zero, prefs read again from their file.
        public static void Reset()
        {
            foreach (GameObject go in objects.ToList())
            {
                go.destroyed = true;
                foreach (Component component in go.components)
                    component.destroyed = true;
            }
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            touching.Clear();
            resources.Clear();
            axes.Clear();
            holdWake = 0;
            activeScene = -1;
            loading = null;
            sceneToLoad = -1;
            Time.Reset();
            AudioListener.volume = 1f;
            PlayerPrefs.Reload();
            ConsoliAds.Reset();
        }

        // Opens scene 0, as the player does at launch.
        public static void Start()
        {
            Load(0);
        }

        // Marks a built object as an asset (a prefab): it stays out of the scene until instantiated.
        public static void Prefab(GameObject go)
        {
            go.asset = true;
        }

        public static void AddResource(string path, Object asset)
        {
            resources[path] = asset;
        }

        // Sets an input axis for the next frame.
        public static void SetAxis(string name, float value)
        {
            axes[name] = value;
        }

        public static void Run(float seconds)
        {
            int frames = Mathf.RoundToInt(seconds / FrameTime);
            for (int i = 0; i < frames; i++)
                Frame();
        }

        public static void Frame()
        {
            Time.Advance(FrameTime);
            for (int pass = 0; pass < 10; pass++)
            {
                List<MonoBehaviour> fresh = Behaviours().Where(b => !b.started).ToList();
                if (fresh.Count == 0)
                    break;
                foreach (MonoBehaviour behaviour in fresh)
                    if (!behaviour.started && behaviour.isActiveAndEnabled)
                    {
                        behaviour.started = true;
                        behaviour.Send("Start");
                    }
            }
            // Update runs before FixedUpdate, and FixedUpdate runs at most once per frame; Unity
            // runs FixedUpdate first, on its own fixed timestep, as many times as the elapsed time
            // calls for.
            foreach (MonoBehaviour behaviour in Behaviours().ToList())
                if (behaviour.started && behaviour.isActiveAndEnabled)
                    behaviour.Send("Update");
            if (Time.timeScale > 0f)
                foreach (MonoBehaviour behaviour in Behaviours().ToList())
                    if (behaviour.started && behaviour.isActiveAndEnabled)
                        behaviour.Send("FixedUpdate");
            foreach (Coroutine routine in coroutines.ToList())
            {
                if (!routine.done && (routine.owner.destroyed || !routine.owner.gameObject.activeInHierarchy))
                    routine.done = true;
                if (!routine.done && routine.Due)
                    routine.Step();
            }
            coroutines.RemoveAll(routine => routine.done);
            foreach (var call in invokes.Where(call => call.due <= Time.time).ToList())
            {
                invokes.Remove(call);
                if (!call.owner.destroyed)
                    call.owner.Call(call.method);
            }
            if (Time.deltaTime > 0f)
                PhysicsStep(Time.deltaTime);
            foreach (var entry in destroys.Where(entry => entry.due <= Time.time).ToList())
            {
                destroys.Remove(entry);
                DestroyNow(entry.target);
            }
            axes.Clear();
            if (loading != null)
            {
                // Progress steps to 0.45 and then 0.9 on later frames, whatever the work; in Unity
                // it reports real load progress, though it also holds at 0.9 until activation is
                // allowed.
                if (loading.allowSceneActivation && loading.progress >= 0.9f)
                {
                    AsyncOperation done = loading;
                    loading = null;
                    Load(done.sceneIndex);
                    done.progress = 1f;
                    done.isDone = true;
                }
                else
                    loading.progress = loading.progress < 0.45f ? 0.45f : 0.9f;
            }
            if (sceneToLoad >= 0)
            {
                int index = sceneToLoad;
                sceneToLoad = -1;
                Load(index);
            }
        }

        internal static void LoadAtFrameEnd(int index)
        {
            sceneToLoad = index;
        }

        static void Load(int index)
        {
            foreach (GameObject go in objects.ToList())
                if (go.transform.parent == null && !go.keepOnLoad && !go.destroyed)
                    DestroyNow(go);
            activeScene = index;
            holdWake++;
            try
            {
                Scenes[index]();
            }
            finally
            {
                holdWake--;
            }
            foreach (GameObject go in objects.ToList())
                WakeNew(go);
        }

        internal static IEnumerable<GameObject> Live()
        {
            return objects.Where(go => go.activeInHierarchy);
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            foreach (GameObject go in Live().ToList())
                foreach (Component component in go.components.ToList())
                    if (component is MonoBehaviour behaviour && behaviour.awoken && behaviour.isActiveAndEnabled)
                        yield return behaviour;
        }

        internal static IEnumerable<T> LiveComponents<T>() where T : Component
        {
            return Live().SelectMany(go => go.components.OfType<T>());
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        internal static void Wake(MonoBehaviour behaviour)
        {
            if (holdWake > 0 || behaviour.awoken)
                return;
            behaviour.awoken = true;
            behaviour.Send("Awake");
            if (behaviour.enabled && behaviour.gameObject.activeInHierarchy)
                behaviour.Send("OnEnable");
        }

        internal static void WakeNew(GameObject go)
        {
            if (!go.activeInHierarchy)
                return;
            foreach (Component component in go.components.ToList())
                if (component is MonoBehaviour behaviour)
                    Wake(behaviour);
        }

        internal static void Activated(GameObject go)
        {
            if (holdWake > 0)
                return;
            foreach (Component component in go.components.ToList())
                if (component is MonoBehaviour behaviour)
                {
                    if (!behaviour.awoken)
                        Wake(behaviour);
                    else if (behaviour.enabled && go.activeInHierarchy)
                        behaviour.Send("OnEnable");
                }
        }

        internal static void Deactivated(GameObject go)
        {
            foreach (Component component in go.components.ToList())
                if (component is MonoBehaviour behaviour && behaviour.awoken)
                {
                    if (behaviour.enabled)
                        behaviour.Send("OnDisable");
                    foreach (Coroutine routine in coroutines)
                        if (routine.owner == behaviour)
                            routine.done = true;
                }
        }

        internal static void Destroy(Object target, float delay)
        {
            destroys.Add((Time.time + delay, target));
        }

        static void DestroyNow(Object target)
        {
            if (target.destroyed)
                return;
            if (target is Component component && !(target is Transform))
            {
                component.destroyed = true;
                component.gameObject.components.Remove(component);
                return;
            }
            // A Transform given here takes its whole object and children with it; Unity refuses to
            // destroy a Transform and logs an error.
            GameObject root = target as GameObject ?? ((Component)target).gameObject;
            if (root.activeInHierarchy)
                foreach (GameObject go in root.Tree())
                    Deactivated(go);
            if (root.transform.parent != null)
                root.transform.parent.children.Remove(root.transform);
            foreach (GameObject go in root.Tree())
            {
                go.destroyed = true;
                foreach (Component part in go.components)
                    part.destroyed = true;
                objects.Remove(go);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine(owner, routine);
            coroutine.Step();
            if (!coroutine.done)
                coroutines.Add(coroutine);
            return coroutine;
        }

        internal static void AddInvoke(MonoBehaviour owner, MethodInfo method, float delay)
        {
            invokes.Add((Time.time + delay, owner, method));
        }

        internal static void CancelInvoke(MonoBehaviour owner, string name)
        {
            invokes.RemoveAll(call => call.owner == owner && call.method.Name == name);
        }

        internal static MethodInfo Method(Type type, string name, int parameters)
        {
            var key = (type, name, parameters);
            if (!methods.TryGetValue(key, out MethodInfo found))
            {
                for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
                methods[key] = found;
            }
            return found;
        }

        // A script's exception is printed and the frame goes on, as Unity logs it.
        internal static void Log(Exception e)
        {
            string where = e.TargetSite == null ? "" : " (" + e.TargetSite.DeclaringType?.Name + "." + e.TargetSite.Name + ")";
            // Prints one line with the type, message and throwing method; Unity's console also
            // keeps the stack trace.
            Console.WriteLine(e.GetType().Name + ": " + e.Message + where);
        }

        static void PhysicsStep(float dt)
        {
            foreach (NavMeshAgent agent in LiveComponents<NavMeshAgent>().ToList())
                if (agent.enabled)
                    agent.Step(dt);
            // Bodies move by velocity alone; unlike Unity, there is no gravity and no collision
            // response.
            foreach (Rigidbody body in LiveComponents<Rigidbody>().ToList())
                if (!body.isKinematic)
                    body.transform.position += body.velocity * dt;
            List<Collider> colliders = LiveComponents<Collider>().Where(c => c.enabled).ToList();
            // Only the trigger's own scripts get OnTriggerEnter, no Rigidbody is needed, and no
            // stay or exit messages are sent; Unity also tells the other collider's object and
            // needs a Rigidbody on one side.
            foreach (Collider trigger in colliders.Where(c => c.isTrigger))
                foreach (Collider other in colliders)
                {
                    if (other == trigger || other.gameObject == trigger.gameObject)
                        continue;
                    var pair = (trigger, other);
                    if (!trigger.Overlaps(other))
                        touching.Remove(pair);
                    else if (touching.Add(pair))
                        foreach (MonoBehaviour behaviour in trigger.gameObject.components.OfType<MonoBehaviour>().ToList())
                            if (behaviour.isActiveAndEnabled)
                                behaviour.Send("OnTriggerEnter", other);
                }
        }
    }
}
