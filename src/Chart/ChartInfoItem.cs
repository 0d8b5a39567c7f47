namespace QuavoRix.Chart
{
    /// <summary>
    /// ChartInfoItem
    /// </summary>
    public class ChartInfoItem
    {
        /// <summary>
        /// x Label
        /// </summary>
        private string xLabel_;
        /// <summary>
        /// y Value
        /// </summary>
        private float yValue_;

        /// <summary>
        /// Constructor
        /// </summary>
        public ChartInfoItem(string xLabel, float yValue)
        {
            // Label and value are set only here and exposed through read-only properties, so an
            // item cannot change after it is built.
            xLabel_ = xLabel;
            yValue_ = yValue;
        }

        /// <summary>
        /// XLabel - x Value getter
        /// </summary>
        public string XLabel
        {
            get { return xLabel_; }
        }

        /// <summary>
        /// YValue - y Value getter
        /// </summary>
        public float YValue
        {
            get { return yValue_; }
        }
    }
}
