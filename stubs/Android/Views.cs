// Stand-in for Mono.Android's Android.Views and Android.Widget: the native views that the app's
// renderers make and set.
using System;
using Android.Content;

namespace Android.Views
{
    public class View
    {
        public View(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        public Android.Graphics.Color? BackgroundColor { get; private set; }

        public void SetBackgroundColor(Android.Graphics.Color color) => BackgroundColor = color;
    }

    public class ViewGroup : View
    {
        public ViewGroup(Context context) : base(context)
        {
        }

        public class LayoutParams
        {
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; }

            public int Height { get; }
        }
    }
}

namespace Android.Views.InputMethods
{
    public enum ImeAction
    {
        Done = 6,
        Go = 2,
        Next = 5,
        Search = 3,
        Send = 4
    }
}

namespace Android.Widget
{
    using Android.Views;
    using Android.Views.InputMethods;

    public class TextView : View
    {
        private EventHandler<EditorActionEventArgs> _editorAction;

        public TextView(Context context) : base(context)
        {
        }

        public ImeAction ImeOptions { get; set; }

        public string ImeActionLabel { get; private set; }

        /// <summary>
        /// A handler here takes the place of the view's own editor action listener.
        /// </summary>
        public event EventHandler<EditorActionEventArgs> EditorAction
        {
            add => _editorAction += value;
            remove => _editorAction -= value;
        }

        /// <summary>
        /// The listener the view's renderer gives it, used while no EditorAction handler is set.
        /// </summary>
        internal Action OnEditorActionListener { get; set; }

        public void SetImeActionLabel(string label, ImeAction action)
        {
            ImeActionLabel = label;
            // The stub also overwrites ImeOptions with the action, while Android leaves imeOptions
            // as they are and keeps the action as a separate action id for the label.
            ImeOptions = action;
        }

        /// <summary>
        /// The user pressed the keyboard's action key.
        /// </summary>
        internal void PressImeAction()
        {
            if (_editorAction != null)
                _editorAction(this, new EditorActionEventArgs(ImeOptions));
            else
                OnEditorActionListener?.Invoke();
        }

        /// <summary>
        /// Mono.Android's args also carry the KeyEvent and a Handled flag for the handler to set,
        /// but these carry only the action id.
        /// </summary>
        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(ImeAction actionId)
            {
                ActionId = actionId;
            }

            public ImeAction ActionId { get; }
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
        }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context)
        {
        }

        public new class LayoutParams : ViewGroup.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }
        }
    }
}
