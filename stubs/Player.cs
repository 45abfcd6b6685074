// Stand-in for Unity's player, the program's start: it builds a scene, runs its frames and takes
// typed lines as a user's clicks. See README.md for the lines it takes.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Player
{
    public static void Main(string[] args)
    {
        SceneManager.LoadScene(args.Length > 0 ? args[0] : "main");
        string line;
        while (!Application.quitting && (line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            try
            {
                Run(line);
            }
            catch (Exception e)
            {
                Console.WriteLine("[error] " + e.GetBaseException().Message);
            }
        }
    }

    // One typed line: "Type.Method [argument]", "wait SECONDS" or "show".
    public static void Run(string line)
    {
        string[] words = line.Trim().Split(' ', 2);
        if (words[0] == "wait")
        {
            // Unity's player waits in real time, but here "wait" runs fixed 0.02 s frames back to
            // back at once: "wait 1.5" is 75 frames, and the 0.001 margin stops float error from
            // adding a 76th.
            for (double left = double.Parse(words[1], CultureInfo.InvariantCulture); left > 0.001; left -= Time.deltaTime)
            {
                Engine.Frame();
            }
        }
        else if (words[0] == "show")
        {
            foreach (GameObject root in Engine.objects.Where(o => o.transform.parent == null).ToArray())
            {
                Show(root.transform, "", 0);
            }
        }
        else if (words[0].Contains('.'))
        {
            string[] call = words[0].Split('.');
            Type type = typeof(Player).Assembly.GetType(call[0]);
            MethodInfo method = type?.GetMethod(call[1]);
            Object target = type == null ? null : Object.FindObjectOfType(type);
            if (method == null || target == null)
            {
                throw new Exception("nothing active answers " + words[0]);
            }
            object[] arguments = method.GetParameters()
                .Select(p => Convert.ChangeType(words[1], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
            method.Invoke(target, arguments);
        }
        else if (words[0] != "")
        {
            throw new Exception("type Type.Method [argument], wait SECONDS, show or quit");
        }
    }

    // Each active object that holds a Text or a sprite, with its path and its x on screen where not 0.
    private static void Show(Transform transform, string path, float x)
    {
        if (!transform.gameObject.activeSelf)
        {
            return;
        }
        path += transform.name;
        x += transform.localPosition.x;
        string at = x == 0 ? "" : " (x " + x.ToString("0", CultureInfo.InvariantCulture) + ")";
        Text text = transform.GetComponent<Text>();
        Sprite sprite = transform.GetComponent<Image>()?.sprite ?? transform.GetComponent<SpriteRenderer>()?.sprite;
        if (text != null)
        {
            Console.WriteLine(path + at + ": " + text.text);
        }
        else if (sprite != null)
        {
            Console.WriteLine(path + at + ": [" + sprite.name + "]");
        }
        foreach (Transform child in transform.children.ToArray())
        {
            Show(child, path + "/", x);
        }
    }
}
