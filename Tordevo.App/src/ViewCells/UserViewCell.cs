/*
 * Builds in code a list cell showing a bound user's round picture and name, with two transparent
 * buttons over them that run bound commands.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Tordevo.App.ViewCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public class UserViewCell : CustomControls.ExtendedViewCell
    {

        public UserViewCell()
        {
            InitializeComponent();
        }

        /// <summary>
        /// All bindings resolve against the cell's BindingContext, which needs ThisUser, both
        /// commands and the RuntimeButton values.
        /// </summary>
        void InitializeComponent()
        {
            SetDynamicResource(CustomControls.ExtendedViewCell.SelectedBackgroundColorProperty, "AppBackgroundColor");
            SetDynamicResource(CustomControls.ExtendedViewCell.UnselectedBackgroundColorProperty, "AppBackgroundColor");

            var globalContent = new ContentView { Margin = new Thickness(10), BackgroundColor = Color.Transparent };
            var innerFrame = new Frame
            {
                Padding = 0,
                CornerRadius = 10,
                HasShadow = false
            };
            innerFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "FrameBackgroundColor");
            var innerGrid = new Grid { RowSpacing = 0 };
            innerGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            innerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            innerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            innerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            var contentGrid = new Grid
            {
                Padding = 0,
                Margin = 0,
            };
            contentGrid.SetValue(Grid.RowProperty, 1);
            contentGrid.SetValue(Grid.ColumnProperty, 0);
            contentGrid.SetValue(Grid.ColumnSpanProperty, 3);
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(10, GridUnitType.Absolute) });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(35, GridUnitType.Absolute) });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(10, GridUnitType.Absolute) });
            contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50, GridUnitType.Absolute) });
            contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(100, GridUnitType.Absolute) });
            contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(35, GridUnitType.Absolute) });

            var profPic = new FFImageLoading.Forms.CachedImage
            {
                WidthRequest = 50,
                HeightRequest = 50,
                CacheDuration = TimeSpan.FromDays(10),
                BitmapOptimizations = true,
                DownsampleToViewSize = false,
                RetryCount = 3,
                RetryDelay = 250,
                LoadingPlaceholder = "profilepic.png",
                ErrorPlaceholder = "profilepic.png",
                Margin = new Thickness(10, 5, 5, 10),
                Transformations = { new FFImageLoading.Transformations.CircleTransformation()
                {
                    BorderHexColor = "#151515",
                    BorderSize = 1.0
                } }
            };
            profPic.SetValue(Grid.RowProperty, 0);
            profPic.SetValue(Grid.RowSpanProperty, 3);
            profPic.SetValue(Grid.ColumnProperty, 0);
            profPic.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, "ThisUser.PictureLink");

            contentGrid.Children.Add(profPic);

            var usernameLabel = new Label
            {
                TextColor = Color.White,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center"),
                HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Start"),
                Margin = new Thickness(0, 0, 0, 5)
            };
            usernameLabel.SetValue(Grid.RowProperty, 0);
            usernameLabel.SetValue(Grid.RowSpanProperty, 3);
            usernameLabel.SetValue(Grid.ColumnProperty, 1);
            usernameLabel.SetValue(Grid.ColumnSpanProperty, 3);
            usernameLabel.SetBinding(Label.TextProperty, "ThisUser.UserName");

            contentGrid.Children.Add(usernameLabel);

            var showItemBtn = new Button
            {
                BackgroundColor = Color.Transparent,
                Margin = new Thickness(5, 0, 0, 5)
            };
            showItemBtn.SetValue(Grid.RowProperty, 0);
            showItemBtn.SetValue(Grid.RowSpanProperty, 3);
            showItemBtn.SetValue(Grid.ColumnProperty, 0);
            showItemBtn.SetValue(Grid.ColumnSpanProperty, 2);
            showItemBtn.SetBinding(Button.BorderColorProperty, "RuntimeButtonBorderColor");
            showItemBtn.SetBinding(Button.BorderWidthProperty, "RuntimeButtonBorderWidth");
            showItemBtn.SetBinding(VisualElement.OpacityProperty, "RuntimeButtonOpacity");
            showItemBtn.SetBinding(Button.CommandProperty, new Binding("ShowItemCommand", mode: BindingMode.OneWay));
            contentGrid.Children.Add(showItemBtn);

            var dropDownImage = new Image
            {
                Source = "dropdown.png",
                Aspect = Aspect.AspectFit,
                HeightRequest = 35,
                WidthRequest = 35,
                Margin = new Thickness(0, 5, 5, 10)
            };
            dropDownImage.SetValue(Grid.RowProperty, 1);
            dropDownImage.SetValue(Grid.ColumnProperty, 3);

            contentGrid.Children.Add(dropDownImage);

            var ddButton = new Button
            {
                BackgroundColor = Color.Transparent,
                Margin = new Thickness(0, 5, 5, 10),
                HorizontalOptions = LayoutOptions.EndAndExpand
            };

            ddButton.SetValue(Grid.RowProperty, 0);
            ddButton.SetValue(Grid.RowSpanProperty, 3);
            ddButton.SetValue(Grid.ColumnProperty, 3);
            ddButton.SetBinding(Button.BorderColorProperty, "RuntimeButtonBorderColor");
            ddButton.SetBinding(Button.BorderWidthProperty, "RuntimeButtonBorderWidth");
            ddButton.SetBinding(VisualElement.OpacityProperty, "RuntimeButtonOpacity");
            ddButton.SetBinding(Button.CommandProperty, new Binding("DisplayMenuCommand", mode: BindingMode.OneWay));
            contentGrid.Children.Add(ddButton);

            innerGrid.Children.Add(contentGrid);
            innerFrame.SetValue(ContentView.ContentProperty, innerGrid);
            globalContent.SetValue(ContentView.ContentProperty, innerFrame);

            View = globalContent;
        }


    }
}
