// Stand-in for the custom switch control library (not served here): the pan event data the
// profile page's handler reads.
using System;

namespace Switch.Events
{
    public class SwitchPanUpdatedEventArgs : EventArgs
    {
        // How far the knob has been dragged, and the position it was dragged from.
        public double TranslateX { get; set; }

        public double XRef { get; set; }
    }
}
