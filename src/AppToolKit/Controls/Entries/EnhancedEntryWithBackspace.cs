using System;
using LeoJHarris.FormsPlugin.Abstractions;

namespace Bridario.MobileApp.Client.AppToolKit.Controls.Entries
{
    /// <summary>
    /// EnhancedEntry (return key moves to NextEntry) that also reports the backspace key, which
    /// an Entry does not surface when it is already empty: the platform's renderer calls
    /// OnBackspacePressed for every backspace key press, and OnBackspace is raised from there.
    /// </summary>
    public class EnhancedEntryWithBackspace : EnhancedEntry
    {
        public event EventHandler OnBackspace;

        public void OnBackspacePressed()
        {
            OnBackspace?.Invoke(this, EventArgs.Empty);
        }
    }
}
