// Stand-in for Coding4Fun's Windows Phone toolkit (not served here): the InputPrompt, which the device shows while it
// is open and closes with the line typed next: its text, confirmed, or the Back key.
using System;

namespace Coding4Fun.Phone.Controls
{
    public enum PopUpResult { Ok, Cancelled }

    public class PopUpEventArgs<T, TPopUpResult> : EventArgs
    {
        public T Result { get; internal set; }
        public TPopUpResult PopUpResult { get; internal set; }
    }

    public class InputPrompt
    {
        internal static InputPrompt Open;

        public event EventHandler<PopUpEventArgs<string, PopUpResult>> Completed;

        public void Show() => Open = this;

        internal void Close(string text, PopUpResult result)
        {
            Open = null;
            Completed?.Invoke(this, new PopUpEventArgs<string, PopUpResult> { Result = text, PopUpResult = result });
        }
    }
}
