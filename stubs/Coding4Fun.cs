// Stand-in for Coding4Fun's Windows Phone toolkit (not served here): the InputPrompt, which the device shows while it
// is open and confirms with the line typed next.
using System;

namespace Coding4Fun.Phone.Controls
{
    public enum PopUpResult { Ok }

    public class PopUpEventArgs<T, TPopUpResult> : EventArgs
    {
        public T Result { get; internal set; }
    }

    public class InputPrompt
    {
        internal static InputPrompt Open;

        public event EventHandler<PopUpEventArgs<string, PopUpResult>> Completed;

        public void Show() => Open = this;

        internal void Confirm(string text)
        {
            Open = null;
            Completed?.Invoke(this, new PopUpEventArgs<string, PopUpResult> { Result = text });
        }
    }
}
