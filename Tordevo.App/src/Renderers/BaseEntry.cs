using Xamarin.Forms;

namespace Tordevo.App.Renderers
{
    /// <summary>
    /// The keyboard's return key of a BaseEntry, in the order of Xamarin.Forms.ReturnType.
    /// </summary>
    public enum BaseEntryReturnType
    {
        Default,
        Done,
        Go,
        Next,
        Search,
        Send
    }

    /// <summary>
    /// An entry whose return key the Android renderer sets; pressing it raises Completed.
    /// </summary>
    public class BaseEntry : Entry
    {
        public static new readonly BindableProperty ReturnTypeProperty =
            BindableProperty.Create(nameof(ReturnType), typeof(BaseEntryReturnType), typeof(BaseEntry), BaseEntryReturnType.Done,
                propertyChanged: (bindable, oldValue, newValue) => bindable.SetValue(Entry.ReturnTypeProperty, (ReturnType)(int)newValue));

        public new BaseEntryReturnType ReturnType
        {
            get => (BaseEntryReturnType)GetValue(ReturnTypeProperty);
            set => SetValue(ReturnTypeProperty, value);
        }

        public void InvokeCompleted() => SendCompleted();
    }
}
