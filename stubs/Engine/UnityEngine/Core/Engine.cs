// Stand-in for the Unity engine's player loop (internal): object registry, lifecycle calls, coroutines, deferred destroy and Instantiate's copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal sealed class Hooks
    {
        public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy, OnApplicationQuit;
        public int order;
    }

    internal static class Engine
    {
        internal static readonly List<GameObject> gos = new List<GameObject>();
        internal static readonly List<Component> live = new List<Component>();
        internal static readonly List<Component> startQ = new List<Component>();
        internal static readonly List<Coroutine> cos = new List<Coroutine>();
        internal static readonly List<(Object o, float at)> destroyQ = new List<(Object, float)>();
        internal static readonly List<GameObject> deferred = new List<GameObject>();
        internal static readonly List<Action<float>> tickers = new List<Action<float>>();
        internal static int depth;
        internal static bool quit;
        static bool eof;
        static SceneData scope;
        internal static SceneData loading, active = NewScene("Untitled"), ddol = NewScene("DontDestroyOnLoad");
        internal static SceneData Cur => depth > 0 ? scope : loading ?? active;
        internal static SceneData NewScene(string name) => new SceneData { name = name, path = "", isLoaded = true };

        internal static void Clear()
        {
            foreach (var g in gos) { g.destroyed = true; foreach (var c in g.comps) c.destroyed = true; }
            gos.Clear(); live.Clear(); startQ.Clear(); cos.Clear(); destroyQ.Clear(); deferred.Clear();
            depth = 0; scope = loading = null; quit = false;
            active = NewScene("Untitled"); ddol = NewScene("DontDestroyOnLoad");
        }

        // ---- reflection ----
        static readonly Dictionary<Type, Hooks> hooks = new Dictionary<Type, Hooks>();
        internal static Hooks HooksOf(Type t)
        {
            if (hooks.TryGetValue(t, out var h)) return h;
            MethodInfo F(string n) => FindMethod(t, n, null, true);
            h = new Hooks
            {
                Awake = F("Awake"), OnEnable = F("OnEnable"), Start = F("Start"), Update = F("Update"), LateUpdate = F("LateUpdate"),
                OnDisable = F("OnDisable"), OnDestroy = F("OnDestroy"), OnApplicationQuit = F("OnApplicationQuit"),
                order = t.GetCustomAttribute<DefaultExecutionOrder>(true)?.order ?? 0
            };
            return hooks[t] = h;
        }
        static int Order(Component c) => HooksOf(c.GetType()).order;

        internal static MethodInfo FindMethod(Type t, string name, object arg, bool noArgs = false)
        {
            for (; t != null && t != typeof(Object); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    var p = m.GetParameters();
                    if (p.Length == 0 || (!noArgs && p.Length == 1 && (arg == null ? !p[0].ParameterType.IsValueType : p[0].ParameterType.IsInstanceOfType(arg)))) return m;
                }
            return null;
        }

        internal static void Invoke(object target, MethodInfo m, object[] args = null)
        {
            if (m == null) return;
            try
            {
                // Any hook that returns IEnumerator is run as a coroutine, including Awake, Update
                // and OnDisable. Unity accepts only Start among these hooks as a coroutine.
                if (m.Invoke(target, args) is IEnumerator e && target is MonoBehaviour mb) StartCo(mb, e, null);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        // ---- tree helpers ----
        internal static IEnumerable<GameObject> Tree(GameObject g)
        {
            yield return g;
            foreach (var c in g.transform.children.ToArray())
                foreach (var x in Tree(c.go)) yield return x;
        }
        static IEnumerable<Component> Comps(GameObject g, bool activeOnly) =>
            Tree(g).Where(x => !activeOnly || x.activeInHierarchy).SelectMany(x => x.comps.ToArray());

        // ---- lifecycle ----
        internal static void Build(SceneData s, Action f)
        {
            var ps = scope; scope = s; depth++;
            try { f(); }
            finally { scope = ps; depth--; }
            if (depth > 0) return;
            while (deferred.Count > 0)
            {
                var gs = deferred.Distinct().ToList(); deferred.Clear();
                Activate(gs.Where(g => !g.destroyed && g.sceneData != null).SelectMany(g => Comps(g, true)).Distinct());
            }
        }

        static void Activate(IEnumerable<Component> cs)
        {
            foreach (var c in cs.OrderBy(Order).ToList())
            {
                if (c.destroyed || c.dying || c.go.sceneData == null || !c.go.activeInHierarchy) continue;
                var h = HooksOf(c.GetType());
                if (!c.awoken) { c.awoken = true; live.Add(c); Invoke(c, h.Awake); }
                if (!c.on && !c.destroyed && c.Enabled && c.go.activeInHierarchy)
                {
                    c.on = true; Invoke(c, h.OnEnable);
                    if (!c.started) startQ.Add(c);
                }
            }
        }

        internal static void Added(Component c)
        {
            if (depth > 0) deferred.Add(c.go);
            else if (c.go.sceneData != null && c.go.activeInHierarchy) Activate(new[] { c });
        }

        internal static void ActiveChanged(GameObject g, bool was)
        {
            bool now = g.activeInHierarchy;
            if (g.sceneData == null || was == now) return;
            if (!now) Deactivate(g);
            else if (depth > 0) deferred.Add(g);
            else Activate(Comps(g, true));
        }

        static void Deactivate(GameObject g)
        {
            StopCos();
            foreach (var c in Comps(g, false).ToList())
                if (c.on && !c.destroyed && !c.go.activeInHierarchy) { c.on = false; Invoke(c, HooksOf(c.GetType()).OnDisable); }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.destroyed || !b.awoken || b.go.sceneData == null || !b.go.activeInHierarchy) return;
            if (b.m_Enabled && !b.on) Activate(new[] { b });
            else if (!b.m_Enabled && b.on) { b.on = false; Invoke(b, HooksOf(b.GetType()).OnDisable); }
        }

        internal static void SetScene(GameObject g, SceneData s)
        {
            bool inert = g.sceneData == null;
            foreach (var x in Tree(g)) x.sceneData = s;
            if (inert && s != null) ActiveChanged(g, false);
        }

        internal static void Kill(Object o)
        {
            if (o is null || o.destroyed || o.dying) return;
            if (o is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
            if (o is GameObject g)
            {
                var gs = Tree(g).ToList();
                foreach (var x in gs) { x.dying = true; foreach (var c in x.comps) c.dying = true; }
                StopCos();
                var cs = gs.SelectMany(x => x.comps).ToList();
                foreach (var c in cs) if (c.on) { c.on = false; Invoke(c, HooksOf(c.GetType()).OnDisable); }
                foreach (var c in cs) if (c.awoken) Invoke(c, HooksOf(c.GetType()).OnDestroy);
                g.transform.parent?.children.Remove(g.transform);
                foreach (var x in gs) { x.destroyed = true; foreach (var c in x.comps) c.destroyed = true; gos.Remove(x); }
            }
            else if (o is Component c)
            {
                c.dying = true; StopCos();
                if (c.on) { c.on = false; Invoke(c, HooksOf(c.GetType()).OnDisable); }
                if (c.awoken) Invoke(c, HooksOf(c.GetType()).OnDestroy);
                c.destroyed = true; c.go.comps.Remove(c);
            }
            else if (o is ScriptableObject s)
            {
                s.dying = true;
                if (s.on) { s.on = false; Invoke(s, HooksOf(s.GetType()).OnDisable); }
                Invoke(s, HooksOf(s.GetType()).OnDestroy);
                s.destroyed = true;
            }
            else o.destroyed = true;
        }

        static bool Doomed(Component c)
        {
            if (c.doomed) return true;
            for (var t = c.transform; t != null; t = t.parent) if (t.go.doomed) return true;
            return false;
        }

        // ---- coroutines ----
        static void StopCos()
        {
            foreach (var co in cos)
                if (co.owner.destroyed || co.owner.dying || !co.owner.go.activeInHierarchy || co.owner.go.dying) co.done = true;
        }

        internal static Coroutine StartCo(MonoBehaviour owner, IEnumerator e, string method)
        {
            if (e == null) throw new NullReferenceException("routine is null");
            if (owner.destroyed || owner.dying || owner.go.sceneData == null || !owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, root = e, method = method };
            co.stack.Add(e);
            cos.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                var top = co.stack[co.stack.Count - 1];
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.done = true; return; }
                if (co.done) return;
                if (!more)
                {
                    co.stack.RemoveAt(co.stack.Count - 1);
                    if (co.stack.Count > 0) continue;
                    co.done = true;
                    foreach (var p in cos.ToArray()) if (!p.done && p.wait == co) Step(p);
                    return;
                }
                var y = top.Current;
                if (y is IEnumerator ie) { co.stack.Add(ie); continue; }
                co.wait = y;
                co.frame = Time.frameCount + 1;
                if (y is WaitForSeconds w) co.until = Time.time + w.seconds;
                else if (y is WaitForEndOfFrame && !eof) co.frame--;
                return;
            }
        }

        static bool Due(Coroutine co) => co.wait switch
        {
            Coroutine c => c.done,
            AsyncOperation a => a.isDone,
            WaitForSeconds _ => Time.time >= co.until && Time.frameCount >= co.frame,
            _ => Time.frameCount >= co.frame
        };

        static void RunCos(bool atEnd)
        {
            eof = atEnd;
            StopCos();
            foreach (var co in cos.ToArray())
                if (!co.done && (co.wait is WaitForEndOfFrame) == atEnd && !co.owner.go.dying && Due(co)) Step(co);
            eof = false;
        }

        // ---- frame ----
        static List<Component> Running() => live.Where(c => !c.destroyed && c.on && c.started).OrderBy(Order).ToList();

        internal static void Frame(float dt)
        {
            SceneManager.ApplyPending();
            Time.Advance(dt);
            Input.Next();
            while (startQ.Count > 0)
            {
                var l = startQ.OrderBy(Order).ToList(); startQ.Clear();
                foreach (var c in l)
                    if (!c.destroyed && !c.started && c.on && !Doomed(c)) { c.started = true; Invoke(c, HooksOf(c.GetType()).Start); }
            }
            foreach (var c in Running()) if (c.on && !c.destroyed) Invoke(c, HooksOf(c.GetType()).Update);
            foreach (var t in tickers.ToArray())
                try { t(Time.deltaTime); } catch (Exception e) { Debug.LogException(e); }
            RunCos(false);
            foreach (var c in Running()) if (c.on && !c.destroyed) Invoke(c, HooksOf(c.GetType()).LateUpdate);
            RunCos(true);
            while (true)
            {
                var due = new List<Object>();
                destroyQ.RemoveAll(d => { if (d.at > Time.time + 1e-5f) return false; due.Add(d.o); return true; });
                if (due.Count == 0) break;
                foreach (var o in due) Kill(o);
            }
            live.RemoveAll(c => c.destroyed);
            cos.RemoveAll(c => c.done);
            if (quit && !Host.QuitRequested)
            {
                Host.QuitRequested = true;
                foreach (var c in live.Where(c => c.on).ToList()) Invoke(c, HooksOf(c.GetType()).OnApplicationQuit);
            }
        }

        // ---- Instantiate ----
        internal static Object Clone(Object orig, Transform parent, bool world, Vector3? pos, Quaternion? rot)
        {
            if (!orig) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = orig as GameObject ?? (orig as Component)?.go;
            if (src == null)
            {
                if (orig is ScriptableObject) return ScriptableObject.Create(orig.GetType(), so => { CopyFields(orig, so, x => x, 0); so.name = orig.name + "(Clone)"; });
                var n = (Object)Activator.CreateInstance(orig.GetType(), true);
                CopyFields(orig, n, x => x, 0);
                n.name = orig.name + "(Clone)";
                return n;
            }
            var map = new Dictionary<Object, Object>();
            GameObject root = null;
            Build(parent != null ? parent.go.sceneData : Cur, () =>
            {
                root = CopyTree(src, map, null);
                root.name = src.name + "(Clone)";
                Func<object, object> remap = x => x is Object u && map.TryGetValue(u, out var m) ? m : x;
                foreach (var kv in map.Where(kv => kv.Key is Component).ToList())
                {
                    (kv.Key as ISerializationCallbackReceiver)?.OnBeforeSerialize();
                    CopyFields(kv.Key, kv.Value, remap, 0);
                    (kv.Value as ISerializationCallbackReceiver)?.OnAfterDeserialize();
                }
                var rt = root.transform; var st = src.transform;
                if (parent != null) rt.SetParent(parent, false);
                if (pos != null) { rt.position = pos.Value; rt.rotation = rot.Value; }
                else if (parent == null || world) { rt.position = st.position; rt.rotation = st.rotation; }
            });
            return orig is Component oc ? map[oc] : root;
        }

        static GameObject CopyTree(GameObject s, Dictionary<Object, Object> map, Transform parent)
        {
            var g = new GameObject(s.transform.GetType(), s.name) { tag = s.tag, layer = s.layer };
            g.active = s.active;
            var t = g.transform; var st = s.transform;
            map[s] = g; map[st] = t;
            t.lp = st.lp; t.lr = st.lr; t.ls = st.ls;
            if (parent != null) t.Attach(parent);
            foreach (var c in s.comps.ToArray())
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = g; g.comps.Add(n); map[c] = n;
                if (c is Behaviour b) ((Behaviour)n).m_Enabled = b.m_Enabled;
            }
            foreach (var ch in st.children.ToArray()) CopyTree(ch.go, map, t);
            return g;
        }

        static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();
        static readonly Type[] stops = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject), typeof(Transform), typeof(object) };
        static FieldInfo[] Fields(Type t)
        {
            if (fields.TryGetValue(t, out var r)) return r;
            var l = new List<FieldInfo>();
            for (var b = t; b != null && !stops.Contains(b) && b.Assembly != typeof(object).Assembly; b = b.BaseType)
                foreach (var f in b.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Serial(f.FieldType)) l.Add(f);
            return fields[t] = l.ToArray();
        }

        /// <summary>
        /// Any struct passes, with or without [Serializable], and so do nested collections such as
        /// a List of arrays, so Instantiate deep-copies them. Unity's serializer needs
        /// [Serializable] on custom structs and skips nested collections.
        /// </summary>
        static bool Serial(Type t) =>
            t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t)
            || (t.IsArray && t.GetArrayRank() == 1 && Serial(t.GetElementType()))
            || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Serial(t.GetGenericArguments()[0]))
            || (t.IsClass && !t.IsAbstract && t.Assembly != typeof(object).Assembly && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t));

        static void CopyFields(object from, object to, Func<object, object> remap, int d)
        {
            foreach (var f in Fields(from.GetType())) f.SetValue(to, CopyVal(f.GetValue(from), remap, d));
        }

        static object CopyVal(object v, Func<object, object> remap, int d)
        {
            if (v == null || v is string) return v;
            var t = v.GetType();
            if (t.IsValueType && (t.IsPrimitive || t.IsEnum || d > 10 || t.Assembly == typeof(object).Assembly || t.Assembly == typeof(Object).Assembly)) return v;
            if (v is Object) return remap(v);
            if (v is UnityEventBase ev) return ev.CloneWithRemap(remap);
            if (d > 10) return null;
            if (v is Array a)
            {
                var n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyVal(a.GetValue(i), remap, d + 1), i);
                return n;
            }
            if (v is IList l && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var n = (IList)Activator.CreateInstance(t);
                foreach (var x in l) n.Add(CopyVal(x, remap, d + 1));
                return n;
            }
            (v as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            var c = t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(v, c, remap, d + 1);
            (c as ISerializationCallbackReceiver)?.OnAfterDeserialize();
            return c;
        }
    }
}
