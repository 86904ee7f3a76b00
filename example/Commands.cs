// Typed commands: a tap sends the method to the named object (a name or an "A/B" path), its argument
// converted to the method's parameter type; a scenario message gets the argument as its Arg3 cell,
// left empty when no argument is typed.
// Only what a button or the scenario can call is reached: public methods and scenario messages.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Utage;

public static class Commands
{
    public static void Run(string line)
    {
        string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return;
        if (words[0] == "wait")
        {
            Loop.Seconds(float.Parse(words[1], CultureInfo.InvariantCulture));
            return;
        }
        if (words.Length < 2) throw new ArgumentException("usage: <object> <method> [arg] | wait <seconds>");
        GameObject target = GameObject.Find(words[0]);
        if (target == null) throw new ArgumentException("no active object named " + words[0]);
        if (!Methods(target, words[1]).Any(m => m.IsPublic || m.GetParameters().Any(p => p.ParameterType == typeof(AdvCommandSendMessageByName))))
            throw new ArgumentException(words[0] + " has no tap or scenario message " + words[1]);
        target.SendMessage(words[1], Argument(target, words[1], words.Length > 2 ? words[2] : null));
        Loop.Seconds(1f);
    }

    static MethodInfo[] Methods(GameObject target, string method) => target.GetComponents<MonoBehaviour>()
        .SelectMany(c => c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        .Where(m => m.Name == method && m.GetParameters().Length <= 1).ToArray();

    static object Argument(GameObject target, string method, string text)
    {
        Type type = Methods(target, method).Where(m => m.GetParameters().Length == 1)
            .Select(m => m.GetParameters()[0].ParameterType).FirstOrDefault() ?? typeof(string);
        if (type == typeof(AdvCommandSendMessageByName)) return new AdvCommandSendMessageByName(text);
        return text == null ? null : Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }
}
