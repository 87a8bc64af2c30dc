// The console host: plays the part of the Unity player. It starts the game through GameStart, reads commands from standard
// input, one a line, and turns them into input and frames of 1/60 s.
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

static class Program
{
    const float FrameTime = 1f / 60f;
    const string Help = "commands: wait SECONDS | tap | drag DX | press METHOD [ARG] | back | focus on|off | show | quit";

    static void Main()
    {
        Console.WriteLine(Help);
        GameStart.Launch();
        EngineHost.Frame(FrameTime);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (a.Length == 0) continue;
            switch (a[0])
            {
                case "wait": EngineHost.Run(float.Parse(a[1], CultureInfo.InvariantCulture), FrameTime); break;
                case "tap": EngineHost.Deliver(() => Touch(0f, false)); break;
                case "drag": EngineHost.Deliver(() => Touch(float.Parse(a[1], CultureInfo.InvariantCulture), true)); break;
                case "press": EngineHost.Deliver(() => Press(a[1], a.Length > 2 ? a[2] : null)); break;
                case "back": EngineHost.PressKey(KeyCode.Escape); break;
                case "focus": EngineHost.Focus(a.Length > 1 && a[1] == "on"); break;
                case "show": Show(); break;
                case "quit": PlayerPrefs.Save(); return;
                default: Console.WriteLine(Help); continue;
            }
            EngineHost.Frame(FrameTime);
        }
        PlayerPrefs.Save();
    }

    /// <summary>A press and release on the play area; a drag moves by DX in between.</summary>
    static void Touch(float dx, bool drag)
    {
        UGUIEvent touch = UIManager.Instance.m_TouchPlayEvent;
        PointerEventData e = new PointerEventData(null) { delta = new Vector2(dx, 0f) };
        touch.OnPointerDown(e);
        if (drag)
        {
            touch.OnBeginDrag(e);
            touch.OnDrag(e);
            touch.OnEndDrag(e);
        }
        touch.OnPointerUp(e);
    }

    /// <summary>
    /// A button: calls that public handler on the newest open window or scene UI that has it. A toggle's handler OnToggle_X
    /// first moves the Toggle_X beside it, as a tap does; ButtonEvent_X calls nothing while a Btn_X beside it is hidden.
    /// A component argument, such as the Text of a link, is that component of the window's child named ARG.
    /// </summary>
    static void Press(string method, string arg)
    {
        MonoBehaviour[] all = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>();
        for (int i = all.Length - 1; i >= 0; i--)
        {
            MethodInfo m = all[i].GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public);
            if (m == null || m.DeclaringType.Assembly != typeof(GameStart).Assembly) continue;
            ParameterInfo[] p = m.GetParameters();
            Type type = p.Length == 0 ? null : p[0].ParameterType;
            object[] args = type == null ? new object[0] : new object[] { !typeof(Component).IsAssignableFrom(type) ? Convert.ChangeType(arg, type, CultureInfo.InvariantCulture)
                : Array.Find(all[i].GetComponentsInChildren<Component>(true), c => c.name == arg && type.IsInstanceOfType(c)) ?? throw new ArgumentException(all[i].name + " has no " + arg) };
            string field = method.StartsWith("OnToggle_") ? method.Substring(2) : method.Replace("ButtonEvent_", "Btn_");
            object control = all[i].GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.GetValue(all[i]);
            GameObject button = control as GameObject ?? (control as Button)?.gameObject;
            if (button != null && !button.activeInHierarchy)
            {
                Console.WriteLine(method + ": " + button.name + " is hidden");
                return;
            }
            if (control is Toggle toggle) toggle.isOn = (bool)args[0];
            m.Invoke(all[i], args);
            return;
        }
        Console.WriteLine("nothing open has " + method);
    }

    static float Angle(Vector3 p)
    {
        return Mathf.Repeat(Mathf.Atan2(p.y, p.x) * Mathf.Rad2Deg + 90f, 360f);
    }

    static void Show()
    {
        if (UIManager.Instance != null)
        {
            foreach (Transform child in UIManager.Instance.transform)
            {
                Console.WriteLine(child.name + (child.gameObject.activeSelf ? string.Empty : " (off)"));
                foreach (Transform t in child.GetComponentsInChildren<Transform>())
                {
                    if (t == child) continue;
                    Text text = t.GetComponent<Text>();
                    Toggle toggle = t.GetComponent<Toggle>();
                    Slider slider = t.GetComponent<Slider>();
                    Image image = t.GetComponent<Image>();
                    Graphic graphic = t.GetComponent<Graphic>();
                    string state = !t.gameObject.activeInHierarchy || (graphic != null && graphic.color.a == 0f) ? "off" : text != null ? "\"" + text.text.Replace("\n", " | ") + "\""
                        : toggle != null ? (toggle.isOn ? "on" : "off") : slider != null ? slider.value.ToString("F2")
                        : image != null && image.fillAmount < 1f ? "fill " + image.fillAmount.ToString("F2") : null;
                    if (state != null) Console.WriteLine("  " + t.name + ": " + state);
                }
            }
        }
        SkinSceneManager skins = SkinSceneManager.Instance;
        if (skins != null)
        {
            ScrollRoot scroll = skins.m_ScrollRoot;
            int selected = Mathf.RoundToInt(-scroll.transform.localPosition.x / scroll.CellGap);
            int i = 0;
            foreach (Transform skin in scroll.transform) Console.WriteLine("skin " + skin.name + (i++ == selected ? " (selected)" : string.Empty));
        }
        GameSceneManager game = GameSceneManager.Instance;
        if (game == null) return;
        Console.WriteLine("score " + game.GameScore + "  power " + game.GamePower + "  level " + GameData.GetLevelCurrent() + "  best " + GameData.GetScoreBest());
        PlayerBall ball = PlayerBall.Instance;
        if (ball == null || !ball.gameObject.activeInHierarchy) return;
        Console.WriteLine("ball " + ball.m_ColorType + " at " + Angle(ball.transform.position).ToString("F0"));
        foreach (ObstacleBase ring in game.List_CurrentObstacle)
        {
            string blocks = string.Empty;
            foreach (ObstacleUnit unit in ring.GetComponentsInChildren<ObstacleUnit>())
            {
                if (unit.m_Type == ObstacleConfig.ColorType.None) continue;
                CircleUnit arc = unit as CircleUnit;
                float centre = Angle(unit.GetCenter());
                blocks += arc != null ? "  " + unit.m_Type + " " + Mathf.Repeat(centre - arc.AngleCurrent / 2f, 360f).ToString("F0") + "-" + Mathf.Repeat(centre + arc.AngleCurrent / 2f, 360f).ToString("F0")
                    : "  " + unit.m_Type + " " + centre.ToString("F0");
            }
            Console.WriteLine("ring +" + (ring.transform.position.z - ball.transform.position.z).ToString("F1") + ":" + blocks);
        }
    }
}
