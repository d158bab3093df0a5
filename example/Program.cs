// The start: does Unity's part. Loads the game scene, then reads lines from standard input until it
// ends, echoing each:
//   <object> <method> [args]   calls the method on the object's component, as a tap or the engine would
//   wait <seconds>             runs that much simulated time
//   show                       prints the active objects and what they show
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        GameScene.Load();
        string line;
        // The loop stops at the end of input, where ReadLine returns null.
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            // Runs of spaces are dropped, so a blank line gives no words and does nothing.
            Run(line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
            // One frame passes after every line, including blank or failed ones.
            Engine.Step(Engine.FrameTime);
        }
    }

    static void Run(string[] words)
    {
        if (words.Length == 0)
            return;
        if (words[0] == "show")
        {
            Show();
            return;
        }
        // A wait without exactly one argument falls through to the object lookup below.
        if (words[0] == "wait" && words.Length == 2)
        {
            Engine.Step(float.Parse(words[1], CultureInfo.InvariantCulture));
            return;
        }
        GameObject target = FindObject(words[0]);
        string[] args = words.Skip(2).ToArray();
        // This takes the first method by that name, public or not and inherited ones included,
        // that fits the arguments: no fewer parameters than arguments and no more required ones.
        // For example, AllTweenkleShineLED with the single argument 2 matches its one float
        // parameter.
        MethodInfo method = target == null || words.Length < 2 ? null : target.GetComponents<Component>()
            .SelectMany(c => c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            .FirstOrDefault(m => m.Name == words[1] && m.GetParameters().Length >= args.Length
                && m.GetParameters().Count(p => !p.IsOptional) <= args.Length);
        if (method == null)
        {
            Console.WriteLine("No such object or method: " + string.Join(" ", words));
            return;
        }
        try
        {
            // Given the match above, only optional parameters can be left out, so each missing one
            // takes its default.
            object[] values = method.GetParameters().Select((p, i) => Convert(p, i < args.Length ? args[i] : null)).ToArray();
            // The method is called on the first component of the object whose type has it.
            method.Invoke(target.GetComponents<Component>().First(method.DeclaringType.IsInstanceOfType), values);
        }
        catch (Exception e)
        {
            // Invoke wraps the method's own exception, so the inner message is the one printed.
            Console.WriteLine("ERROR: " + (e.InnerException ?? e).Message);
        }
    }

    static GameObject FindObject(string name)
    {
        GameObject go;
        // A destroyed object in Objects tests false, and then GameObject.Find, which sees only
        // active objects, takes over.
        return GameScene.Objects.TryGetValue(name, out go) && go ? go : GameObject.Find(name);
    }

    static object Convert(ParameterInfo parameter, string text)
    {
        Type type = parameter.ParameterType;
        if (text == null)
            return parameter.IsOptional ? parameter.DefaultValue : null;
        if (type == typeof(GameObject))
            return FindObject(text);
        if (type.IsEnum)
            return Enum.Parse(type, text);
        // Parsing uses the invariant culture, so 0.5 reads as a half whatever the machine's
        // locale.
        return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    static void Show()
    {
        // Only active objects are listed.
        foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>())
        {
            string shown = string.Join(" ", go.GetComponents<Component>().Select(Describe).Where(s => s != null));
            Console.WriteLine(go.name + (shown.Length > 0 ? ": " + shown : string.Empty));
        }
    }

    static string Describe(Component component)
    {
        if (component is UILabel label)
            return "\"" + label.text + "\"";
        if (component is UISprite sprite)
            return "fill " + sprite.fillAmount.ToString("0.00", CultureInfo.InvariantCulture);
        if (component is Renderer renderer)
        {
            // The face is the offset over the scale: an offset of 0.6 with a scale of 0.2 gives
            // face 3, and 0.## drops trailing zeros.
            float face = renderer.material.GetTextureOffset("_MainTex").y / renderer.material.GetTextureScale("_MainTex").y;
            return "face " + face.ToString("0.##", CultureInfo.InvariantCulture);
        }
        if (component is Rigidbody)
            return "position " + component.transform.position;
        return null;
    }
}
