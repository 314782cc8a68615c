// Stand-in for the game's script host: not the real renderer. It records what the script shows,
// so that the host side (the example, the tests) can print or read it.
using System.Collections.Generic;
using System.Drawing;

namespace GTA
{
    public enum Font
    {
        ChaletComprimeCologne,
    }

    public static class UI
    {
        // The host's fixed script canvas.
        public const int WIDTH = 1280;
        public const int HEIGHT = 720;

        public static readonly List<string> Subtitles = new List<string>();
        public static readonly List<string> Notifications = new List<string>();
        /// <summary>The texts drawn in the current frame, in drawing order.</summary>
        public static readonly List<UIText> Drawn = new List<UIText>();

        public static void ShowSubtitle(string message, int duration)
        {
            Subtitles.Add(message);
        }

        public static void Notify(string message, bool blinking)
        {
            Notifications.Add(message);
        }
    }

    public class UIText
    {
        public UIText(string caption, Point position, float scale, Color color, Font font, bool centered)
        {
            Caption = caption;
            Position = position;
            Color = color;
            Centered = centered;
        }

        public string Caption { get; }
        public Point Position { get; }
        public Color Color { get; }
        public bool Centered { get; }

        public void Draw()
        {
            UI.Drawn.Add(this);
        }
    }
}
