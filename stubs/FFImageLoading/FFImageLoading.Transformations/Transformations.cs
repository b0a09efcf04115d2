// Stand-in for FFImageLoading's transformations: the settings the pages give them.
using System;
using FFImageLoading.Work;

namespace FFImageLoading.Transformations
{
    /// <summary>
    /// The settings are only stored here, while FFImageLoading's transformations redraw the loaded
    /// bitmap.
    /// </summary>
    public class CircleTransformation : ITransformation
    {
        public double BorderSize { get; set; }

        public string BorderHexColor { get; set; }
    }

    public class RoundedTransformation : ITransformation
    {
        public double Radius { get; set; }
    }

    [Flags]
    public enum CornerTransformType
    {
        TopLeftCut = 1,
        TopRightCut = 2,
        BottomLeftCut = 4,
        BottomRightCut = 8,
        AllCut = TopLeftCut | TopRightCut | BottomLeftCut | BottomRightCut
    }

    public class CornersTransformation : ITransformation
    {
        public CornerTransformType CornersTransformType { get; set; }

        public double TopLeftCornerSize { get; set; }

        public double TopRightCornerSize { get; set; }

        public double BottomLeftCornerSize { get; set; }

        public double BottomRightCornerSize { get; set; }
    }
}
