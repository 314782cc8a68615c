// Stand-in for the game's script host: not the real API, only the members the KillCounter script
// calls. The host side (the example, the tests) raises the events that the game would.
using System;
using System.Windows.Forms;

namespace GTA
{
    public abstract class Script
    {
        public event EventHandler Tick;
        public event KeyEventHandler KeyUp;

        /// <summary>Host side: runs one frame. The renderer keeps only what this frame draws.</summary>
        public void RaiseTick()
        {
            UI.Drawn.Clear();
            Tick?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Host side: forwards a key that was released.</summary>
        public void RaiseKeyUp(Keys key)
        {
            KeyUp?.Invoke(this, new KeyEventArgs(key));
        }
    }
}
