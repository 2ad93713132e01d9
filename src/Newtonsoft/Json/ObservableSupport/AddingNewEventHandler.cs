using System.ComponentModel;
namespace Newtonsoft.Json.ObservableSupport
{
    /// <summary>
    /// Represents the method that will handle the AddingNew event of a binding list.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">A <see cref="AddingNewEventArgs"/> that contains the event data.</param>
    public delegate void AddingNewEventHandler(object sender, AddingNewEventArgs e);
}
