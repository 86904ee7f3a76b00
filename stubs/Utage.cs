// Stand-in for the Utage visual-novel engine (an engine, not rebuilt here): views that open and
// close, an AdvEngine that prints the labels it is asked to play (the scenario files are not in this
// source), printed system dialogs that wait for a tap, scenario messages, and the timed colour fade.
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Utage
{
    /// <summary>A screen: Open activates it and sends it "OnOpen"; Close deactivates it.</summary>
    public class UguiView : MonoBehaviour
    {
        public void Open() => Open(null);
        public void Open(UguiView prev)
        {
            gameObject.SetActive(true);
            gameObject.SendMessage("OnOpen", null, SendMessageOptions.DontRequireReceiver);
        }
        public void Close() => gameObject.SetActive(false);
    }

    public class AdvConfig
    {
        public bool IsSkip { get; set; }
        public bool IsSkipUnread { get; set; }
    }

    public class AdvPage
    {
        readonly AdvEngine engine;
        internal AdvPage(AdvEngine engine) { this.engine = engine; }
        /// <summary>Skipping is possible on a page read before, or on any page with IsSkipUnread.</summary>
        public bool EnableSkip() => !engine.IsEndScenario && (engine.Config.IsSkipUnread || engine.IsReadLabel);
    }

    /// <summary>Plays no content: a label is printed, and the scenario pauses on the next frame.</summary>
    public class AdvEngine : MonoBehaviour
    {
        int pauseFrame;
        readonly System.Collections.Generic.HashSet<string> readLabels = new System.Collections.Generic.HashSet<string>();
        internal bool IsReadLabel { get; private set; }
        public AdvConfig Config { get; } = new AdvConfig();
        public AdvPage Page { get; }
        public bool IsEndScenario { get; private set; } = true;
        public bool IsPausingScenario => !IsEndScenario && Time.frameCount >= pauseFrame;

        AdvEngine() { Page = new AdvPage(this); }

        public void JumpScenario(string label)
        {
            IsReadLabel = !readLabels.Add(label);
            IsEndScenario = false;
            pauseFrame = Time.frameCount + 1;
            Loop.Print("scenario: " + label);
        }
        public void StartGame(string label) => JumpScenario(label);
        public void StartGame() => JumpScenario("Start");
        public void EndScenario() => IsEndScenario = true;
    }

    public class AdvUguiManager : MonoBehaviour
    {
        /// <summary>A tap on the novel text: there is no text to page here.</summary>
        public void OnPointerDown(BaseEventData data) { }
    }

    public enum AdvColumnName { Command, Arg1, Arg2, Arg3, Arg4, Arg5, Arg6 }

    /// <summary>A scenario's SendMessageByName command; its cells are given as text.</summary>
    public class AdvCommandSendMessageByName
    {
        readonly string[] cells = new string[Enum.GetValues(typeof(AdvColumnName)).Length];
        public AdvCommandSendMessageByName(string arg3) { cells[(int)AdvColumnName.Arg3] = arg3; }

        public T ParseCellOptional<T>(AdvColumnName column, T defaultVal)
        {
            string cell = cells[(int)column];
            return string.IsNullOrEmpty(cell) ? defaultVal : (T)Convert.ChangeType(cell, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    /// <summary>A printed dialog; a tap on a button (OnTapButton1/2) closes it and runs that button's action.</summary>
    public class SystemUiDialog1Button : MonoBehaviour
    {
        protected UnityAction action1;
        public void Open(string text, string buttonText1, UnityAction callbackOnClickButton1)
        {
            action1 = callbackOnClickButton1;
            gameObject.SetActive(true);
            Loop.Print("dialog: " + text + " [" + buttonText1 + "]");
        }
        public void OnTapButton1() { gameObject.SetActive(false); action1?.Invoke(); }
    }

    public class SystemUiDialog2Button : SystemUiDialog1Button
    {
        UnityAction action2;
        public void Open(string text, string buttonText1, string buttonText2, UnityAction callbackOnClickButton1, UnityAction callbackOnClickButton2)
        {
            action1 = callbackOnClickButton1;
            action2 = callbackOnClickButton2;
            gameObject.SetActive(true);
            Loop.Print("dialog: " + text + " [" + buttonText1 + "] [" + buttonText2 + "]");
        }
        public void OnTapButton2() { gameObject.SetActive(false); action2?.Invoke(); }
    }

    public class SystemUi : MonoBehaviour
    {
        public SystemUiDialog1Button dialog1Button;
        public SystemUiDialog2Button dialog2Button;

        public static SystemUi GetInstance() => FindObjectOfType<SystemUi>();
        public void OpenDialog1Button(string text, string buttonText1, UnityAction callbackOnClickButton1) =>
            dialog1Button.Open(text, buttonText1, callbackOnClickButton1);
        public void OpenDialog2Button(string text, string buttonText1, string buttonText2, UnityAction callbackOnClickButton1, UnityAction callbackOnClickButton2) =>
            dialog2Button.Open(text, buttonText1, buttonText2, callbackOnClickButton1, callbackOnClickButton2);
    }

    public enum ImageEffectType { ColorFade }

    public class ImageEffectBase : MonoBehaviour { }

    /// <summary>A full-screen colour over the camera; Strength is how much of it shows.</summary>
    public class ColorFade : ImageEffectBase
    {
        public Color color = Color.black;
        public float Strength = 1f;
    }

    public static class ImageEffectUtil
    {
        public static bool TryGetComonentCreateIfMissing(string type, out ImageEffectBase component, out bool alreadyEnabled, GameObject target)
        {
            component = target.GetComponent<ColorFade>();
            alreadyEnabled = component != null && component.enabled;
            if (component == null) component = target.AddComponent<ColorFade>();
            return true;
        }
    }

    /// <summary>Counts time over the frame loop and reports progress each frame, then completion.</summary>
    public class Timer : MonoBehaviour
    {
        float duration, elapsed;
        Action<Timer> onUpdate, onComplete;
        bool running;
        public bool AutoDestroy { get; set; }
        float Time01 => duration <= 0 ? 1f : Math.Min(1f, Math.Max(0f, (elapsed + 0.0001f) / duration));

        /// <summary>The game starts every timer at once (delay 0).</summary>
        public void StartTimer(float duration, Action<Timer> callbackUpdate, Action<Timer> callbackComplete, float delay)
        {
            this.duration = duration; elapsed = 0;
            onUpdate = callbackUpdate; onComplete = callbackComplete;
            running = true;
            onUpdate?.Invoke(this);
            if (duration <= 0) Finish();
        }

        public float GetCurve(float from, float to) => from + (to - from) * Time01;

        void Update()
        {
            if (!running) return;
            elapsed += UnityEngine.Time.deltaTime;
            onUpdate?.Invoke(this);
            if (elapsed >= duration - 0.0001f) Finish();
        }

        void Finish()
        {
            running = false;
            onComplete?.Invoke(this);
            if (AutoDestroy) Destroy(this);
        }
    }
}

/// <summary>Utage's title screen template: tapping a start label closes it and starts that label.</summary>
public class UtageUguiTitle : Utage.UguiView
{
    public UtageUguiMainGame mainGame;
    public UtageUguiConfig config;

    public void OnTapStartLabel(string label)
    {
        Close();
        mainGame.OpenStartLabel(label);
    }
}

/// <summary>Utage's main game template: plays the scenario; when it ends, closes and opens the title.</summary>
public class UtageUguiMainGame : Utage.UguiView
{
    [SerializeField] Utage.AdvEngine engine;
    public UtageUguiTitle title;
    public UtageUguiConfig config;

    public Utage.AdvEngine Engine => engine ? engine : (engine = FindObjectOfType<Utage.AdvEngine>());

    /// <summary>Auto paging: there are no pages to turn here.</summary>
    public void OnTapAuto(bool isAuto) { }
    public void OpenStartLabel(string label) { Open(); Engine.StartGame(label); }
    public void OpenStartGame() { Open(); Engine.StartGame(); }

    void Update()
    {
        if (Engine.IsEndScenario) { Close(); title.Open(); }
    }
}

/// <summary>Utage's config screen template.</summary>
public class UtageUguiConfig : Utage.UguiView
{
    [SerializeField] Utage.AdvEngine engine;
    public UtageUguiTitle title;

    public Utage.AdvEngine Engine => engine ? engine : (engine = FindObjectOfType<Utage.AdvEngine>());

    public virtual void OnTapBack() => Close();
}
