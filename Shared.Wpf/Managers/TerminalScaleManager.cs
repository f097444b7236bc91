namespace Shared.Wpf.Managers
{
    /// <summary>
    /// Holds X and Y zoom factors, both 1.0 until the first update.
    /// </summary>
    public class TerminalScaleManager
    {
        /// <summary>
        /// 视口大小改变 <br/>
        /// 参数1：X轴变换倍数 <br/>
        /// 参数2：Y轴变换倍数 <br/>
        /// </summary>
        public event ScaleChangedEventHandler? ScaleChanged;

        /// <summary>
        /// X轴坐标变换倍数
        /// </summary>
        public double ScaleX { get; private set; } = 1.0;

        /// <summary>
        /// Y轴坐标变换倍数
        /// </summary>
        public double ScaleY { get; private set; } = 1.0;


        public void UpdateScale(double scaleX, double scaleY)
        {
            ScaleX = scaleX;
            // Both factors are stored before the event fires, so a handler reading ScaleX or
            // ScaleY sees the new pair. No check for equal or non-positive values: every call
            // raises ScaleChanged.
            ScaleY = scaleY;

            ScaleChanged?.Invoke(this, scaleX, scaleY);
        }

        /// <summary>
        /// 视口大小改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="scaleX">x轴变换倍数</param>
        /// <param name="scaleY">y轴变换倍数</param>
        public delegate void ScaleChangedEventHandler(object? sender, double scaleX, double scaleY);

    }
}
