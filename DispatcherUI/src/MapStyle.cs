namespace DispatcherUI
{
    /// <summary>
    /// Display settings for the map; colours and font sizes are strings, and the opacities are
    /// decimals that should stay within 0.0 to 1.0.
    /// </summary>
    public class MapStyle
    {
        /// <summary>
        /// Language of map solution.
        /// Values: en-US, fr-FR, ar
        /// </summary>
        public string LANG;

        /// <summary>
        /// True if the units and tracks properties are enabled. It is important for mobility maps.
        /// Values: true
        /// </summary>
        public bool AUTOTRACK;

        /// <summary>
        /// Colour of icon that is drawn for a selected marker.
        /// </summary>
        public string SEL_BGCOL;

        /// <summary>
        /// Colour of icon that is drawn for a settled marker.
        /// </summary>
        public string SETT_BGCOL;

        /// <summary>
        /// Size of font of title and description labels that are drawn for a selected marker.
        /// </summary>
        public string SEL_FSIZE;

        /// <summary>
        /// Size of font of title and description labels that are drawn for a settled marker.
        /// </summary>
        public string SETT_FSIZE;

        /// <summary>
        /// Opacity of graphics and labels that are drawn for a selected marker.
        /// Values: 0.0 .. 1.0
        /// </summary>
        public decimal SEL_OPACITY;

        /// <summary>
        /// Opacity of graphics and labels that are drawn for a settled marker.
        /// Values: 0.0 .. 1.0
        /// </summary>
        public decimal SETT_OPACITY;

        /// <summary>
        /// Current radius type
        /// </summary>
        public int MapRadiusType;
    }
}
