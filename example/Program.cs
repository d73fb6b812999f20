// The console: takes typed lines as a player's clicks, the physics engine's triggers and the
// passing of time, and prints what a player would see after each.
using System.Collections;
using System.Globalization;
using System.Reflection;
using Assets.Source.Masters;
using UnityEngine;
using UnityEngine.UI;

// Build ends by running one frame, so the first view already shows the scene after Start has run.
Scene.Build();
View();
string line;
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0)
    {
        continue;
    }
    try
    {
        if (words[0] == "wait")
        {
            // wait 2 runs 64 frames of 1/32 second, moving Update-driven timers on by 2 seconds at
            // time scale 1.
            EngineLoop.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
        }
        else if (words[0] == "show")
        {
            Show(Find(words[1]));
        }
        else
        {
            Call(words);
        }
    }
    catch (Exception e)
    {
        // A bad command ends only itself; the view is still printed after it.
        Console.WriteLine("error: " + e.Message);
    }
    View();
}

// Active objects sort first and the sort is stable, so the first active object created with that
// name wins; no match gives null.
static GameObject Find(string name) => EngineLoop.objects.OrderBy(o => !o.activeInHierarchy).FirstOrDefault(o => o.name == name);

// The first word is target.method and the rest are arguments; for example rescueBtn.OnPointerClick
// finds no such method on the GameObject or its RectTransform, calls it on the Button, and passes
// null for the event data.
static void Call(string[] words)
{
    int dot = words[0].LastIndexOf('.');
    string target = words[0][..dot], method = words[0][(dot + 1)..];
    GameObject found = Find(target);
    IEnumerable<object> targets = found != null ? found.GetComponents<Component>().Prepend<object>(found)
        : EngineLoop.objects.SelectMany(o => o.GetComponents<Component>()).Where(c => c.GetType().Name == target);
    foreach (object t in targets)
    {
        // Takes the first method by that name with at least as many parameters as arguments given;
        // leftover parameters get null.
        MethodInfo m = t.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .FirstOrDefault(x => x.Name == method && x.GetParameters().Length >= words.Length - 1);
        if (m != null)
        {
            object[] args = m.GetParameters().Select((p, i) => i + 1 < words.Length ? Arg(p.ParameterType, words[i + 1]) : null).ToArray();
            m.Invoke(t, BindingFlags.DoNotWrapExceptions, null, args, null);
            return;
        }
    }
    throw new MissingMethodException("no method " + words[0]);
}

// Object parameters take the named object and component parameters that object's first component
// of the type; other types convert with the invariant culture.
static object Arg(Type type, string word)
{
    if (type == typeof(GameObject))
    {
        return Find(word);
    }
    if (typeof(Component).IsAssignableFrom(type))
    {
        return Find(word).GetComponents<Component>().FirstOrDefault(type.IsInstanceOfType);
    }
    return Convert.ChangeType(word, type, CultureInfo.InvariantCulture);
}

static void Show(GameObject o)
{
    Console.WriteLine($"{o.name}: active {o.activeSelf}, shown {o.activeInHierarchy}, at {o.transform.position}");
    foreach (Component c in o.GetComponents<Component>())
    {
        // Members from Component and Object, such as gameObject and name, are left out.
        IEnumerable<string> values = c.GetType().GetMembers(BindingFlags.Instance | BindingFlags.Public)
            .Where(m => m is FieldInfo or PropertyInfo && m.DeclaringType != typeof(Component) && m.DeclaringType != typeof(UnityEngine.Object))
            .Select(m => m.Name + " = " + Format(m is FieldInfo f ? f.GetValue(c) : ((PropertyInfo)m).GetValue(c)));
        Console.WriteLine($"  {c.GetType().Name}: {string.Join(", ", values)}");
    }
}

// The string case comes before IEnumerable so text is not printed as a list of characters.
static string Format(object value) => value switch
{
    null => "null",
    Component c => c.gameObject.name,
    UnityEngine.Object o => o.name,
    string s => s,
    IEnumerable e => "[" + string.Join(", ", e.Cast<object>().Select(Format)) + "]",
    _ => value.ToString()
};

static void View()
{
    // A screen is an active object right under the canvas, or one anywhere whose name ends in
    // Screen, such as chooseSteeringScreen inside ChangeModeMenu.
    IEnumerable<string> screens = EngineLoop.objects.Where(o => o.activeInHierarchy && (o.transform.parent == Scene.canvas.transform || o.name.EndsWith("Screen"))).Select(o => o.name);
    Console.WriteLine($"[{GameMaster.instance.gameState}] screens: {string.Join(", ", screens)}; time scale {Time.timeScale}");
    foreach (Text text in EngineLoop.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<Text>()))
    {
        Console.WriteLine($"  {text.gameObject.name}: {text.text}");
    }
}
