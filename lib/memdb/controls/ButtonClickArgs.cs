using System;
using System.Windows.Forms;

namespace memdb.controls
{
    /// <summary>
    /// What a button's handler gets: the button, the window it sits on, that window's content
    /// control and the argument given with the button.
    /// </summary>
    public class ButtonClickArgs : EventArgs
    {
        public button ClickButton { get; private set; }
        public Form MainForm { get; private set; }
        public Control ContentControl { get; private set; }
        public object Args { get; set; }

        public ButtonClickArgs(button pClickButton, Form pMainForm, Control pContentControl, object pArgs)
        {
            ClickButton = pClickButton;
            MainForm = pMainForm;
            ContentControl = pContentControl;
            Args = pArgs;
        }
    }
}
