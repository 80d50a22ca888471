namespace LorleVo.Enums
{
    /// <summary>
    /// Chart Type
    /// </summary>
    public enum ChartType
    {
        /// <summary>
        /// Bar
        /// </summary>
        Bar,
        /// <summary>
        /// Donut
        /// </summary>
        Donut,
        /// <summary>
        /// Pie
        /// </summary>
        Pie,        
        /// <summary>
        /// Line
        /// </summary>
        Line,
        /// <summary>
        /// Point
        /// </summary>
        Point,
        /// <summary>
        /// RadialGauge
        /// </summary>
        RadialGauge
    }
}
