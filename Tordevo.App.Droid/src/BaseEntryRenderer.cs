/*
 * Android renderer for BaseEntry. It sets the keyboard's action key and label from the entry's
 * ReturnType. When that key is pressed, it unfocuses the entry unless the type is Next, then
 * raises the entry's Completed. The key handler is rebuilt on every element change around the
 * current entry.
 */
using System;
using Android.Content;
using Android.Views.InputMethods;
using Android.Widget;
using Tordevo.App.Droid;
using Tordevo.App.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(BaseEntry), typeof(BaseEntryRenderer))]

namespace Tordevo.App.Droid
{
  public class BaseEntryRenderer : EntryRenderer
  {
    Context localContext;
    /// <summary>
    /// Kept so the handler can be detached when the element changes.
    /// </summary>
    EventHandler<TextView.EditorActionEventArgs> _editorAction;

    public BaseEntryRenderer(Context context) : base(context)
    {
      localContext = context;
    }

    protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
    {
      base.OnElementChanged(e);

      var entry = this.Element as BaseEntry;
      if (this.Control != null && entry != null)
      {
        SetReturnType(entry);

        // Each element change replaces the handler of the element before, so only the current
        // entry raises Completed, once.
        if (_editorAction != null)
          Control.EditorAction -= _editorAction;
        _editorAction = (object sender, TextView.EditorActionEventArgs args) =>
        {
          // For Next the entry keeps focus; every other return type unfocuses it first.
          if (entry.ReturnType != BaseEntryReturnType.Next)
          {
            // Any exception from Unfocus is swallowed, so Completed is still raised.
            try
            {
              entry.Unfocus();
            }
            catch(Exception ex)
            {

            }
          }

          entry.InvokeCompleted();
        };
        Control.EditorAction += _editorAction;
      }
    }

    /// <summary>
    /// Each case sets both the IME action and its visible label. Any value not listed gets Done.
    /// </summary>
    void SetReturnType(BaseEntry entry)
    {
      switch (entry.ReturnType)
      {
        case BaseEntryReturnType.Go:
          {
            Control.ImeOptions = ImeAction.Go;
            Control.SetImeActionLabel("Go", ImeAction.Go);
            break;
          }
        case BaseEntryReturnType.Next:
          {
            Control.ImeOptions = ImeAction.Next;
            Control.SetImeActionLabel("Next", ImeAction.Next);
            break;
          }

        case BaseEntryReturnType.Send:
          {
            Control.ImeOptions = ImeAction.Send;
            Control.SetImeActionLabel("Send", ImeAction.Send);
            break;
          }

        case BaseEntryReturnType.Search:
          {
            Control.ImeOptions = ImeAction.Search;
            Control.SetImeActionLabel("Search", ImeAction.Search);
            break;
          }
        default:
          {
            Control.ImeOptions = ImeAction.Done;
            Control.SetImeActionLabel("Done", ImeAction.Done);
            break;
          }
      }
    }
  }
}
