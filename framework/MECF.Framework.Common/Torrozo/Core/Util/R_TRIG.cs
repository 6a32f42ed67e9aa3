namespace Torrozo.Core.Util
{
    /// <summary>
    /// Rising edge: Q is true on the sample where CLK goes from false to true.
    /// </summary>
    public class R_TRIG
    {
        private bool _last;

        public bool CLK
        {
            set
            {
                Q = value && !_last;
                _last = value;
            }
        }

        public bool Q { get; private set; }

        /// <summary>
        /// Forgets the last CLK, so that a CLK still true gives a new edge.
        /// </summary>
        public bool RST
        {
            set
            {
                if (!value) return;
                _last = false;
                Q = false;
            }
        }
    }
}
