// Stand-in for Xamarin.Forms' Android platform: the screen. It shows the top page (and a dialog
// on top, if any) as text, numbers every element a user can act on, makes the renderers of shown
// elements, and carries out a user's action on a numbered element.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.Content;
using Android.Gms.Ads;
using Android.Runtime;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using AView = Android.Views.View;

namespace Xamarin.Forms.Platform.Android
{
    internal sealed class PhonePlatform
    {
        private readonly Dictionary<Element, IVisualElementRenderer> _renderers = new Dictionary<Element, IVisualElementRenderer>();
        private readonly Dictionary<Cell, CellRenderer> _cellRenderers = new Dictionary<Cell, CellRenderer>();
        private readonly HashSet<Cell> _appeared = new HashSet<Cell>();
        private readonly Dictionary<ListView, Cell> _selected = new Dictionary<ListView, Cell>();
        private readonly List<object> _dialogs = new List<object>();
        private readonly List<object> _targets = new List<object>();
        private List<Page> _shown = new List<Page>();
        private StringBuilder _screen;
        private int _indent;
        private bool _changed;

        public static PhonePlatform Current { get; set; }

        public Application Application { get; private set; }

        public FormsAppCompatActivity Activity { get; private set; }

        private IReadOnlyList<Page> ModalStack => Application?.MainPage?.Navigation.ModalStack ?? new List<Page>();

        public Page TopPage => ModalStack.Count > 0 ? ModalStack[ModalStack.Count - 1] : Application?.MainPage;

        public void Load(FormsAppCompatActivity activity, Application application)
        {
            Activity = activity;
            Application = application;
            // Alerts and action sheets are queued and shown as text one at a time, starting with
            // the oldest. Xamarin.Forms on Android opens a native dialog for each signal.
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, args) => _dialogs.Add(args));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, args) => _dialogs.Add(args));
        }

        public void Unload()
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
        }

        #region Screen

        /// <summary>
        /// Brings the shown pages up to date (appearing, disappearing). True when the app was told
        /// of something that it may still be working on.
        /// </summary>
        public bool Refresh()
        {
            _changed = false;
            var shown = new List<Page>();
            for (var page = TopPage; page != null; page = (page as IPageContainer<Page>)?.CurrentPage)
            {
                page.IsPlatformEnabled = true;
                foreach (var child in (page as MultiPage<Page>)?.Children ?? Enumerable.Empty<Page>())
                    child.IsPlatformEnabled = true;
                shown.Add(page);
            }
            foreach (var page in _shown.Where(p => !shown.Contains(p)).Reverse())
                page.SendDisappearing();
            foreach (var page in shown.Where(p => !_shown.Contains(p)))
            {
                page.SendAppearing();
                _changed = true;
            }
            _shown = shown;
            Render();
            return _changed;
        }

        public string Screen => _screen?.ToString() ?? "";

        private void Render()
        {
            _screen = new StringBuilder();
            _targets.Clear();
            _indent = 0;
            var page = TopPage;
            if (page == null)
            {
                Line("(the app shows nothing)");
                return;
            }
            RenderPage(page);
            var dialog = _dialogs.FirstOrDefault();
            if (dialog is AlertArguments alert)
            {
                Line($"-- alert: {alert.Title} --");
                if (!string.IsNullOrEmpty(alert.Message))
                    Line(alert.Message);
                Line("answers: " + string.Join(", ", new[] { alert.Accept, alert.Cancel }.Where(b => b != null).Select(b => $"\"{b}\"")));
            }
            else if (dialog is ActionSheetArguments sheet)
            {
                Line($"-- action sheet: {sheet.Title} --");
                var buttons = (sheet.Buttons ?? Enumerable.Empty<string>()).Concat(new[] { sheet.Destruction, sheet.Cancel }).Where(b => b != null);
                Line("answers: " + string.Join(", ", buttons.Select(b => $"\"{b}\"")));
            }
        }

        private void RenderPage(Page page)
        {
            Line($"== {page.GetType().Name}{(string.IsNullOrEmpty(page.Title) ? "" : ": " + page.Title)} ==");
            if (page is TabbedPage tabs)
            {
                foreach (var child in tabs.Children)
                    Target(child, $"tab \"{child.Title ?? Source(child.IconImageSource)}\"{(child == tabs.CurrentPage ? " (selected)" : "")}{(tabs.IsEnabled ? "" : " (disabled)")}");
                if (tabs.CurrentPage != null)
                    RenderPage(tabs.CurrentPage);
            }
            else if (page is CarouselPage carousel)
            {
                var index = carousel.Children.IndexOf(carousel.CurrentPage);
                Line($"page {index + 1} of {carousel.Children.Count}");
                if (index > 0)
                    Target(new Swipe(carousel, -1), "swipe to the previous page");
                if (index < carousel.Children.Count - 1)
                    Target(new Swipe(carousel, 1), "swipe to the next page");
                if (carousel.CurrentPage != null)
                    RenderElement(carousel.CurrentPage.Content);
            }
            else if (page is ContentPage content)
            {
                RenderElement(content.Content);
            }
        }

        private void RenderElement(Element element, HashSet<Element> covered = null)
        {
            if (!(element is VisualElement visual) || !visual.IsVisible || covered?.Contains(element) == true)
                return;
            EnsureRenderer(visual);
            switch (element)
            {
                case Label label:
                    var text = label.FormattedText?.ToString() ?? label.Text;
                    if (!string.IsNullOrWhiteSpace(text))
                        Line(text.Trim());
                    break;
                case Button button:
                    Target(button, $"button {ButtonName(button)}{(button.IsEnabled ? "" : " (disabled)")}");
                    break;
                case Entry entry:
                    var value = entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text;
                    Target(entry, $"entry \"{entry.Placeholder}\": {value}{(entry.IsEnabled ? "" : " (disabled)")}");
                    break;
                case Editor editor:
                    Target(editor, $"editor \"{editor.Placeholder}\": {editor.Text}");
                    break;
                case Switch toggle:
                    Target(toggle, $"switch {(toggle.IsToggled ? "on" : "off")}");
                    break;
                case ActivityIndicator indicator:
                    if (indicator.IsRunning)
                        Line("(busy)");
                    break;
                case Image image:
                    var source = Source(image.Source);
                    if (!string.IsNullOrEmpty(source))
                        Line($"(image {source})");
                    break;
                case ListView list:
                    RenderList(list);
                    break;
                default:
                    if (_renderers.TryGetValue(visual, out var renderer) && renderer.View is AdView ad)
                    {
                        Line($"(ad {ad.AdUnitId}, {ad.AdSize}{(ad.IsLoaded ? "" : ", not loaded")})");
                        break;
                    }
                    var children = ((IElementController)element).LogicalChildren;
                    var hidden = element is Grid grid ? CoveredViews(grid) : null;
                    foreach (var child in children)
                        RenderElement(child, hidden);
                    break;
            }
        }

        private void RenderList(ListView list)
        {
            if (list.IsPullToRefreshEnabled && list.RefreshCommand != null)
                Target(list, $"list (pull to refresh){(list.IsRefreshing ? " refreshing" : "")}");
            var cells = list.TemplatedItems;
            if (cells.Count == 0)
                Line("(empty list)");
            _indent++;
            for (var i = 0; i < cells.Count; i++)
            {
                var cell = cells[i];
                EnsureCellRenderer(cell);
                if (_appeared.Add(cell))
                {
                    list.SendCellAppearing(cell);
                    _changed = true;
                }
                Target(new Row(list, i, cell), "row");
                _indent++;
                if (cell is ViewCell viewCell)
                    RenderElement(viewCell.View);
                else if (cell is TextCell textCell)
                {
                    Line(textCell.Text);
                    if (!string.IsNullOrEmpty(textCell.Detail))
                        Line(textCell.Detail);
                }
                _indent--;
            }
            _indent--;
        }

        /// <summary>
        /// What a text-less button lies over in the same grid cell (images, labels, or a layout of
        /// them): the button is named by it, and it is not shown again.
        /// </summary>
        private static HashSet<Element> CoveredViews(Grid grid) =>
            new HashSet<Element>(grid.Children.Where(v => !(v is Button) && grid.Children.OfType<Button>()
                .Any(b => b.IsVisible && string.IsNullOrEmpty(b.Text) && Covers(b, v)) && Describe(v) != ""));

        /// <summary>
        /// The view's grid cell lies within the cells the button spans.
        /// </summary>
        private static bool Covers(View button, View view) =>
            Grid.GetRow(view) >= Grid.GetRow(button) && Grid.GetRow(view) < Grid.GetRow(button) + Grid.GetRowSpan(button)
            && Grid.GetColumn(view) >= Grid.GetColumn(button) && Grid.GetColumn(view) < Grid.GetColumn(button) + Grid.GetColumnSpan(button);

        private static string ButtonName(Button button)
        {
            if (!string.IsNullOrEmpty(button.Text))
                return $"\"{button.Text}\"";
            var under = (button.Parent as Grid)?.Children.Where(v => !(v is Button) && Covers(button, v)).Select(Describe).Where(d => d != "") ?? Enumerable.Empty<string>();
            var name = string.Join(" ", under);
            if (name == "" && button.ImageSource != null)
                name = $"({Source(button.ImageSource)})";
            return name != "" ? name : "(no label)";
        }

        /// <summary>
        /// A visible image as (file), a label as "text", a layout as what it holds.
        /// </summary>
        private static string Describe(View view)
        {
            if (!view.IsVisible)
                return "";
            switch (view)
            {
                case Image image:
                    var source = Source(image.Source);
                    return source != null ? $"({source})" : "";
                case Label label:
                    var text = label.FormattedText?.ToString() ?? label.Text;
                    return string.IsNullOrWhiteSpace(text) ? "" : $"\"{text.Trim()}\"";
                case Layout layout:
                    return string.Join(" ", ((IElementController)layout).LogicalChildren.OfType<View>().Select(Describe).Where(d => d != ""));
                default:
                    return "";
            }
        }

        private static string Source(ImageSource source)
        {
            switch (source)
            {
                case FileImageSource file: return file.File;
                case UriImageSource uri: return uri.Uri?.ToString();
                case null: return null;
                default: return "picture";
            }
        }

        private void Line(string text) => _screen.Append(' ', _indent * 2).AppendLine(text);

        private void Target(object target, string text)
        {
            _targets.Add(target);
            Line($"[{_targets.Count}] {text}");
        }

        private void EnsureRenderer(VisualElement element)
        {
            if (_renderers.ContainsKey(element))
                return;
            var type = Registrar.Registered.GetHandlerType(element.GetType());
            // An element with no exported renderer gets none here. Xamarin.Forms' Android platform
            // falls back to a default renderer for such elements.
            if (type == null || !typeof(IVisualElementRenderer).IsAssignableFrom(type))
                return;
            var renderer = (IVisualElementRenderer)Create(type);
            _renderers[element] = renderer;
            renderer.SetElement(element);
        }

        private void EnsureCellRenderer(Cell cell)
        {
            if (_cellRenderers.ContainsKey(cell))
                return;
            var type = Registrar.Registered.GetHandlerType(cell.GetType());
            // A cell with no exported renderer gets none here, so selection is never sent to it.
            // Xamarin.Forms falls back to its base CellRenderer.
            if (type == null || !typeof(CellRenderer).IsAssignableFrom(type))
                return;
            var renderer = (CellRenderer)Create(type);
            _cellRenderers[cell] = renderer;
            renderer.GetCell(cell, null, null, Forms.Context);
        }

        private static object Create(Type type) =>
            type.GetConstructor(new[] { typeof(Context) }) != null ? Activator.CreateInstance(type, Forms.Context) : Activator.CreateInstance(type);

        #endregion

        #region Actions

        private sealed class Row
        {
            public Row(ListView list, int index, Cell cell)
            {
                List = list;
                Index = index;
                Cell = cell;
            }

            public ListView List { get; }

            public int Index { get; }

            public Cell Cell { get; }
        }

        private sealed class Swipe
        {
            public Swipe(CarouselPage carousel, int step)
            {
                Carousel = carousel;
                Step = step;
            }

            public CarouselPage Carousel { get; }

            public int Step { get; }
        }

        private object TargetAt(int number)
        {
            if (_dialogs.Count > 0)
                throw new InvalidOperationException("A dialog is open: answer it, or press back.");
            if (number < 1 || number > _targets.Count)
                throw new InvalidOperationException($"There is no element [{number}] on the screen.");
            return _targets[number - 1];
        }

        public void Type(int number, string text)
        {
            switch (TargetAt(number))
            {
                case Entry entry when entry.IsEnabled:
                    entry.Text = text;
                    break;
                case Editor editor:
                    editor.Text = text;
                    break;
                default:
                    throw new InvalidOperationException($"[{number}] is not a text field that takes typing.");
            }
        }

        /// <summary>
        /// The keyboard's action key on entry N.
        /// </summary>
        public void Done(int number)
        {
            if (!(TargetAt(number) is Entry entry))
                throw new InvalidOperationException($"[{number}] is not an entry.");
            if (_renderers.TryGetValue(entry, out var renderer) && renderer.View is global::Android.Widget.TextView field)
                field.PressImeAction();
            else
                entry.SendCompleted();
        }

        public void Tap(int number)
        {
            switch (TargetAt(number))
            {
                case Button button:
                    if (!button.IsEnabled)
                        throw new InvalidOperationException($"[{number}] is disabled.");
                    button.SendClicked();
                    break;
                case Page tab when tab.Parent is TabbedPage tabs:
                    if (!tabs.IsEnabled)
                        throw new InvalidOperationException($"[{number}] is disabled.");
                    tabs.CurrentPage = tab;
                    break;
                case Swipe swipe:
                    var carousel = swipe.Carousel;
                    carousel.CurrentPage = carousel.Children[carousel.Children.IndexOf(carousel.CurrentPage) + swipe.Step];
                    break;
                case Switch toggle:
                    toggle.IsToggled = !toggle.IsToggled;
                    break;
                case ListView list:
                    list.BeginRefresh();
                    break;
                case Row row:
                    if (_selected.TryGetValue(row.List, out var old) && old != row.Cell && _cellRenderers.TryGetValue(old, out var oldRenderer))
                        oldRenderer.SendSelectionChanged();
                    _selected[row.List] = row.Cell;
                    if (_cellRenderers.TryGetValue(row.Cell, out var cellRenderer))
                        cellRenderer.SendSelectionChanged();
                    row.List.NotifyRowTapped(row.Index, row.Cell);
                    break;
                default:
                    throw new InvalidOperationException($"[{number}] cannot be tapped; type into it.");
            }
        }

        public bool HasDialog => _dialogs.Count > 0;

        /// <summary>
        /// Presses a dialog's button.
        /// </summary>
        public void Answer(string text)
        {
            switch (_dialogs.FirstOrDefault())
            {
                case AlertArguments alert when text == alert.Accept || text == alert.Cancel:
                    _dialogs.RemoveAt(0);
                    alert.SetResult(text == alert.Accept && alert.Accept != null);
                    break;
                case ActionSheetArguments sheet when text == sheet.Cancel || text == sheet.Destruction || sheet.Buttons.Contains(text):
                    _dialogs.RemoveAt(0);
                    sheet.SetResult(text);
                    break;
                case null:
                    throw new InvalidOperationException("No dialog is shown.");
                default:
                    throw new InvalidOperationException($"The dialog has no button \"{text}\".");
            }
        }

        /// <summary>
        /// The back button closes a dialog without an answer, else goes back as the app decides.
        /// </summary>
        public void Back()
        {
            switch (_dialogs.FirstOrDefault())
            {
                case AlertArguments alert:
                    _dialogs.RemoveAt(0);
                    alert.SetResult(false);
                    break;
                case ActionSheetArguments sheet:
                    _dialogs.RemoveAt(0);
                    sheet.SetResult(null);
                    break;
                default:
                    Activity.OnBackPressed();
                    break;
            }
        }

        #endregion
    }
}
