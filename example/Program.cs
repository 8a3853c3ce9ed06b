using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the editor's part: loads Intro, then reads typed lines until quit or the end of input. A
/// word that names a MenuButtons method clicks that button while the menu is loaded; `gizmos` draws
/// the gizmos; otherwise `name=value` sets an axis, a word holds a button or key, and a number runs
/// that many seconds (else one frame) before all are let go. Each line ends with what the screen shows.
/// </summary>
public static class Program
{
    public static void Main()
    {
        // Seeded, so a typed session plays the same each time.
        UnityEngine.Random.InitState(1);
        Scenes.register();
        Engine.loadScene("Intro");
        show();

        string line;
        while (!Application.hasQuit && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            MenuButtons menu = UnityEngine.Object.FindObjectsOfType<MenuButtons>().FirstOrDefault();
            MethodInfo button = words.Length > 0 ? typeof(MenuButtons).GetMethod(words[0], BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly) : null;
            if (menu != null && button != null)
            {
                button.Invoke(menu, button.GetParameters().Length == 0 ? null : new object[] { float.Parse(words[1], CultureInfo.InvariantCulture) });
                Engine.frame();
            }
            else if (words.Length == 1 && words[0] == "gizmos")
                Engine.drawGizmos().ForEach(Console.WriteLine);
            else
            {
                float seconds = 0.0f;
                foreach (string word in words)
                {
                    string[] axis = word.Split('=');
                    if (axis.Length == 2)
                        Input.setAxis(axis[0], float.Parse(axis[1], CultureInfo.InvariantCulture));
                    else if (float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out float number))
                        seconds = number;
                    else Input.hold(word);
                }
                Engine.run(Math.Max(seconds, Time.deltaTime));
                Input.releaseAll();
            }
            show();
        }
    }

    /// <summary>
    /// The scene and time, the water, the players, the camera, the dinos (state and place), the eggs
    /// (place) and splashes, then each active panel, UI text and slider.
    /// </summary>
    static void show()
    {
        string screen = string.Format(CultureInfo.InvariantCulture, "[{0} {1:F2}s]", Engine.sceneName, Time.time);
        if (GameHandler.hasInstance)
        {
            screen += string.Format(CultureInfo.InvariantCulture, " water {0:F2}", GameHandler.instance.waterObject.position.y);
            foreach (Player player in Player.getAll().Where(p => p.gameObject.activeSelf))
                screen += " " + player.name + " " + player.transform.position;
            screen += " camera " + GameObject.Find("Camera").transform.position;
            screen += " dinos " + Boid.getAll().Count + " (" + string.Join(", ", Boid.getAll().Select(b => b.state + " " + b.transform.position)) + ")";
            GameObject[] eggs = GameObject.FindGameObjectsWithTag("Egg");
            screen += " eggs " + eggs.Length + " (" + string.Join(", ", eggs.Select(e => e.transform.position)) + ")"
                + " splashes " + UnityEngine.Object.FindObjectsOfType<Transform>().Count(t => t.name == "Splash(Clone)");
        }
        Console.WriteLine(screen);
        foreach (GameObject panel in GameObject.FindGameObjectsWithTag("Panel"))
            Console.WriteLine("  [" + panel.name + "]");
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
            Console.WriteLine("  " + text.name + ": " + text.text);
        foreach (Slider slider in UnityEngine.Object.FindObjectsOfType<Slider>())
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "  {0}: {1:F0}", slider.name, slider.value));
    }
}
