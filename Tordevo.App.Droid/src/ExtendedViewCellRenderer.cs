/*
 * Colours an ExtendedViewCell's native view with its selected or unselected background colour. The
 * renderer keeps the last cell view it built and a selection flag. GetCellCore resets the flag to
 * false, and each IsSelected change flips the flag and repaints that view.
 */
using Android.Content;
using Tordevo.App.CustomControls;
using Tordevo.App.Droid;
using System.ComponentModel;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportCell(typeof(ExtendedViewCell), typeof(ExtendedViewCellRenderer))]

namespace Tordevo.App.Droid
{
  public class ExtendedViewCellRenderer : ViewCellRenderer
  {
    Android.Views.View _cellCore;
    bool _selected;

    protected override Android.Views.View GetCellCore(Xamarin.Forms.Cell item, Android.Views.View convertView, Android.Views.ViewGroup parent, Context context)
    {
      // Locks on the renderer to guard the two fields that OnCellPropertyChanged also uses.
      lock (this)
      {
        _cellCore = base.GetCellCore(item, convertView, parent, context);
        _selected = false;
      }

      return _cellCore;
    }

    protected override void OnCellPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      base.OnCellPropertyChanged(sender, e);

      var extendedViewCell = sender as ExtendedViewCell;

      lock (this)
      {
        if (e.PropertyName == "IsSelected")
        {
          // The flag is flipped, not read from the cell. Starting from false, the first IsSelected
          // change paints the selected colour and the second paints the unselected one.
          _selected = !_selected;

          if (_selected)
          {
            _cellCore.SetBackgroundColor(extendedViewCell.SelectedBackgroundColor.ToAndroid());
          }
          else
          {
            _cellCore.SetBackgroundColor(extendedViewCell.UnselectedBackgroundColor.ToAndroid());
          }
        }
      }
    }
  }
}
