using System.ComponentModel;
namespace Newtonsoft.Json.ObservableSupport
{
    /// <summary>
    /// Represents the method that will handle the System.Componentmodel.INotifyPropertyChanging.PropertyChanging event raised when a property is changing.
    /// </summary>
    public delegate void PropertyChangingEventHandler(object sender, PropertyChangingEventArgs e);
}
