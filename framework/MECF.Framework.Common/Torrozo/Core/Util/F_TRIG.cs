namespace Torrozo.Core.Util
{
    /// <summary>
    /// Falling edge: Q is true on the sample where CLK goes from true to false.
    /// </summary>
    public class F_TRIG
    {
        private bool _last;

        public bool CLK
        {
            set
            {
                Q = !value && _last;
                _last = value;
            }
        }

        public bool Q { get; private set; }
    }
}
