// Stands in for Unity's player: the scene, the order of script messages, the frame loop and the text touch panel.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Player
    {
        /// <summary>Game time that one frame advances (scaled by Time.timeScale).</summary>
        public const float FrameStep = 1f / 30f;
        const int IdleFrameLimit = 300;
        const int BusyMilliseconds = 10000;

        /// <summary>Commands of the touch panel besides frames, back and quit: word to action on the rest of the line.</summary>
        public static Dictionary<string, Action<string>> Commands = new Dictionary<string, Action<string>>();
        public static TextWriter Output = Console.Out;
        /// <summary>Called by Application.LoadLevel with the scene name, after the old scene's objects are gone, to create the new scene's root objects.</summary>
        public static Action<string> SceneLoader;
        /// <summary>While this answers true the game waits on something outside the loop (e.g. a server reply) and the loop keeps running frames.</summary>
        public static Func<bool> Busy;
        /// <summary>While this answers true the game waits on something outside that has not arrived yet: the loop waits with it, running no frame, so that the frames a wait takes do not depend on real time.</summary>
        public static Func<bool> Awaiting;
        public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static string PersistentDataPath = Path.Combine(Environment.CurrentDirectory, "save");
        public static RuntimePlatform Platform = RuntimePlatform.Android;
        public static bool QuitRequested;
        public static string LastOpenedUrl;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static int frameCount;
        internal static string pendingLevel;

        internal class Invocation
        {
            public MonoBehaviour owner;
            public string methodName;
            public double due;
            public float repeatRate;
            /// <summary>The frame count when it was asked for, and its delay.</summary>
            public int madeFrame;
            public float time;
        }

        /// <summary>A delay of at least this many seconds is a timer that closes what it showed (a toast, a tooltip).</summary>
        const float ShowingTimer = 1f;
        /// <summary>The last command's frames stopped before such a timer ran out.</summary>
        static bool held;

        /// <summary>The active root objects of the scene in the order they were made.</summary>
        public static IEnumerable<GameObject> RootObjects
        {
            get
            {
                foreach (GameObject gameObject in objects.ToArray())
                    if (gameObject.transform.parent == null && gameObject.activeSelf && !gameObject.destroyed)
                        yield return gameObject;
            }
        }

        /// <summary>The active object at a path of names joined by '/' from a root, or null.</summary>
        public static GameObject FindByPath(string path)
        {
            string[] names = path.Split('/');
            foreach (GameObject root in RootObjects)
            {
                if (root.name != names[0])
                    continue;
                Transform current = root.transform;
                for (int i = 1; i < names.Length && current != null; i++)
                    current = current.children.Find(child => child.name == names[i] && child.gameObject.activeSelf);
                if (current != null)
                    return current.gameObject;
            }
            return null;
        }

        /// <summary>Destroys every object and clears time, coroutines, invokes, loaded assets, PlayerPrefs and the random seed.</summary>
        public static void Reset()
        {
            foreach (GameObject gameObject in objects.ToArray())
                if (gameObject.transform.parent == null)
                    DestroyNow(gameObject);
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            Resources.loaded.Clear();
            PlayerPrefs.values = null;
            Random.seed = 0;
            Time.now = 0;
            Time.unscaledNow = 0;
            Time.timeScale = 1f;
            Time.fixedDeltaTime = 0.02f;
            frameCount = 0;
            pendingLevel = null;
            Application.loadedLevelName = "";
            Input.escape = false;
            Input.mouse = Vector3.zero;
            Input.mouseHeld = false;
            QuitRequested = false;
            held = false;
            LastOpenedUrl = null;
        }

        public static void RunFrames(int count)
        {
            Stopwatch clock = new Stopwatch();
            bool patient = true;
            for (int i = 0; i < count && !QuitRequested; i++)
            {
                patient = patient && AwaitOutside(clock);
                Frame();
            }
        }

        /// <summary>Sleeps while the game waits on something outside, the time on clock; false once clock has passed BusyMilliseconds.</summary>
        static bool AwaitOutside(Stopwatch clock)
        {
            clock.Start();
            while (WWW.pending > 0 || (Awaiting != null && Awaiting()))
            {
                if (clock.ElapsedMilliseconds > BusyMilliseconds)
                    break;
                Thread.Sleep(1);
            }
            clock.Stop();
            return clock.ElapsedMilliseconds <= BusyMilliseconds;
        }

        /// <summary>
        /// One frame: Start of new behaviours, FixedUpdate, Update, coroutines, invokes, LateUpdate,
        /// end-of-frame coroutines, the destroys and level load asked for, then time moves on.
        /// </summary>
        public static void Frame()
        {
            frameCount++;
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (behaviour.started || !behaviour.live || behaviour.destroyed)
                    continue;
                behaviour.started = true;
                if (Call(behaviour, "Start") is IEnumerator routine)
                    StartCoroutine(behaviour, routine, null);
            }
            Send("FixedUpdate");
            Send("Update");
            foreach (Coroutine coroutine in coroutines.ToArray())
                if (!coroutine.done && coroutine.yieldFrame < frameCount && coroutine.Ready())
                    Step(coroutine);
            foreach (Invocation invocation in invokes.ToArray())
            {
                if (invocation.due > Time.now + 1e-6 || !invokes.Contains(invocation))
                    continue;
                if (invocation.repeatRate > 0f)
                    invocation.due += invocation.repeatRate;
                else
                    invokes.Remove(invocation);
                Call(invocation.owner, invocation.methodName);
            }
            Send("LateUpdate");
            foreach (Coroutine coroutine in coroutines.ToArray())
                if (!coroutine.done && coroutine.wait is WaitForEndOfFrame)
                    Step(coroutine);
            coroutines.RemoveAll(coroutine => coroutine.done);
            while (destroyQueue.Count > 0)
            {
                Object[] doomed = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object obj in doomed)
                    DestroyNow(obj);
            }
            if (pendingLevel != null)
                LoadLevel();
            Input.escape = false;
            Input.mousePressed = false;
            Input.mouseReleased = false;
            Time.now += FrameStep * Time.timeScale;
            Time.unscaledNow += FrameStep;
        }

        static void Send(string message)
        {
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
                if (behaviour.started && behaviour.live && !behaviour.destroyed)
                    Call(behaviour, message);
        }

        static bool Idle()
        {
            return coroutines.Count == 0 && invokes.Count == 0 && destroyQueue.Count == 0 && pendingLevel == null
                && !behaviours.Exists(behaviour => !behaviour.started && behaviour.live);
        }

        /// <summary>
        /// The loop of the touch panel: reads one command a line and after each runs frames until the
        /// game is idle (at most IdleFrameLimit frames after the last wait on something outside, and
        /// not past a timer that would close what the command showed).
        /// </summary>
        public static void Run(TextReader input, TextWriter output)
        {
            Output = output;
            RunUntilIdle();
            string line;
            while (!QuitRequested && (line = input.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0)
                    continue;
                int space = line.IndexOf(' ');
                string word = space < 0 ? line : line.Substring(0, space);
                string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
                if (word == "quit")
                    break;
                if (word == "frames" && int.TryParse(rest, out int count))
                {
                    held = false;
                    RunFrames(count);
                    continue;
                }
                // What a timer is about to close stays for a screen; any other command first lets
                // the held frames run.
                while (held && word != "screen")
                    RunUntilIdle();
                if (word == "back")
                    Input.escape = true;
                else if (word == "drag")
                    Drag(rest);
                else if (Commands.TryGetValue(word, out Action<string> command))
                {
                    try
                    {
                        command(rest);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
                else
                {
                    Output.WriteLine("unknown command: " + word);
                    continue;
                }
                RunUntilIdle();
            }
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
                if (behaviour.live && !behaviour.destroyed)
                    Call(behaviour, "OnApplicationQuit");
            Output.Flush();
        }

        /// <summary>
        /// "drag FROM TO" (two paths, as FindByPath takes them; they may hold spaces): the left
        /// button presses on FROM's position, holds there a frame, moves over TO's a frame and lets
        /// go there. Screen points are world positions, as the Camera stand-in maps them.
        /// </summary>
        static void Drag(string paths)
        {
            for (int space = paths.IndexOf(' '); space >= 0; space = paths.IndexOf(' ', space + 1))
            {
                GameObject from = FindByPath(paths.Substring(0, space));
                GameObject to = FindByPath(paths.Substring(space + 1));
                if (from == null || to == null)
                    continue;
                Input.mouse = from.transform.position;
                Input.mouseHeld = Input.mousePressed = true;
                RunFrames(2);
                Input.mouse = to.transform.position;
                RunFrames(1);
                Input.mouseHeld = false;
                Input.mouseReleased = true;
                RunFrames(1);
                return;
            }
            Output.WriteLine("no such objects: " + paths);
        }

        /// <summary>
        /// Runs frames until the game is idle, at most IdleFrameLimit frames after the last wait on
        /// something outside, and stops (held) before a timer of ShowingTimer seconds or more, asked
        /// for during these frames, runs out: the player reads what it shows first.
        /// </summary>
        static void RunUntilIdle()
        {
            int since = frameCount;
            held = false;
            Stopwatch clock = new Stopwatch();
            for (int quietFrames = 1; !QuitRequested; quietFrames++)
            {
                bool waiting = WWW.pending > 0 || (Busy != null && Busy());
                if (waiting)
                {
                    AwaitOutside(clock);
                    quietFrames = 0;
                }
                if (invokes.Exists(invocation => invocation.madeFrame >= since && invocation.repeatRate == 0f && invocation.time >= ShowingTimer && invocation.due <= Time.now + 1e-6))
                {
                    held = true;
                    break;
                }
                Frame();
                if (waiting ? clock.ElapsedMilliseconds > BusyMilliseconds : quietFrames >= IdleFrameLimit || Idle())
                    break;
            }
        }

        internal static IEnumerable<Object> FindAll(Type type)
        {
            foreach (GameObject gameObject in objects.ToArray())
            {
                if (!gameObject.activeInHierarchy)
                    continue;
                if (type.IsInstanceOfType(gameObject))
                    yield return gameObject;
                foreach (Component component in gameObject.components.ToArray())
                    if (type.IsInstanceOfType(component) && !component.destroyed)
                        yield return component;
            }
        }

        /// <summary>Calls a script's method by name, of any access, declared in its class or a base; null when it has none.</summary>
        internal static object Call(object target, string methodName, params object[] args)
        {
            Type type = target.GetType();
            if (!methods.TryGetValue((type, methodName, args.Length), out MethodInfo method))
            {
                for (Type declaring = type; declaring != null && method == null; declaring = declaring.BaseType)
                    foreach (MethodInfo candidate in declaring.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (candidate.Name == methodName && candidate.GetParameters().Length == args.Length)
                        {
                            method = candidate;
                            break;
                        }
                methods[(type, methodName, args.Length)] = method;
            }
            if (method == null)
                return null;
            try
            {
                return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return null;
            }
        }

        /// <summary>Awake (once) and OnEnable for a component whose object is active in the scene.</summary>
        internal static void Wake(Component component)
        {
            if (component.destroyed || !component.gameObject.activeInHierarchy)
                return;
            if (!component.awoken)
            {
                component.awoken = true;
                if (component is MonoBehaviour)
                    Call(component, "Awake");
            }
            if (component is Behaviour behaviour && behaviour.enabled && !behaviour.live && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy)
            {
                behaviour.live = true;
                if (behaviour is MonoBehaviour)
                    Call(behaviour, "OnEnable");
            }
        }

        internal static void Disable(Behaviour behaviour)
        {
            if (!behaviour.live)
                return;
            behaviour.live = false;
            if (behaviour is MonoBehaviour)
                Call(behaviour, "OnDisable");
        }

        /// <summary>Brings the messages of an object and its children in line with whether it is active in the scene.</summary>
        internal static void Sync(GameObject gameObject)
        {
            bool active = gameObject.activeInHierarchy;
            foreach (Component component in gameObject.components.ToArray())
            {
                if (gameObject.activeInHierarchy != active)
                    return;
                if (active)
                    Wake(component);
                else if (component is Behaviour behaviour)
                {
                    Disable(behaviour);
                    if (behaviour is MonoBehaviour script)
                        StopCoroutines(script, coroutine => true);
                }
            }
            foreach (Transform child in gameObject.transform.children.ToArray())
                if (gameObject.activeInHierarchy == active)
                    Sync(child.gameObject);
        }

        static void Subtree(GameObject gameObject, List<GameObject> found)
        {
            found.Add(gameObject);
            foreach (Transform child in gameObject.transform.children)
                Subtree(child.gameObject, found);
        }

        /// <summary>Destroys at once: OnDisable, then OnDestroy for what was awake, over the object's whole hierarchy.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            List<GameObject> tree = new List<GameObject>();
            List<Component> components = new List<Component>();
            if (obj is GameObject gameObject)
            {
                Subtree(gameObject, tree);
                foreach (GameObject member in tree)
                    components.AddRange(member.components);
            }
            else if (obj is Component component && !(obj is Transform))
                components.Add(component);
            foreach (Component component in components)
                if (component is Behaviour behaviour)
                {
                    Disable(behaviour);
                    if (behaviour is MonoBehaviour script)
                        StopCoroutines(script, coroutine => true);
                }
            foreach (Component component in components)
            {
                if (component.awoken && component is MonoBehaviour && !component.destroyed)
                    Call(component, "OnDestroy");
                component.destroyed = true;
                if (component is MonoBehaviour script)
                {
                    behaviours.Remove(script);
                    invokes.RemoveAll(invocation => ReferenceEquals(invocation.owner, script));
                }
            }
            obj.destroyed = true;
            foreach (GameObject member in tree)
            {
                member.destroyed = true;
                objects.Remove(member);
            }
            if (obj is GameObject root)
                root.transform.Attach(null);
            else if (obj is Component component)
                component.gameObject.components.Remove(component);
        }

        static void LoadLevel()
        {
            string levelName = pendingLevel;
            pendingLevel = null;
            foreach (GameObject root in objects.FindAll(gameObject => gameObject.transform.parent == null))
                if (!root.keepOnLoad)
                    DestroyNow(root);
            Application.loadedLevelName = levelName;
            SceneLoader?.Invoke(levelName);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine(owner, routine, methodName);
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            List<Coroutine> stopped = coroutines.FindAll(coroutine => !coroutine.done && ReferenceEquals(coroutine.owner, owner) && match(coroutine));
            foreach (Coroutine coroutine in stopped)
                coroutine.done = true;
            foreach (Coroutine coroutine in stopped)
                Finish(coroutine);
        }

        /// <summary>Runs a coroutine to its next yield and notes what it waits for.</summary>
        internal static void Step(Coroutine coroutine)
        {
            while (true)
            {
                IEnumerator routine = coroutine.stack.Peek();
                bool more;
                try
                {
                    more = routine.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    coroutine.stack.Clear();
                    more = false;
                }
                if (coroutine.done)
                    return;
                if (!more)
                {
                    if (coroutine.stack.Count > 1)
                    {
                        coroutine.stack.Pop();
                        continue;
                    }
                    coroutine.done = true;
                    Finish(coroutine);
                    return;
                }
                object wait = routine.Current;
                if (wait is IEnumerator nested)
                {
                    coroutine.stack.Push(nested);
                    continue;
                }
                coroutine.wait = wait;
                coroutine.yieldFrame = frameCount;
                if (wait is WaitForSeconds seconds)
                    coroutine.resumeTime = Time.now + seconds.seconds;
                else if (wait is Coroutine other && !other.done)
                    other.waiters.Add(coroutine);
                return;
            }
        }

        static void Finish(Coroutine coroutine)
        {
            coroutines.Remove(coroutine);
            foreach (Coroutine waiter in coroutine.waiters)
                if (!waiter.done && waiter.wait == coroutine)
                    Step(waiter);
        }
    }
}
