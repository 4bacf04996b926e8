// The host: plays the Unity editor's part and no more. It opens a project, invokes editor menu
// items, enters and leaves play mode (installing the app container stand-in and running the
// [RuntimeInitializeOnLoadMethod]s of TTSDK and the game scripts), runs frames, queues clicks
// and typed values for the IMGUI pass, and prints what the last pass drew.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// Keeps no play state of its own: every command acts on the static EngineLoop and on
    /// UnityEditor.EditorApplication, so a second Host drives the same engine.
    /// </summary>
    public class Host
    {
        public string ProjectDir { get; }

        /// <summary>The game's script assembly (--scripts), or null.</summary>
        public Assembly Scripts { get; }

        public Host(string projectDir, string scriptsPath = null)
        {
            // A play session left running by an earlier Host is ended first, so its quit callbacks
            // run before the engine is reset below.
            if (EngineLoop.IsPlaying) EngineLoop.ExitPlayMode();
            // Resolved now, before the working directory moves into the project, so a relative
            // --scripts path is read against the directory the program started in.
            if (!string.IsNullOrEmpty(scriptsPath)) scriptsPath = Path.GetFullPath(scriptsPath);
            // With no project directory given, a new temporary folder is used, such as
            // ttsdk-project- followed by the first 8 hex digits of a new GUID.
            ProjectDir = Path.GetFullPath(projectDir ?? Path.Combine(Path.GetTempPath(), "ttsdk-project-" + Guid.NewGuid().ToString("N").Substring(0, 8)));
            Directory.CreateDirectory(ProjectDir);
            UnityEditor.EditorApplication.OpenProject(ProjectDir);
            EngineLoop.Reset();
            EngineLoop.ProjectPath = ProjectDir;
            // From here on, relative paths resolve inside the project folder.
            Directory.SetCurrentDirectory(ProjectDir);
            if (!string.IsNullOrEmpty(scriptsPath)) Scripts = Assembly.LoadFrom(scriptsPath);
        }

        /// <summary>Runs one command line; false when the command was quit.</summary>
        public bool Execute(string commandLine)
        {
            var line = (commandLine ?? "").Trim();
            // Blank lines and lines starting with # do nothing but still count as success, so
            // input keeps being read.
            if (line.Length == 0 || line.StartsWith("#")) return true;
            int sp = line.IndexOf(' ');
            // Splits at the first space: "frame 10" gives cmd "frame" and rest "10".
            var cmd = sp < 0 ? line : line.Substring(0, sp);
            var rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
            switch (cmd)
            {
                case "menu": Menu(rest); break;
                case "play": Play(); break;
                case "frame":
                    int n = 1;
                    // A bare "frame" runs one frame and "frame 0" runs none. A negative or
                    // non-numeric count prints the usage and runs nothing.
                    if (rest.Length > 0 && (!int.TryParse(rest, out n) || n < 0)) { Console.WriteLine("usage: frame [N]"); break; }
                    Frame(n);
                    break;
                case "click": Click(Unquote(rest)); break;
                case "type":
                    var (label, value) = SplitLabelValue(rest);
                    if (label == null) { Console.WriteLine("usage: type LABEL VALUE"); break; }
                    Type(label, value);
                    break;
                case "screen": Screen(); break;
                // Returning false tells the reader loop in Program to stop.
                case "quit": Quit(); return false;
                default: Console.WriteLine("unknown command: " + cmd + " (menu, play, frame, click, type, screen, quit)"); break;
            }
            return true;
        }

        /// <summary>Invokes the static method marked [MenuItem(path)] in the loaded assemblies, then lets the editor repaint.</summary>
        public void Menu(string path)
        {
            path = Unquote(path ?? "");
            MethodInfo command = null, validate = null;
            foreach (var asm in Assemblies())
                foreach (var type in Types(asm))
                    foreach (var m in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        foreach (var attr in m.GetCustomAttributes(typeof(UnityEditor.MenuItemAttribute), false).Cast<UnityEditor.MenuItemAttribute>())
                        {
                            if (attr.menuItem != path) continue;
                            // Across all assemblies, the first method found for each role wins:
                            // one validator and one command per path.
                            if (attr.validate) validate = validate ?? m;
                            else command = command ?? m;
                        }
            if (command == null) { Console.WriteLine("no menu item: " + path); return; }
            // A validator that does not return bool is ignored, and the command runs as if it were
            // enabled.
            if (validate != null && validate.ReturnType == typeof(bool) && !(bool)validate.Invoke(null, null))
            {
                Console.WriteLine("menu item disabled: " + path);
                return;
            }
            // A command taking one parameter gets null for it. ExitGUIException ends the command
            // silently; any other exception is logged through its inner exception.
            try { command.Invoke(null, command.GetParameters().Length == 0 ? null : new object[] { null }); }
            catch (TargetInvocationException e) when (e.InnerException is ExitGUIException) { }
            catch (TargetInvocationException e) { UnityEngine.Debug.LogException(e.InnerException); }
            // One frame runs so the editor can repaint after the command.
            Frame(1);
        }

        /// <summary>Enters play mode: the app container stand-in, then the [RuntimeInitializeOnLoadMethod]s of TTSDK and the game scripts.</summary>
        public void Play()
        {
            if (EngineLoop.IsPlaying) { Console.WriteLine("already playing"); return; }
            ContainerStub.AppContainer.Install();
            var assemblies = new List<Assembly> { typeof(TTSDK.TT).Assembly };
            if (Scripts != null) assemblies.Add(Scripts);
            EngineLoop.EnterPlayMode(assemblies);
        }

        public void Frame(int n = 1)
        {
            // n of 0 runs no frame.
            for (int i = 0; i < n; i++) EngineLoop.Frame();
        }

        public void Click(string label) => EngineLoop.QueueClick(label);

        public void Type(string label, string value) => EngineLoop.TypeValue(label, value);

        /// <summary>Prints and returns what the last GUI pass drew.</summary>
        public IReadOnlyList<string> Screen()
        {
            // Copied once, so the printed count and the lines printed come from the same snapshot.
            var lines = EngineLoop.LastScreen.ToList();
            Console.WriteLine("--- screen (" + lines.Count + " lines) ---");
            foreach (var l in lines) Console.WriteLine(l);
            Console.WriteLine("--- end of screen ---");
            return lines;
        }

        /// <summary>Leaves play mode (Application.quitting, OnApplicationQuit, OnDisable, OnDestroy).</summary>
        public void Quit()
        {
            if (EngineLoop.IsPlaying) EngineLoop.ExitPlayMode();
        }

        private IEnumerable<Assembly> Assemblies()
        {
            var list = new List<Assembly> { Assembly.Load("TTSDK.Tool"), typeof(UnityEditor.EditorWindow).Assembly, typeof(TTSDK.TT).Assembly };
            if (Scripts != null) list.Add(Scripts);
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
                if (!list.Contains(a) && a.GetReferencedAssemblies().Any(r => r.Name == "UnityEditor")) list.Add(a);
            // Distinct drops an assembly listed twice, for example when Scripts is already among
            // the fixed entries.
            return list.Distinct();
        }

        private static IEnumerable<System.Type> Types(Assembly asm)
        {
            // When some types fail to load, the ones that did load are still searched.
            try { return asm.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
        }

        private static string Unquote(string s)
        {
            s = s.Trim();
            // A quote is stripped only as a matching pair at both ends: "\"a b\"" gives a b, while
            // "\"a" stays as it is.
            return s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"' ? s.Substring(1, s.Length - 2) : s;
        }

        /// <summary>"LABEL VALUE": a quoted label may hold spaces; else the label is the first word.</summary>
        private static (string, string) SplitLabelValue(string rest)
        {
            rest = rest.Trim();
            if (rest.Length == 0) return (null, null);
            if (rest[0] == '"')
            {
                // An unclosed quote returns no label, which Execute reports as a usage error.
                int end = rest.IndexOf('"', 1);
                if (end < 0) return (null, null);
                // "\"Nick name\" Bob" gives label Nick name and value Bob.
                return (rest.Substring(1, end - 1), Unquote(rest.Substring(end + 1)));
            }
            int sp = rest.IndexOf(' ');
            // "Name \"Bob Smith\"" gives Name and Bob Smith; a lone word "Name" gives Name and an
            // empty value.
            return sp < 0 ? (rest, "") : (rest.Substring(0, sp), Unquote(rest.Substring(sp + 1)));
        }
    }
}
